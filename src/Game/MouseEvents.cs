using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
	// The mouse over an object: the engine's mouse messages as events; a right click while the pointer is
	// over it.
	public class MouseEvents : MonoBehaviour
	{
		private bool _isPointerOver;

		public UnityEvent OnMouseEnterInteraction { get; } = new UnityEvent();

		public UnityEvent OnMouseExitInteraction { get; } = new UnityEvent();

		public UnityEvent OnMouseLeftDownInteraction { get; } = new UnityEvent();

		public UnityEvent OnMouseRightDownInteraction { get; } = new UnityEvent();

		private void OnMouseEnter()
		{
			_isPointerOver = true;
			OnMouseEnterInteraction.Invoke();
		}

		private void OnMouseExit()
		{
			_isPointerOver = false;
			OnMouseExitInteraction.Invoke();
		}

		private void OnMouseDown()
		{
			if (GetComponent<InteractionController>()?.IsInteractionDisabled != true)
			{
				OnMouseLeftDownInteraction.Invoke();
			}
		}

		private void Update()
		{
			if (_isPointerOver && Input.GetMouseButtonDown(1))
			{
				OnMouseRightDownInteraction.Invoke();
			}
		}
	}
}
