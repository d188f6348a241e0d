/*
 * Enemy that can stay dormant until a game event trigger fires and then runs its behaviour state.
 * Once activated, each frame it applies an extra effect to workers in its threat sphere: poison
 * slows and scares them, stun stuns IStun workers, and none only scares. A click that passes the
 * checks and the price puts it on the worker target list and sets IsStopped.
 */
using UnityEngine;
using UnityEngine.Events;

namespace game
{
	public class PumpkinHead : CEnemy
	{
		public enum PumpkinHeadAdditionalEffect
		{
			NONE,
			POISON,
			STUN,
		}

		public float StartDuration = 10f;
		public float SlowDuration = 20f;
		public PumpkinHeadAdditionalEffect AdditionalEffect;
		public UnityEvent OnWakeUp = new UnityEvent();
		public PropertyBlockHolder PropertyBlockHolder;
		public Texture HiddenTex;
		public Texture ActiveTex;
		public Interactable.InteractionController Interaction;

		[HideInInspector]
		public bool IsStopped;

		[HideInInspector]
		public bool IsActivated;

		public bool StartWithTrigger;


		protected void Start()
		{
			base.Start();

			if (StartWithTrigger)
			{
				// StartWithTrigger is cleared first so that GoToMainState takes the behaviour
				// branch.
				GetComponent<GameEventTrigger>().OnTriggerActivated.AddListener(() =>
				{
					StartWithTrigger = false;
					GoToMainState();
				});
			}
		}

		public override void GoToMainState()
		{
			if (!StartWithTrigger)
			{
				StateMachine.SetState(new PumpkinHeadBehaviourState(this));
			}
			else
			{
				// Dormant look: hidden texture, frozen animation and no interaction until the
				// trigger fires.
				PropertyBlockHolder.MainTex = HiddenTex;
				CharacterController.Animator.speed = 0f;
			    Interaction.IsInteractionDisabled = true;
            }
		}

		protected override void HandleInteraction()
		{
			// Stops if it can't be targeted, is already marked, no worker of the required type
			// exists, or a required special resource is missing.
			if (!CanBeTarget() || CheckMarker.activeSelf || UnitController.GetWorkerByType(Config.CanBeTargetedBy) == null ||( (_config.SpecialRequirementsSprite != null) 
			                                                                                                                 && !CLevelController.Instance.Resources.ContainsKey(_config.SpecialRequirementsSprite)))
			{
				return;
			}
			// A non-empty price must be paid; if payment fails, it is not targeted.
			if (!Config.SetTargetPrice.IsEmpty() && !CLevelController.Instance.PayPrice(Config.SetTargetPrice))
			{
				return;
			}
			UnitController.AddWorkerTarget(this);
			CheckMarker.SetActive(true);

			IsStopped = true;
		}

		protected override void Update()
		{
			var scareZone = Config.ThreatZoneCollider;
			var type = CharacterController.StateMachine.CurrentState.GetType();
			// Skips while off screen, without a threat sphere, or while fighting, spawning, dying
			// or frozen.
			if (!CharacterController.IsVisible || scareZone == null || type == typeof(EnemyFightState) || type == typeof(EnemySpawnState) || type == typeof(EnemyDieState) || type == typeof(EnemyFrozenState))
			{
				return;
			}

			if (CharacterController.StateMachine.CurrentState.GetType() != typeof(EnemyAnimatedScareState))
			{
				// The extra effect runs only after activation and never during the animated scare
				// state.
				if (IsActivated)
				{
					ApplyAdditionalEffect();
				}
			}
		}

		private void ApplyAdditionalEffect()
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
			switch (AdditionalEffect)
			{
				case PumpkinHeadAdditionalEffect.POISON:
					UnitController.GetWorkersInZone(scareZone.transform.TransformPoint(scareZone.center),
						scareZone.radius, E_PEOPLE_TYPE.E_WORKER).ForEach(worker =>
					{
						// The puff plays only for workers that aren't already slowed, but every
						// worker in the zone gets the slow applied again on each call.
						if (!worker.CharacterController.HasActiveEffect(typeof(SlowEffect)))
						{
							transform.Find("poison_puff")?.GetComponent<ParticleSystem>()?.Play();
						}
						worker.CharacterController.ApplyEffect(new SlowEffect(worker.CharacterController, SlowDuration, 50f));
					});
					ScareWorkers();
					break;
				case PumpkinHeadAdditionalEffect.STUN:
					UnitController.GetWorkersInZoneWithInterface<IStun>(
							scareZone.transform.TransformPoint(scareZone.center), scareZone.radius)
						.ForEach(worker =>
						{
							if (worker.CanBeStunned)
							{
								transform.Find("stun_puff")?.GetComponent<ParticleSystem>()?.Play();
							}

							// StunMe is called on every IStun worker in range; CanBeStunned only
							// controls the puff.
							worker.StunMe(null);
						});
					// The stun branch returns without calling ScareWorkers.
					return;
				default:
					ScareWorkers();
					break;
			}
		}
	}
}
