/*
 * Patrolling enemy that checks every frame during patrol for the first scareable worker in its
 * threat sphere and switches to an animated scare state against that worker.
 */
using UnityEngine;

namespace game {
    public class LivingScroll : CEnemy {
        public override void GoToMainState() {
            StateMachine.SetState(new EnemyPatrolState(this));
        }

        protected override void Update() {
            var currentState = StateMachine.CurrentState.GetType();
            if (currentState != typeof(EnemyPatrolState)) {
                return;
            }

            var scareZone = Config.ThreatZoneCollider;
            // The sphere's local centre is converted to world space before the zone query.
            var worker = UnitController.GetWorkersInZoneWithInterface<IScare>(scareZone.transform.TransformPoint(scareZone.center), scareZone.radius).Find(w => w.CanBeScared);
            if (worker != null)
            {
                StateMachine.SetState(new EnemyAnimatedScareState(this, worker as IWorker));
            }
        }

        
    }
}
