/*
 * Enemy whose radar sprite is scaled to its attack radius and shows only while the mouse is over
 * it; its main state is the penguin behavior state.
 */
using UnityEngine;

namespace game
{
	public class Penguin : CEnemy
	{
		public float SearchTimeout = 0.1f;
		public float AttackRadius = 2.5f;
		public float AttackAnimationAttackMark = 0.5f;

		private SpriteRenderer _radarImage;

		public override void GoToMainState()
		{
			StateMachine.SetState(new PenguinBehaviorState(this));
		}

		protected override void Init()
		{
			base.Init();
			
			OnValidate();
			// The radar starts hidden until the mouse enters.
			MouseExit();

			MouseEvents.OnMouseEnterInteraction.AddListener(MouseEnter);
			MouseEvents.OnMouseExitInteraction.AddListener(MouseExit);
		}

		private void OnValidate()
		{
			_radarImage = transform.Find("radar_image").gameObject.GetComponent<SpriteRenderer>();
			if (_radarImage.sprite == null)
			{
                return;
            }
			// The sprite spans the attack diameter: with AttackRadius 2.5 and a sprite 1 unit
			// wide, the x scale is 5.
			_radarImage.transform.localScale = new Vector3(2 * AttackRadius / _radarImage.sprite.bounds.size.x, 2 * AttackRadius / _radarImage.sprite.bounds.size.y, 1);
		}



		private void MouseEnter()
		{
			_radarImage.gameObject.SetActive(true);
		}

		private void MouseExit()
		{
			_radarImage.gameObject.SetActive(false);
		}
	}
}
