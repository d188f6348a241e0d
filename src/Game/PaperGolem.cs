/*
 * Character that, when it has a Graph with points, snaps each point to the nearest waypoint and
 * walks toward the last one; without points it sits in an empty state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using game;

namespace game
{
	public class PaperGolem : CharacterController
	{
		public readonly List<Point> MoveWaypoints = new List<Point>();

		private void Start()
		{
			var graph = GetComponent<Graph>();
			if (graph != null && graph.Points.Count > 0)
			{
				if (graph != null)
				{
					// Graph points are local, so each is moved to world space before snapping.
					graph.Points.ForEach(p => { MoveWaypoints.Add(CWaypoints.Instance.GetNearPoint(transform.TransformPoint(p.Point))); });
				}
				StateMachine.SetState(new MoveToPointState(this, MoveWaypoints.Last(), 0, false));
			}
			else
			{
				StateMachine.SetState(new EmptyState());
			}

			StartRotation = Quaternion.Euler(0, -90, 35.7f);
		}
	}
}
