/*
 * Enemy that, when visible and in its behavior state, marks every scareable worker in its threat
 * sphere with a werewolf effect and scares them: through an animated scare state when not already
 * in it, or else directly. GetWorkerTarget claims workers in a static table shared by all
 * werewolves; ReleaseWorkerTarget, Reset and OnDestroy drop this werewolf's claim.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
	public class Werewolf : CEnemy
	{
		private static readonly Dictionary<IWorker, IEnemy> WorkerTargetToEnemyDict = new Dictionary<IWorker, IEnemy>();

		public override void GoToMainState()
		{
			StateMachine.SetState(new WerewolfBehaviorState(this));
		}

		public IWorker GetWorkerTarget()
		{
			var workers = GetVisibleWorkersWithInterface<IScare>();
			if (workers.Count == 0)
			{
				return null;
			}
			// Picks a worker that is working, not claimed and reachable with no dangerous road
			// point; null if none.
			var worker = workers.Find(w => w.StateMachine.CurrentState.GetType() == typeof(WorkingState) && !WorkerTargetToEnemyDict.ContainsKey(w) && CWaypoints.Instance.GetRoadDangerousPoint(CharacterController.CurrentRoadPoint, w.CharacterController.CurrentRoadPoint, true) == null);
			if (worker != null)
			{
				WorkerTargetToEnemyDict.Add(worker, this);
			}
			return worker;
		}

		public void ReleaseWorkerTarget()
		{
			if (!WorkerTargetToEnemyDict.ContainsValue(this))
			{
				return;
			}
			
			// Removes the first claim that this werewolf owns.
			var worker = WorkerTargetToEnemyDict.FirstOrDefault(pair => pair.Value == this).Key;
			WorkerTargetToEnemyDict.Remove(worker);
		}
		protected override void Update()
		{
			var scareZone = Config.ThreatZoneCollider;
			var type = CharacterController.StateMachine.CurrentState.GetType();
			if (!CharacterController.IsVisible || scareZone == null || type != typeof(WerewolfBehaviorState))
			{
				return;
			}

			var workers = UnitController.GetWorkersInZoneWithInterface<IScare>(scareZone.transform.TransformPoint(scareZone.center), scareZone.radius).FindAll(w => w.CanBeScared);
			workers.ForEach(worker =>
			{
				(worker as IWorker).CharacterController.ApplyEffect(new WerewolfEffect((worker as IWorker).CharacterController, float.MaxValue));

				// If it is already in the animated scare state, the worker is scared directly
				// instead.
				if (CharacterController.StateMachine.CurrentState.GetType() != typeof(EnemyAnimatedScareState))
				{
					CharacterController.StateMachine.SetState(new EnemyAnimatedScareState(this, worker as IWorker));
				}
				else
				{
					worker.ScareMe();
				}
			});
		}

		public override void Reset()
		{
			base.Reset();
			ReleaseWorkerTarget();
		}

		void OnDestroy()
		{
			ReleaseWorkerTarget();
		}

	}
}
