// Stand-in for the Path Creator package, written from the game's callers: a path through the points that the
// scene gives it, straight from point to point; distances are measured along it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    // What a distance past the end of the path means: Loop starts again from the beginning.
    public enum EndOfPathInstruction
    {
        Loop
    }

    public class PathCreator : MonoBehaviour
    {
        // The path's points in the world, as the scene file holds them.
        [SerializeField] private List<Vector3> m_Points = new List<Vector3>();

        public VertexPath path => new VertexPath(m_Points);
    }

    public class VertexPath
    {
        private readonly List<Vector3> _points;
        private readonly List<float> _distances = new List<float> { 0f };   // of each point from the start

        internal VertexPath(List<Vector3> points)
        {
            _points = points;
            for (int i = 1; i < points.Count; i++)
            {
                _distances.Add(_distances[i - 1] + Vector3.Distance(points[i - 1], points[i]));
            }
        }

        private float Length => _distances[_distances.Count - 1];

        public float GetClosestDistanceAlongPath(Vector3 worldPoint)
        {
            float best = float.MaxValue, result = 0f;
            for (int i = 1; i < _points.Count; i++)
            {
                var segment = _points[i] - _points[i - 1];
                var length = segment.magnitude;
                var along = length > 0f ? Mathf.Clamp(Dot(worldPoint - _points[i - 1], segment) / length, 0f, length) : 0f;
                var gap = Vector3.Distance(worldPoint, _points[i - 1] + segment * (length > 0f ? along / length : 0f));
                if (gap < best)
                {
                    best = gap;
                    result = _distances[i - 1] + along;
                }
            }
            return result;
        }

        public Vector3 GetPointAtDistance(float dst, EndOfPathInstruction endOfPathInstruction)
        {
            int i = Segment(ref dst);
            var length = _distances[i] - _distances[i - 1];
            return Vector3.Lerp(_points[i - 1], _points[i], length > 0f ? (dst - _distances[i - 1]) / length : 0f);
        }

        public Vector3 GetDirectionAtDistance(float dst, EndOfPathInstruction endOfPathInstruction)
        {
            int i = Segment(ref dst);
            var segment = _points[i] - _points[i - 1];
            return segment.magnitude > 0f ? segment * (1f / segment.magnitude) : segment;
        }

        // The segment (from point i - 1 to point i) that holds the distance, looped into the path's length.
        private int Segment(ref float dst)
        {
            dst = Length > 0f ? dst - (float)Math.Floor(dst / Length) * Length : 0f;
            int i = 1;
            while (i < _points.Count - 1 && _distances[i] < dst)
            {
                i++;
            }
            return i;
        }

        private static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    }
}
