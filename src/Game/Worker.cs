using Interactable;
using UnityEngine;

namespace game
{
	public interface IWorker
	{
		E_PEOPLE_TYPE WorkerType { get; }

		Transform transform { get; }

		CharacterController CharacterController { get; }

		StateMachine StateMachine { get; }

		ResourceList Bag { set; }

		void ToDefaultState();

		void StopWorking();
	}

	// The game's own movement of a unit on the roads (not the engine's CharacterController).
	public class CharacterController : MonoBehaviour
	{
		public float Speed = 1f;

		public float SpeedPercentBuff;

		private StateMachine _stateMachine;
		private Point _roadPoint;

		public StateMachine StateMachine => _stateMachine ?? (_stateMachine = new StateMachine(this));

		// Where it is on the roads: at first the nearest point.
		public Point CurrentRoadPoint
		{
			get => _roadPoint ? _roadPoint : _roadPoint = CWaypoints.Instance.GetNearPoint(transform.position);
			set => _roadPoint = value;
		}
	}

	// A worker: it walks from the door to its target, works there, and walks back with what its Bag holds.
	public class Worker : MonoBehaviour, IWorker
	{
		[SerializeField] private E_PEOPLE_TYPE _workerType;

		private ResourceList _bag = new ResourceList();

		public E_PEOPLE_TYPE WorkerType => _workerType;

		public CharacterController CharacterController => GetComponent<CharacterController>();

		public StateMachine StateMachine => CharacterController.StateMachine;

		public ResourceList Bag
		{
			set => _bag = value;
		}

		public InteractableObject Target { get; private set; }

		public bool IsFree => StateMachine.CurrentState is EmptyState;

		public void GoTo(InteractableObject target)
		{
			Target = target;
			StateMachine.SetState(new MoveToPointState(CharacterController, target.RoadPoint, 0, false, () => target.OnWorkerArrived(this)));
		}

		public void StopWorking()
		{
			ToDefaultState();
		}

		public void ToDefaultState()
		{
			Target = null;
			StateMachine.SetState(new MoveToPointState(CharacterController, CUnitController.Instance.DoorPoint, 0, false, () =>
			{
				if (!_bag.IsEmpty())
				{
					CLevelController.Instance.AddResources(_bag);
					_bag = new ResourceList();
				}
				StateMachine.SetState(new EmptyState());
			}));
		}
	}
}
