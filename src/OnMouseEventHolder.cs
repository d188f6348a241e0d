/*
 * Forwards Unity's mouse callbacks for this object to UnityEvents set in the inspector; Unity
 * raises these only for objects with a collider under the pointer.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnMouseEventHolder : MonoBehaviour
{
    private void OnMouseDown()
    {
        OnMouseDownEvent.Invoke();
    }

    private void OnMouseUp()
    {
        OnMouseUpEvent.Invoke();
    }

    private void OnMouseEnter()
    {
        OnMouseEnterEvent.Invoke();
    }

    private void OnMouseExit()
    {
        OnMouseExitEvent.Invoke();
    }

    [SerializeField] private UnityEvent OnMouseDownEvent = new UnityEvent();
    [SerializeField] private UnityEvent OnMouseUpEvent = new UnityEvent();
    [SerializeField] private UnityEvent OnMouseEnterEvent = new UnityEvent();
    [SerializeField] private UnityEvent OnMouseExitEvent = new UnityEvent();
}
