/*
 * Patrolling enemy that checks every frame during patrol for the first stunnable worker in its
 * threat sphere and switches to a stun-worker state against that worker.
 */
using Interactable;
using UnityEngine;

namespace game {
    public class Scorpion : CEnemy {
        public InteractableObject StunPrefab;

        public override void GoToMainState() {
            StateMachine.SetState(new EnemyPatrolState(this));
        }

        protected override void Update() {
            var currentState = StateMachine.CurrentState.GetType();
            if (currentState != typeof(EnemyPatrolState)) {
                return;
            }

            var scareZone = Config.ThreatZoneCollider;
            // If no worker in range can be stunned, Find returns null and the patrol continues.
            var worker = UnitController.GetWorkersInZoneWithInterface<IStun>(scareZone.transform.TransformPoint(scareZone.center), scareZone.radius).Find(w => w.CanBeStunned);
            if (worker != null) {
                StateMachine.SetState(new ScorpionStunWorkerState(this, worker as IWorker));
            }

            
        }
    }
}
