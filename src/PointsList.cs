using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The points in the world that a map marker goes through (PointsMoveTween, PointsTeleportTween).
/// </summary>
public class PointsList : MonoBehaviour
{
    public List<Vector3> Points = new List<Vector3>();
}
