/*
 * Enemy that sends plain Worker instances found in its threat sphere during patrol into a kick
 * state, which captures them to the unit controller base. A hero arriving while it can be targeted
 * starts a fight, shows the particle and detains it. While detained, it can't be targeted.
 */
using System.Linq;
using UnityEngine;

namespace game
{
	public class Tumbleweed : CEnemy
	{
		public float DetentionTime = 5f;
		[SerializeField] private GameObject _particleSystem;
		private CUnitController _base;

		public CUnitController Base { get { return _base; } }

		protected override void Init()
		{
			// The first CUnitController in the scene, found before base init; the kick state uses
			// it as the capture base.
			_base = FindObjectOfType<CUnitController>();
			base.Init();
		}

		private void OnEnable()
		{
			// The particle is hidden each time the object is enabled.
			_particleSystem.SetActive(false);
		}

		protected override void Update()
		{
			var currentState = StateMachine.CurrentState.GetType();
			if (currentState != typeof(EnemyPatrolState))
			{
				return;
			}

			if (StateMachine.CurrentState.GetType() != typeof(TumblewedDetainedState))
			{
				BBWorker();
			}
		}

        public void BBWorker()
        {
            if (Config.ThreatZoneCollider == null ||
            CharacterController.StateMachine.CurrentState.GetType() == typeof(EnemyFightState) ||
             CharacterController.StateMachine.CurrentState.GetType() == typeof(EnemySpawnState) ||
              CharacterController.StateMachine.CurrentState.GetType() == typeof(EnemyDieState) ||
              CharacterController.StateMachine.CurrentState.GetType() == typeof(EnemyFrozenState)
            )
            {
                return;
            }

            var scareZone = Config.ThreatZoneCollider;
            var bullyWorkers = UnitController.GetWorkersInZoneWithInterface<IWorker>(
                    scareZone.transform.TransformPoint(scareZone.center), scareZone.radius)
                .Where(work => work.GetType() == typeof(Worker)).ToList();

            foreach (var work in bullyWorkers)
            {
                // A kick state is set for each matching worker, in list order.
                StateMachine.SetState(new TumbleweedKickState(this, work));
            }
        }

        public override bool CanBeTarget()
		{
			return base.CanBeTarget() &&
			StateMachine.CurrentState.GetType() != typeof(TumblewedDetainedState);
		}

		public override void OnWorkerArrived(IWorker hero)
		{
			if (CanBeTarget())
			{
				hero.StateMachine.SetState(new FightingState(hero, this));
				_particleSystem.SetActive(true);
				CheckMarker.SetActive(false);
				StateMachine.SetState(new TumblewedDetainedState(this, hero, _particleSystem));
				return;
			}
			// Reached when it can't be targeted; the hero goes back to default.
			Debug.LogError("FIGHT BUG OCCURENCE");
			hero.ToDefaultState();
		}
	}
}
