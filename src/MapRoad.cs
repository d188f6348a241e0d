/*
 * Draws the map road as prefab markers laid along a PathCreator path, spacing units apart by
 * distance along it. Start sorts the level buttons by number, works out how far the player has
 * reached and compares it with the value stored under "map_road_level". When a new level has
 * opened, it draws the road to the level before it and animates the last stretch; otherwise it
 * draws everything at once. A level listed in pointDotte makes the stretch after it use the dotted
 * prefab, which is rotated along the road.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PathCreation;
using UnityEngine;

public class MapRoad : MonoBehaviour
{
    public float spacing = 3f;

    public PathCreator PathCreator;
    public GameObject RoadPointPrefab;
    public GameObject roadDottePrefab;

    public GameObject RoadPointsHolder;
    public List<int> pointDotte = new List<int>();

    /// <summary>
    /// The map opens with the road up to the last level reached; the stretch to a level just opened is revealed.
    /// </summary>
    private void Start()
    {
        var buttons = FindObjectsOfType<game.MapButton>().OrderBy(b => b.LevelNumber).ToList();
        var profile = game.GameController.Instance.GetProfileManager();
        // Reached is one past the highest level with stats, capped at the number of buttons, and 1
        // when there are no stats. Stats up to level 4 with 10 buttons give 5.
        int reached = Math.Min(buttons.Count, profile.GetAllLevelStats().Select(s => s.LevelNumber).DefaultIfEmpty(0).Max() + 1);
        int shown = profile.GetIntParam("map_road_level");
        // The new value is stored before drawing, so the reveal animation plays only on the first
        // visit after a level opens.
        profile.SetIntParam("map_road_level", reached);
        // With reached below 2 there is no earlier button to animate from.
        if (shown >= reached || reached < 2)
        {
            CreatePoints(buttons, reached);
            return;
        }
        CreatePoints(buttons, reached - 1);
        // Buttons are indexed from 0, so reached - 2 and reached - 1 are the last two buttons in
        // range.
        StartCoroutine(ShowFromPointToPoint(buttons[reached - 2], buttons[reached - 1]));
    }

    public void ShowToPoint(Vector2 pos)
    {
        VertexPath path = PathCreator.path;

        // Markers run from the path start, including distance 0, up to the point on the path
        // closest to pos.
        float distance1 = path.GetClosestDistanceAlongPath(pos);
        float i = 0;
        while (i < distance1)
        {
            Vector3 p = path.GetPointAtDistance(i, EndOfPathInstruction.Loop);
            Instantiate(RoadPointPrefab, p, Quaternion.identity, RoadPointsHolder.transform);
            i += spacing;
        }
    }

    public void CreateRoadPoints(game.MapButton pos1, game.MapButton pos2)
    {
        VertexPath path = PathCreator.path;
        // The first marker sits one spacing past the first button so it does not cover it, and
        // markers stop before the second button; if that button lies earlier on the path, nothing
        // is placed.
        float distance1 = path.GetClosestDistanceAlongPath(pos1.transform.position) + spacing;
        float distance2 = path.GetClosestDistanceAlongPath(pos2.transform.position);
        float i = distance1;
        while (i < distance2)
        {
            Vector3 p = path.GetPointAtDistance(i, EndOfPathInstruction.Loop);
            Instantiate(RoadPointPrefab, p, Quaternion.identity, RoadPointsHolder.transform);
            i += spacing;
        }
    }

    public void CreateDottePoint(game.MapButton pos1, game.MapButton pos2)
    {
        VertexPath path = PathCreator.path;
        float distance1 = path.GetClosestDistanceAlongPath(pos1.transform.position) + spacing;
        float distance2 = path.GetClosestDistanceAlongPath(pos2.transform.position);
        float i = distance1;
        while (i < distance2)
        {
            Vector3 p = path.GetPointAtDistance(i, EndOfPathInstruction.Loop);
            var rotation = Quaternion.identity;
            var tangent = path.GetDirectionAtDistance(i, EndOfPathInstruction.Loop);
            // The tangent's angle in the XY plane turns each dotted marker around Z to follow the
            // road.
            var angle = Mathf.Atan2(tangent.y, tangent.x) * Mathf.Rad2Deg;
            rotation = Quaternion.Euler(0, 0, angle);
            Instantiate(roadDottePrefab, p, rotation, RoadPointsHolder.transform);
            i += spacing;
        }
    }

    public void CreatePointsCotyl(game.MapButton pos1, game.MapButton pos2)
    {
        VertexPath path = PathCreator.path;
        float distance1 = path.GetClosestDistanceAlongPath(pos1.transform.position) + spacing;
        float distance2 = path.GetClosestDistanceAlongPath(pos2.transform.position);
        var prefab = RoadPointPrefab;
        // The style of a stretch depends on the level number of the button it starts from.
        if (pointDotte.Contains(pos1.LevelNumber))
        {
            prefab = roadDottePrefab;
        }

        float i = distance1;
        while (i < distance2)
        {
            Vector3 p = path.GetPointAtDistance(i, EndOfPathInstruction.Loop);
            var rotation = Quaternion.identity;
            if (prefab == roadDottePrefab)
            {
                var tangent = path.GetDirectionAtDistance(i, EndOfPathInstruction.Loop);
                var angle = Mathf.Atan2(tangent.y, tangent.x) * Mathf.Rad2Deg;
                rotation = Quaternion.Euler(0, 0, angle);
            }
            Instantiate(prefab, p, rotation, RoadPointsHolder.transform);
            i += spacing;
        }
    }

    /// <summary>
    /// Draws solid road between buttons, switching to dotted after each pointDotte entry. For
    /// pointDotte {3} and lastIndex 5, i = 2 gives solid 0→2 and dotted 2→3, and the road goes on
    /// from button 3; the code after the loop then adds solid 3→4. The dotted stretch is skipped
    /// when its end would be the last button reached.
    /// </summary>
    public void CreatePoints(List<game.MapButton> buttons, int lastIndex)
    {
        if (lastIndex == -1)
            return;

        var prevPoint = buttons[0];

        for (int i = 0; i < lastIndex; i++)
        {
            if (pointDotte.Contains(i + 1))
            {
                CreateRoadPoints(buttons[buttons.IndexOf(prevPoint)], buttons[i % 45]);
                if (lastIndex != i + 1)
                    CreateDottePoint(buttons[i % 45], buttons[i % 45 + 1]);
                // The last button has no next one: the road goes on from itself.
                prevPoint = buttons[Math.Min(i % 45 + 1, buttons.Count - 1)];
            }
        }

        // Zero buttons reached leaves nothing to draw after the loop.
        if (lastIndex == 0)
            return;
            
        CreateRoadPoints(buttons[buttons.IndexOf(prevPoint)], buttons[(lastIndex - 1) % 45]);
    }

    public IEnumerator ShowFromPointToPoint(game.MapButton pos1, game.MapButton pos2, float time = 2)
    {
        VertexPath path = PathCreator.path;
        float distance1 = path.GetClosestDistanceAlongPath(pos1.transform.position) + spacing;
        float distance2 = path.GetClosestDistanceAlongPath(pos2.transform.position);
        // This is the number of markers to place, and the time is spread evenly across them. A
        // stretch of 30 units with spacing 3 gives 10 markers, 0.2 s apart in scaled time for the
        // default 2 s.
        float distance = (distance2 - distance1) / spacing;
        float timeStep = time / distance;
        var prefab = RoadPointPrefab;
        if (pointDotte.Contains(pos1.LevelNumber))
        {
            prefab = roadDottePrefab;
        }

        float dst = distance1;
        while (dst < distance2)
        {
            Vector3 p = path.GetPointAtDistance(dst, EndOfPathInstruction.Loop);
            var rotation = Quaternion.identity;
            if (prefab == roadDottePrefab)
            {
                var tangent = path.GetDirectionAtDistance(dst, EndOfPathInstruction.Loop);
                var angle = Mathf.Atan2(tangent.y, tangent.x) * Mathf.Rad2Deg;
                rotation = Quaternion.Euler(0, 0, angle);
            }
            Instantiate(prefab, p, rotation, RoadPointsHolder.transform);
            dst += spacing;
            yield return new WaitForSeconds(timeStep);
        }
    }

    public void ClearRoadPoints()
    {
        // Destroy only takes effect at the end of the frame, so the children are still present
        // until then.
        for (int i = RoadPointsHolder.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(RoadPointsHolder.transform.GetChild(i).gameObject);
        }
    }
}
