using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
	// An enemy of the level: it comes in (EnemySpawnState), goes to its main state and is an active enemy
	// while alive. A click marks it as a target, for its price, when a worker of its type is there; the
	// hero that comes fights it for its BaseHp seconds, and it dies.
	public class CEnemy : MonoBehaviour, IEnemy
	{
		[SerializeField] protected EnemyConfig _config;

		public EnemyConfig Config => _config;

		public CharacterController CharacterController => GetComponent<CharacterController>();

		public virtual E_PEOPLE_TYPE RequiredWorkerType => Config.CanBeTargetedBy;

		protected StateMachine StateMachine => CharacterController.StateMachine;

		protected GameObject CheckMarker { get; private set; }

		protected CUnitController UnitController => CLevelController.Instance.GetUnitController();

		protected MouseEvents MouseEvents => GetComponent<MouseEvents>();

		protected void Start()
		{
			Init();
		}

		protected virtual void Init()
		{
			CheckMarker = Instantiate(CLevelController.Instance.DefaultCheckMark, transform);
			CheckMarker.SetActive(false);
			MouseEvents.OnMouseLeftDownInteraction.AddListener(HandleInteraction);
			UnitController.AddActiveEnemy(this);
			StateMachine.SetState(new EnemySpawnState(this));
		}

		protected virtual void Update()
		{
		}

		public virtual void GoToMainState()
		{
			StateMachine.SetState(new EnemyPatrolState(this));
		}

		protected virtual void HandleInteraction()
		{
			if (!CanBeTarget() || CheckMarker.activeSelf || UnitController.GetWorkerByType(RequiredWorkerType) == null || !CLevelController.Instance.PayPrice(Config.SetTargetPrice))
			{
				return;
			}
			UnitController.AddWorkerTarget(this);
			CheckMarker.SetActive(true);
		}

		public virtual bool CanBeTarget()
		{
			var state = StateMachine.CurrentState;
			return !(state is EnemySpawnState || state is EnemyFightState || state is EnemyDieState);
		}

		public virtual void OnWorkerArrived(IWorker hero)
		{
			CheckMarker.SetActive(false);
			hero.StateMachine.SetState(new FightingState(hero, this));
			StateMachine.SetState(new EnemyFightState(this, hero));
		}

		public virtual void Reset()
		{
			CheckMarker.SetActive(false);
			GoToMainState();
		}

		public virtual IEnumerator DeathProcessor()
		{
			var level = CLevelController.Instance;
			level.GetUnitController().RemoveActiveEnemy(this);
			level.OnEnemyDefeated.Invoke(this);
			ApplyCollectableAward();
			Config.OnDeathAnimationStarted.Invoke();
			yield return new WaitForSeconds(1f);
			Config.OnDeathAnimationFinished.Invoke();
			Destroy(gameObject);
		}

		// Scares the scareable workers in the threat zone.
		protected internal void ScareWorkers()
		{
			var zone = Config.ThreatZoneCollider;
			if (zone != null)
			{
				UnitController.GetWorkersInZoneWithInterface<IScare>(zone.transform.TransformPoint(zone.center), zone.radius).FindAll(w => w.CanBeScared).ForEach(w => w.ScareMe());
			}
		}

		// The workers in the vision zone that have T.
		protected internal List<IWorker> GetVisibleWorkersWithInterface<T>()
		{
			var zone = Config.VisionZoneCollider;
			return zone == null ? new List<IWorker>() : UnitController.GetWorkersInZoneWithInterface<T>(zone.transform.TransformPoint(zone.center), zone.radius).Cast<IWorker>().ToList();
		}

		protected void ApplyCollectableAward()
		{
			GameController.Instance.GetAwardsController().AddAwardCollectableProgress(AwardCollectableType.ENEMIES_X_DEFEATED, 1);
		}

		public void Freeze(float duration)
		{
			StateMachine.SetState(new EnemyFrozenState(this, duration));
		}
	}
}
