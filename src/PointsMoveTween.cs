/*
 * Moves this UI element along the world points of the attached PointsList. Each point is converted
 * once, at Start, to a position in the root canvas, and the positions are chained into a looping
 * DOTween sequence. The first point is an instant jump, and each later point is a move lasting
 * MoveTimeBetweenTwoPoints with EaseType.
 */
using System.Collections.Generic;
using DG.Tweening;
using PathCreation;
using UnityEngine;

[RequireComponent(typeof(PointsList))]
public class PointsMoveTween : MonoBehaviour
{
    public float MoveTimeBetweenTwoPoints = 2;
    public Ease EaseType = Ease.Linear;

    private List<Vector3> _points;
    private RectTransform _rect;
    private RectTransform _parentRect;

    private Camera _cam;

    private void Start()
    {
        _points = GetComponent<PointsList>().Points;
        _parentRect = GetComponentInParent<Canvas>().rootCanvas.GetComponent<RectTransform>();
        _rect = GetComponent<RectTransform>();
        _cam = Camera.main;

        Sequence movementSequence = DOTween.Sequence();
        bool isFirst = true;

        foreach (var point in _points)
        {
            Vector2 anchoredPos = WorldToScreenLocalPos(point);
            if (isFirst)
            {
                // Each pass declares its own anchoredPos, so every callback keeps its own point.
                movementSequence.AppendCallback(() => _rect.anchoredPosition = anchoredPos);
                isFirst = false;
            }
            else
            {
                movementSequence.Append(_rect.DOAnchorPos(anchoredPos, MoveTimeBetweenTwoPoints).SetEase(EaseType));
            }
        }

        // int.MaxValue loops makes the route repeat for practically the whole session, restarting
        // at the first point's jump.
        movementSequence.SetLoops(int.MaxValue, LoopType.Restart);
        var time = Random.Range(10, 20f);
        // Advances the sequence by a random 10 to 20 seconds, so copies of this object start at
        // different places on the route.
        movementSequence.ManualUpdate(time, time);
    }

    private Vector2 WorldToScreenLocalPos(Vector3 worldPos)
    {
        // World to screen with the main camera, then screen to the root canvas's local space;
        // points are converted only once.
        var screenPoint = RectTransformUtility.WorldToScreenPoint(_cam, worldPos);
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_parentRect, screenPoint, _cam, out localPoint);
        return localPoint;
    }
}
