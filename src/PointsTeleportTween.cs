/*
 * Makes TargetGroup appear at each world point of the PointsList in turn: it jumps there, fades
 * in, stays for TeleportCooldown seconds and fades out. Positions are converted once, at Start,
 * into the local space of the target's root canvas, and the sequence loops with the chosen
 * LoopType.
 */
using System.Collections.Generic;
using DG.Tweening;
using PathCreation;
using UnityEngine;

[RequireComponent(typeof(PointsList))]
public class PointsTeleportTween : MonoBehaviour
{
    public float TeleportCooldown = 5;
    public float TeleportFadeDuration = 1;
    public LoopType LoopType;

    public CanvasGroup TargetGroup;

    private List<Vector3> _points;
    private RectTransform _rect;

    private RectTransform _parentRect;

    private Camera _cam;

    private void Start()
    {
        _points = GetComponent<PointsList>().Points;

        // The canvas and rect come from TargetGroup, not from this object, which only holds the
        // points.
        _parentRect = TargetGroup.GetComponentInParent<Canvas>().rootCanvas.GetComponent<RectTransform>();
        _rect = TargetGroup.GetComponent<RectTransform>();
        _cam = Camera.main;

        Sequence movementSequence = DOTween.Sequence();

        foreach (var point in _points)
        {
            Vector2 anchoredPos = WorldToScreenLocalPos(point);
            // Each point takes two fades plus the cooldown; the defaults give 1 + 5 + 1 = 7 s, so
            // three points make a 21 s loop.
            movementSequence.AppendCallback(() => _rect.anchoredPosition = anchoredPos);
            movementSequence.Append(TargetGroup.DOFade(1, TeleportFadeDuration));
            movementSequence.AppendInterval(TeleportCooldown);
            movementSequence.Append(TargetGroup.DOFade(0, TeleportFadeDuration));
            // At its point at the end too, so that played backwards (Yoyo) each point fades in at its own place.
            movementSequence.AppendCallback(() => _rect.anchoredPosition = anchoredPos);
        }

        // The first fade starts from whatever alpha TargetGroup has at that moment.
        movementSequence.SetLoops(int.MaxValue, LoopType);
    }

    private Vector2 WorldToScreenLocalPos(Vector3 worldPos)
    {
        var screenPoint = RectTransformUtility.WorldToScreenPoint(_cam, worldPos);
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_parentRect, screenPoint, _cam, out localPoint);
        return localPoint;
    }
}
