using System;
using System.Collections;
using Interactable;
using UnityEngine;

namespace game
{
	// A unit's current state: the state's Tick runs as a coroutine of the unit until another state is set.
	public class StateMachine
	{
		private readonly MonoBehaviour _owner;
		private Coroutine _tick;

		public StateMachine(MonoBehaviour owner)
		{
			_owner = owner;
		}

		public BaseState CurrentState { get; private set; }

		public void SetState(BaseState state)
		{
			if (_tick != null)
			{
				_owner.StopCoroutine(_tick);
			}
			CurrentState?.OnStateExit();
			CurrentState = state;
			state.OnStateEnter();
			_tick = _owner.StartCoroutine(state.Tick());
		}
	}

	public class BaseState
	{
		public virtual IEnumerator Tick()
		{
			yield break;
		}

		public virtual void OnStateEnter()
		{
		}

		public virtual void OnStateExit()
		{
		}
	}

	// Nothing to do: a worker waits at home for a target.
	public class EmptyState : BaseState
	{
	}

	public class WorkingState : BaseState
	{
		public WorkingState(IWorker worker, InteractableObject target)
		{
		}
	}

	// Walks the roads to a point after a delay, then calls onArrived. It goes round the points with danger
	// unless throughDanger.
	public class MoveToPointState : BaseState
	{
		private readonly CharacterController _character;
		private readonly Point _target;
		private readonly float _delay;
		private readonly bool _throughDanger;
		private readonly Action _onArrived;

		public MoveToPointState(CharacterController character, Point target, float delay, bool throughDanger, Action onArrived = null)
		{
			_character = character;
			_target = target;
			_delay = delay;
			_throughDanger = throughDanger;
			_onArrived = onArrived;
		}

		public override IEnumerator Tick()
		{
			yield return new WaitForSeconds(_delay);
			yield return _character.Walk(_target, _throughDanger, _onArrived);
		}
	}

	// The gremlin grows to twice its size in a second, then goes back to what it does.
	public class EnlargeTransitionState : BaseState
	{
		private const float Duration = 1f;

		private readonly IWorker _worker;

		public EnlargeTransitionState(IWorker worker)
		{
			_worker = worker;
		}

		public override IEnumerator Tick()
		{
			var scale = _worker.transform.localScale;
			for (var time = 0f; time < Duration; time += Time.deltaTime)
			{
				_worker.transform.localScale = scale * (1 + time / Duration);
				yield return null;
			}
			_worker.transform.localScale = scale * 2;
			_worker.ToDefaultState();
		}
	}
}
