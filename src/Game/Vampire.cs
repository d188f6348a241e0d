/*
 * Wolf subclass that bites. Outside empty and fight states and off cooldown, it infects the first
 * visible infectable worker, plays attack, stops and starts the cooldown, then calls ScareWorkers.
 * The cooldown ends when the death animation finishes and starts when a worker arrives.
 * CatchWorker runs a coroutine that flies to an infected worker, carries it to a goblin base,
 * hands it over and destroys the vampire.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace game
{
	public class Vampire : Wolf
	{
		/// <summary>
		/// Not serialized, so every instance uses the value set here.
		/// </summary>
		[System.NonSerialized]
		public float infectedTime = 30f;

		public UnityEvent OnWorkerCatched = new UnityEvent();
		[SerializeField] private GameObject bag;
		private System.Type currntType;
		
		public bool IsBiteCooldown = false;

		void Start()
		{
			base.Start();
			Config.OnDeathAnimationFinished.AddListener(()=>
			{
				IsBiteCooldown = false;
			});
		}

		public override void GoToMainState()
		{
			StateMachine.SetState(new VampireBehaviourState(this));
		}

		public void SetEmptyState()
		{
			StateMachine.SetState(new EmptyState());
		}
		protected override void Update() 
		{
			currntType = StateMachine.CurrentState.GetType();
			if (currntType == typeof(EmptyState) || currntType == typeof(EnemyFightState))
			{
				return;
			}
			
			if (IsBiteCooldown)
			{
				return;
			}
	
			
			var worker = GetVisibleWorkersWithInterface<IInfect>().Find(w => ((IInfect)w).CanBeInfected);
			if (worker != null)
			{
				// The found object needs a Worker component to be infected.
				worker.GetGameObject().GetComponent<Worker>().InfectMe(infectedTime);
	
	
				CharacterController.Animator.Play("attack");
				EnableBiteCooldown();
				CharacterController.StopMoving();
			}
			ScareWorkers();
		}
		
     
		
		public void EnableBiteCooldown()
		{
			IsBiteCooldown = true;
		}

		public override void OnWorkerArrived(IWorker hero)
		{
			base.OnWorkerArrived(hero);
			EnableBiteCooldown();


        }

        public void CatchWorker(Worker infectedWorker, GoblinBase goblinBase)
		{
			StartCoroutine(CatchingRoutine(infectedWorker, goblinBase));
		}

		IEnumerator CatchingRoutine(Worker infectedWorker, GoblinBase goblinBase)
		{
			// Mouse listeners are cleared and it leaves the active enemy list before the flight.
			MouseEvents.OnMouseLeftDownInteraction.RemoveAllListeners();
			MouseEvents.OnMouseEnterInteraction.RemoveAllListeners();
			MouseEvents.OnMouseExitInteraction.RemoveAllListeners();
			UnitController.RemoveActiveEnemy(this);

			yield return null;
			SetEmptyState();
			
			// The worker is held in a wait state while the vampire flies to it.
			infectedWorker.StateMachine.SetState(new WaitForWampireState());
			infectedWorker.CharacterController.Animator.Play("idle");
			 
			// The bag is hidden on the way to the worker and shown once the vampire reaches it.
			bag.SetActive(false);
			yield return CharacterController.FlyToPoint(infectedWorker.transform.position, false);
			bag.SetActive(true);

			infectedWorker.StateMachine.SetState(new CapturedByGoblinState(infectedWorker, goblinBase));
			// The worker's visuals are hidden during the carry and restored after it is placed at
			// the base.
			infectedWorker.CharacterController.Animator.gameObject.SetActive(false);
			yield return CharacterController.FlyToPoint(goblinBase.transform.position, false);
			goblinBase.AddCapturedWorker(infectedWorker);
			infectedWorker.transform.position = goblinBase.transform.position;
			infectedWorker.CharacterController.Animator.gameObject.SetActive(true);
			// The coroutine ends by destroying the vampire itself.
			Destroy(gameObject);
		}
	}
}
