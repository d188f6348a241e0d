/*
 * Enemy that registers itself as active on init and has an empty main state.
 */
using UnityEngine;

namespace game
{
	public class Leopard : CEnemy
	{
		protected override void Init()
		{
			CLevelController.Instance.GetUnitController().AddActiveEnemy(this);
		}

		public override void GoToMainState()
		{
		}
	}
}
