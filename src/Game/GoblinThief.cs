/*
 * Enemy that does nothing in its wait, detained or panic states and calls ScareWorkers every frame
 * in any other state. Its main state is a wait state. When a worker arrives, it hides its check
 * marker, disables its collider and switches to a detained state that holds that worker.
 */
using System.Collections.Generic;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
	public class GoblinThief : CEnemy
	{
		public bool FirstDelayPassed { get; set; }

		public List<InteractableObject> Targets;
		public float DetentionTime = 10f;
		public UnityEvent OnGoblinScared = new UnityEvent();
		public float CycleCooldown;
		public float InitialDelay;
		public ResourceList StolenResources = new ResourceList();
		public Point StartPoint;
		public Collider collider;

		protected override void Init()
		{
			collider = GetComponent<Collider>();
			// StartPoint is the waypoint nearest the spawn position, set before base
			// initialization runs.
			StartPoint = CWaypoints.Instance.GetNearPoint (transform.position);
			base.Init();
		}

		protected override void Update()
		{
			var currentState = StateMachine.CurrentState.GetType();
			if (currentState == typeof(GoblinThiefWaitState) || currentState == typeof(GoblinDetainedState) || currentState == typeof(GoblinThiefPanicState))
				return;
			ScareWorkers();
		}

		public override void GoToMainState()
		{
			StateMachine.SetState(new GoblinThiefWaitState(this));
		}

		public override void OnWorkerArrived(IWorker hero)
		{
			CheckMarker.SetActive(false);
            collider.enabled = false;
			StateMachine.SetState(new GoblinDetainedState(this, hero));
		}
	}
}
