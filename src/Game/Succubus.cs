/*
 * Enemy that runs the succubus behavior state and keeps a list of charmed workers, cleared on
 * Reset after the base reset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
	public class Succubus : CEnemy
	{
		public float CharmCastingTime = 10f;
		public readonly List<IWorker> CharmedWorkers = new List<IWorker>();

		public override void GoToMainState()
		{
			StateMachine.SetState(new SuccubusBehaviorState(this));
		}

		public override void Reset()
		{
			base.Reset();
			CharmedWorkers.Clear();
		}
	}
}
