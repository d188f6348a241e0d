/*
 * Slides an interactable object in a straight line to a target at MoveSpeed. Interaction and
 * danger weight are off during the move. The depth is kept tied to the height on every step.
 */
using game;
using Interactable;
using System.Collections;
using UnityEngine;

public class InteractableObjectMoveHelper : MonoBehaviour
{
    public Transform MovePoint;
    public float MoveSpeed;

    private Coroutine _moveCoroutine;

    public void MoveObjectToPoint(Transform t)
    {
        // A move starts only while no coroutine handle is stored; the handle is kept after the
        // move ends, so any later call does nothing.
        if (_moveCoroutine == null)
            _moveCoroutine = StartCoroutine(MoveStraightToPoint(t.position));
    }

    private IEnumerator MoveStraightToPoint(Vector3 to, bool parabolic = false)
    {
        InteractableObject io = GetComponent<InteractableObject>();
        // The object counts for no danger and takes no interaction while it moves; both come back
        // at the end.
        io.DangerWeight = 0;
        io.DisableInteracation();
        yield return null;
        float timeSpent = 0;
        Vector3 delta = to - transform.position;
        // Distance is measured in X and Y only, since Z is derived from Y by SetZPos: from (0,0)
        // to (3,4) at MoveSpeed 2 the move takes 5/2 = 2.5 seconds.
        float mag = ((Vector2)delta).magnitude;
        // A zero-length move takes no time: it arrives at once and turns interaction back on.
        float theoreticalMoveTime = mag <= float.Epsilon ? 0 : mag / MoveSpeed;
        Vector3 startPos = transform.position;
        while (timeSpent < theoreticalMoveTime)
        {
            transform.position = Vector3.Lerp(startPos, to, timeSpent / theoreticalMoveTime);
            timeSpent += Time.deltaTime;
            SetZPos();
            if (parabolic)
            {
                // The factor t*(t-1) is zero at both ends and negative in between, so subtracting
                // it lifts the object along its up axis, by a quarter of the distance at t = 0.5.
                float height = delta.magnitude * (timeSpent / theoreticalMoveTime) * (timeSpent / theoreticalMoveTime - 1);
                transform.position -= height * transform.up;
            }
            yield return null;
        }
        // Snaps to the exact target, since the loop ends on a time fraction short of 1.
        transform.position = to;
        SetZPos();
        io.DangerWeight = 1;
        io.EnableInteracation();
        // Danger is recalculated after the weight goes back to 1.
        CLevelController.Instance.ChangeDanger();
    }

    private void OnDrawGizmosSelected()
    {
        if (MovePoint == null)
            return;

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(MovePoint.position, 0.1f);
        Gizmos.DrawLine(transform.position, MovePoint.position);
    }

    private void SetZPos()
    {
        Vector3 pos = transform.position;
        // Depth follows height: z is the y coordinate times CommonIncludes.PlaneAngle.
        pos.z = pos.y * CommonIncludes.PlaneAngle;
        transform.position = pos;
    }
}
