using System.Collections.Generic;
using System.Linq;
using Interactable;
using UnityEngine;

namespace game
{
	public static class CommonIncludes
	{
		// Depth per unit of height: the map is seen from above at an angle, so what stands lower is nearer.
		public const float PlaneAngle = 0.72f;
	}

	// A waypoint of the roads, linked to its neighbours both ways. An object on it with DangerWeight above 0
	// (a fire, a stone, a broken bridge) can be reached but not passed.
	public class Point : MonoBehaviour
	{
		public List<Point> Links = new List<Point>();

		public bool IsReachable { get; set; }

		public IEnumerable<InteractableObject> Objects => FindObjectsOfType<InteractableObject>().Where(o => o.RoadPoint == this);

		private void Awake()
		{
			Links.Where(l => !l.Links.Contains(this)).ToList().ForEach(l => l.Links.Add(this));
		}
	}

	public class CWaypoints : MonoBehaviour
	{
		private Point[] _points;

		public static CWaypoints Instance { get; private set; }

		private void Awake()
		{
			Instance = this;
			_points = GetComponentsInChildren<Point>(true);
		}

		public Point GetNearPoint(Vector3 pos)
		{
			return _points.OrderBy(p => Vector3.Distance(p.transform.position, pos)).First();
		}

		public void MarkAllReachablePointFrom(Point p)
		{
			var reached = Search(p, false);
			foreach (var point in _points)
			{
				point.IsReachable = reached.ContainsKey(point);
			}
		}

		// The fewest points from one to the other, both included, by any road (or by the roads that no danger
		// blocks, throughDanger false); null if there is none.
		public List<Point> GetPath(Point from, Point to, bool throughDanger = true)
		{
			var previous = Search(from, throughDanger);
			if (!previous.ContainsKey(to))
			{
				return null;
			}
			var path = new List<Point>();
			for (var point = to; point != null; point = previous[point])
			{
				path.Insert(0, point);
			}
			return path;
		}

		// The first point with danger on the way from one point to the other; the target's own point counts
		// only with includeTarget.
		public Point GetRoadDangerousPoint(Point from, Point to, bool includeTarget = false)
		{
			var dangerous = DangerousPoints();
			return GetPath(from, to, true)?.Skip(1).FirstOrDefault(p => dangerous.Contains(p) && (p != to || includeTarget));
		}

		// The points that an object with DangerWeight above 0 stands on, found in one pass.
		private static HashSet<Point> DangerousPoints() =>
			new HashSet<Point>(FindObjectsOfType<InteractableObject>().Where(o => o.DangerWeight > 0).Select(o => o.RoadPoint));

		// Each point reached from the start with the point before it; a point with danger is not passed.
		private static Dictionary<Point, Point> Search(Point from, bool throughDanger)
		{
			var dangerous = throughDanger ? new HashSet<Point>() : DangerousPoints();
			var previous = new Dictionary<Point, Point> { [from] = null };
			var queue = new Queue<Point>(new[] { from });
			while (queue.Count > 0)
			{
				var point = queue.Dequeue();
				if (point != from && dangerous.Contains(point))
				{
					continue;
				}
				foreach (var next in point.Links.Where(l => !previous.ContainsKey(l)))
				{
					previous[next] = point;
					queue.Enqueue(next);
				}
			}
			return previous;
		}
	}
}
