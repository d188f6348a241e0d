/*
 * Patrolling enemy that starts a put-into-stone state against the first visible scareable worker,
 * then calls ScareWorkers.
 */
using UnityEngine;

namespace game
{
	public class Spirit : CEnemy
	{
		public WorkerStonedState.StonedPrefabType AbilityPrefabType;

		protected override void Update()
		{
			var currentState = StateMachine.CurrentState.GetType();
			if (currentState != typeof(EnemyPatrolState))
			{
				return;
			}

			var worker = GetVisibleWorkersWithInterface<IScare>().Find(w => ((IScare)w).CanBeScared);
			if (worker != null)
			{
				StateMachine.SetState(new PutWorkerIntoStoneState(this, worker));
			}
			// Runs in every patrol frame, even in a frame that just changed state.
			ScareWorkers();
		}
	}
}
