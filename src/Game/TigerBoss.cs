/*
 * Boss that calls ScareWorkers while patrolling. When a wife-type worker arrives, it enters an
 * on-fire state, fires OnFireTrapActivated and changes its targetable type. A hero that arrives
 * while it burns fights it through the base handler; a hero that arrives at any other time is sent
 * back. On death it stops, gives its award, hides its fire and timer, and runs fast to a death
 * point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
	public class TigerBoss : CEnemy
	{
		public Sprite mana;
		public Sprite gold;
		[SerializeField] CountDownTimer timer ;
		[SerializeField] float timeOnFire;
		[SerializeField] Transform fireBlock;
		[SerializeField] private Transform onDeathPoint;
		public UnityEvent OnFireTrapActivated = new UnityEvent();

		/// <summary>
		/// Keeps the special-requirement sprite while ClearSpecialRec has it cleared.
		/// </summary>
		private Sprite specReqTmp;

		// While it burns, a click sends a hero to fight it.
		public override E_PEOPLE_TYPE RequiredWorkerType => StateMachine.CurrentState is TigerBossOnFireState ? E_PEOPLE_TYPE.E_HERO : base.RequiredWorkerType;

		protected override void Update()
		{
			var currentState = StateMachine.CurrentState.GetType();
			if (currentState != typeof(EnemyPatrolState))
			{
				return;
			}

			ScareWorkers();
		}

		public override void OnWorkerArrived(IWorker hero)
		{
			if (hero.WorkerType == E_PEOPLE_TYPE.E_WIFE)
			{
				StateMachine.SetState(new TigerBossOnFireState(this, hero,  timeOnFire, fireBlock, timer));
				OnFireTrapActivated.Invoke();
				// From now on targeting checks look for an E_TIME worker.
				Config.CanBeTargetedBy = E_PEOPLE_TYPE.E_TIME;
			}

			if (hero.WorkerType == E_PEOPLE_TYPE.E_HERO && 
				StateMachine.CurrentState.GetType() != typeof(TigerBossOnFireState))
			{
				hero.ToDefaultState();
			}

			if (hero.WorkerType == E_PEOPLE_TYPE.E_HERO && 
				StateMachine.CurrentState.GetType() == typeof(TigerBossOnFireState))
			{
				base.OnWorkerArrived(hero);
			}
			CheckMarker.SetActive(false);
		}


		public void ClearSpecialRec()
		{
			specReqTmp = Config.SpecialRequirementsSprite;
			Config.SpecialRequirementsSprite = null;
		}

		public void SetSpecialRec()
		{
			// Restores the sprite only if one was saved; Unity's bool conversion treats a
			// destroyed sprite as missing.
			if (specReqTmp)
			{
				Config.SpecialRequirementsSprite = specReqTmp;
			}
			
		}

		public override IEnumerator DeathProcessor()
		{
			CharacterController.StopMoving();
			var gc = GameController.Instance;
			var lc = CLevelController.Instance;

			gc.GetSoundManager().PlayOneShotSound(Config.DefeatSound);
			lc.GetUnitController().RemoveActiveEnemy(this);
			lc.OnEnemyDefeated.Invoke(this);
			ApplyCollectableAward();

			Config.OnDeathAnimationStarted.Invoke();
			
			fireBlock.gameObject.SetActive(false);
			timer.gameObject.SetActive(false);
			// Speed is quadrupled for the run to onDeathPoint, so 3 becomes 12.
			CharacterController.Speed *= 4;
			StateMachine.SetState(new MoveToPointState(CharacterController, CWaypoints.Instance.GetNearPoint(onDeathPoint.position), 0, true));
			
			
			
			
			yield return null;
		}
		
	}
}
