// The world map built in code, as its scene file would hold it: a camera, the road's path through the buttons of
// levels 1 to 5 (a corner at each, 6 units apart, a dashed stretch after level 2), and two markers on the map's
// canvas: one moving through its points, one teleporting between them. The tests build on it too.
using System.Collections.Generic;
using System.Linq;
using game;
using PathCreation;
using UnityEngine;

public class ExampleMap
{
    public static readonly Vector3[] Corners = { new Vector3(0, 0, 0), new Vector3(6, 0, 0), new Vector3(6, 6, 0), new Vector3(12, 6, 0), new Vector3(12, 0, 0) };
    public MapRoad Road;
    public RectTransform Walker, Ghost;

    public void Build()
    {
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(6, 3, -10);
        var path = new GameObject("Path").AddComponent<PathCreator>();
        EngineHost.SetField(path, "m_Points", new List<Vector3>(Corners));
        for (int i = 0; i < Corners.Length; i++)
        {
            var button = new GameObject("Level" + (i + 1)).AddComponent<MapButton>();
            button.LevelNumber = i + 1;
            button.transform.position = Corners[i];
        }
        Road = new GameObject("Road").AddComponent<MapRoad>();
        Road.spacing = 1;
        Road.PathCreator = path;
        Road.RoadPointPrefab = EngineHost.Asset(() => new GameObject("RoadPoint"));
        Road.roadDottePrefab = EngineHost.Asset(() => new GameObject("RoadDash"));
        Road.RoadPointsHolder = new GameObject("RoadPoints");
        Road.pointDotte.Add(2);

        var canvas = new GameObject("MapCanvas", typeof(RectTransform), typeof(Canvas));
        Walker = Marker(canvas, "Walker", 0, 1, 2).GetComponent<RectTransform>();
        Walker.gameObject.AddComponent<PointsMoveTween>();
        Ghost = Marker(canvas, "Ghost", 3, 4).GetComponent<RectTransform>();
        Ghost.gameObject.AddComponent<PointsTeleportTween>().TargetGroup = Ghost.gameObject.AddComponent<CanvasGroup>();
        Ghost.GetComponent<CanvasGroup>().alpha = 0;
    }

    // A marker on the canvas with the corners that it goes through.
    private static GameObject Marker(GameObject canvas, string name, params int[] corners)
    {
        var marker = ExampleLevel.Child(canvas, name, typeof(RectTransform), typeof(PointsList));
        foreach (var corner in corners)
        {
            marker.GetComponent<PointsList>().Points.Add(Corners[corner]);
        }
        return marker;
    }

    // What the road has drawn of a prefab (RoadPoint, RoadDash).
    public Transform[] Drawn(string prefab) =>
        Road.RoadPointsHolder.GetComponentsInChildren<Transform>(true).Where(t => t.gameObject.name == prefab + "(Clone)").ToArray();
}
