/*
 * Enemy whose main state is the shroom behavior state.
 */
using UnityEngine;

namespace game
{
	public class Shroom : CEnemy
	{
		public override void GoToMainState()
		{
			StateMachine.SetState(new ShroomBehaviorState(this));
		}
	}
}
