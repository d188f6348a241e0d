/*
 * Enemy that picks a building to go after. A static claim table keeps any two mummies from taking
 * the same building. SetBuildingTarget tries buildings from nearest to farthest and claims the
 * first eligible one. ReleaseBuildingTarget and OnDestroy drop the claim.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
	public class Mummy : CEnemy
	{
		/// <summary>
		/// Static, so every Mummy shares it: building as key, claiming enemy as value.
		/// </summary>
		private static readonly Dictionary<YankeeBuilding, CEnemy> BuildingTargetToEnemyDict = new Dictionary<YankeeBuilding, CEnemy>();

		public string IntercatableObjectName = "mummy_interface";

		public override void GoToMainState()
		{
			StateMachine.SetState(new MummyBehaviorState(this));
		}

		public YankeeBuilding SetBuildingTarget()
		{
			var waypoints = CWaypoints.Instance;
			// Ordered by waypoint count from the current road point to each drop point, so nearer
			// buildings are tried first.
			var buildings = FindObjectsOfType<YankeeBuilding>().ToList().OrderBy(building => waypoints.GetPath(CharacterController.CurrentRoadPoint, building.ResourcesDropPoint.Point).Count).ToList();
			YankeeBuilding target = null;
			foreach(var building in buildings)
			{
				// Eligible means enabled, not blocked, unclaimed and reachable with no dangerous
				// road point; if none qualify, null is returned.
				if (building.enabled && !building.IsBlocked && !BuildingTargetToEnemyDict.ContainsKey(building) && CWaypoints.Instance.GetRoadDangerousPoint(CharacterController.CurrentRoadPoint, building.ResourcesDropPoint.Point, true) == null)
				{
					target = building;
					break;
				}
			}

			if (target != null)
			{
				BuildingTargetToEnemyDict[target] = this;
			}
			return target;
		}

		public void ReleaseBuildingTarget(YankeeBuilding target)
		{
			if (target == null)
			{
				return;
			}

			
			// Only the mummy that holds the claim can release it.
			if (BuildingTargetToEnemyDict.ContainsKey(target) && BuildingTargetToEnemyDict[target] == this)
			{
				BuildingTargetToEnemyDict.Remove(target);
			}
		}

		void OnDestroy()
		{
			if (BuildingTargetToEnemyDict.ContainsValue(this))
			{
				// Removes the first entry that this mummy owns.
				var target = BuildingTargetToEnemyDict.FirstOrDefault(pair => pair.Value == this).Key;
				BuildingTargetToEnemyDict.Remove(target);
			}
		}
	}
}
