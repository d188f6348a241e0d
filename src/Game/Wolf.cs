/*
 * Enemy that runs the wolf behavior state and claims target workers in a static table shared by
 * all wolves, so each worker has at most one wolf. GetWorkerTarget picks a visible working
 * unclaimed worker reachable with no dangerous road point; ReleaseWorkerTarget frees a claim only
 * for the wolf that holds it, and OnDestroy frees this wolf's claim.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
	public class Wolf : CEnemy
	{
		private static readonly Dictionary<IWorker, IEnemy> WorkerTargetToEnemyDict = new Dictionary<IWorker, IEnemy>();

		public GameObject SummonPrefab;
		public int SummonCount;

		public override void GoToMainState()
		{
			StateMachine.SetState(new WolfBehaviorState(this));
		}

		public IWorker GetWorkerTarget()
		{
			var workers = GetVisibleWorkersWithInterface<IScare>();
			if (workers.Count == 0)
			{
				return null;
			}

			var worker = workers.Find(w => w.StateMachine.CurrentState.GetType() == typeof(WorkingState) && !WorkerTargetToEnemyDict.ContainsKey(w) && CWaypoints.Instance.GetRoadDangerousPoint(CharacterController.CurrentRoadPoint, w.CharacterController.CurrentRoadPoint, true) == null);
			if (worker != null)
			{
				WorkerTargetToEnemyDict.Add(worker, this);
			}
			return worker;
		}

		public void ReleaseWorkerTarget(IWorker target)
		{
			if (target == null)
			{
				return;
			}
			
			// Claims held by other wolves are left alone.
			if (WorkerTargetToEnemyDict.ContainsKey(target) && WorkerTargetToEnemyDict[target] == this)
			{
				WorkerTargetToEnemyDict.Remove(target);
			}
		}

		void OnDestroy()
		{
			if (!WorkerTargetToEnemyDict.ContainsValue(this))
			{
				return;
			}
			
			var worker = WorkerTargetToEnemyDict.FirstOrDefault(pair => pair.Value == this).Key;
			WorkerTargetToEnemyDict.Remove(worker);
		}
	}
}
