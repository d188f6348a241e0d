using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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

		GameObject GetGameObject();
	}

	public interface IScare
	{
		bool CanBeScared { get; }

		void ScareMe();
	}

	public interface IStun
	{
		bool CanBeStunned { get; }

		void StunMe(object holder);
	}

	public interface IInfect
	{
		bool CanBeInfected { get; }
	}

	// Something that holds a unit for a time: a curse, a slow.
	public class CharacterEffect
	{
		private readonly float _endTime;

		public CharacterEffect(CharacterController target, float duration)
		{
			_endTime = Time.time + duration;
		}

		public bool IsActive => Time.time < _endTime;
	}

	// The unit walks Value percent slower.
	public class SlowEffect : CharacterEffect
	{
		public readonly float Value;

		public SlowEffect(CharacterController target, float duration, float value) : base(target, duration)
		{
			Value = value;
		}
	}

	public class WerewolfEffect : CharacterEffect
	{
		public WerewolfEffect(CharacterController target, float duration) : base(target, duration)
		{
		}
	}

	// The game's own movement of a unit on the roads (not the engine's CharacterController).
	public class CharacterController : MonoBehaviour
	{
		public float Speed = 1f;

		public float SpeedPercentBuff;

		private readonly List<CharacterEffect> _effects = new List<CharacterEffect>();
		private StateMachine _stateMachine;
		private Point _roadPoint;
		private int _walk;

		public StateMachine StateMachine => _stateMachine ?? (_stateMachine = new StateMachine(this));

		// Where it is on the roads: at first the nearest point.
		public Point CurrentRoadPoint
		{
			get => _roadPoint ? _roadPoint : _roadPoint = CWaypoints.Instance.GetNearPoint(transform.position);
			set => _roadPoint = value;
		}

		public Quaternion StartRotation { get; set; }

		public Animator Animator => GetComponentInChildren<Animator>(true);

		public bool IsVisible => gameObject.activeInHierarchy;

		// Walks the roads to a point, round the points with danger unless throughDanger, then calls onArrived.
		// Where danger blocks every road, it waits for one to open; StopMoving ends the walk where it is.
		public IEnumerator Walk(Point target, bool throughDanger, Action onArrived)
		{
			var walk = ++_walk;
			var bonus = CLevelController.Instance.BonusesController.GetCharacterSpeedBonus(this);
			List<Point> path;
			while ((path = CWaypoints.Instance.GetPath(CurrentRoadPoint, target, throughDanger)) == null)
			{
				yield return null;
			}
			foreach (var point in path)
			{
				var to = point.transform.position;
				while (transform.position != to)
				{
					var slow = _effects.OfType<SlowEffect>().Where(e => e.IsActive).Sum(e => e.Value);
					transform.position = Vector3.MoveTowards(transform.position, to, (Speed + bonus) * (1 - slow / 100) * Time.deltaTime);
					yield return null;
					if (walk != _walk)
					{
						yield break;
					}
				}
				CurrentRoadPoint = point;
			}
			onArrived?.Invoke();
		}

		public void StopMoving()
		{
			_walk++;
		}

		// Flies straight to the point, turned to it (or away, isInverted).
		public IEnumerator FlyToPoint(Vector3 point, bool isInverted)
		{
			SetDirection(point, isInverted);
			while (transform.position != point)
			{
				transform.position = Vector3.MoveTowards(transform.position, point, Speed * Time.deltaTime);
				yield return null;
			}
			CurrentRoadPoint = null;
		}

		// Turns to the target (or away, isInverted): the picture is mirrored.
		public void SetDirection(Vector3 target, bool isInverted)
		{
			var scale = transform.localScale;
			scale.x = Math.Abs(scale.x) * (target.x < transform.position.x != isInverted ? -1 : 1);
			transform.localScale = scale;
		}

		// A new effect takes the place of one of its kind.
		public void ApplyEffect(CharacterEffect effect)
		{
			_effects.RemoveAll(e => e.GetType() == effect.GetType());
			_effects.Add(effect);
		}

		public bool HasActiveEffect(Type effectType)
		{
			return _effects.Any(e => e.GetType() == effectType && e.IsActive);
		}
	}

	// A worker: it walks from the door to its target, works there, and walks back with what its Bag holds.
	public class Worker : MonoBehaviour, IWorker, IScare, IStun, IInfect
	{
		[SerializeField] private E_PEOPLE_TYPE _workerType;

		private ResourceList _bag = new ResourceList();
		private float _infectedUntil = -1f;

		public E_PEOPLE_TYPE WorkerType => _workerType;

		public CharacterController CharacterController => GetComponent<CharacterController>();

		public StateMachine StateMachine => CharacterController.StateMachine;

		public ResourceList Bag
		{
			set => _bag = value;
		}

		public Component Target { get; private set; }

		public bool IsFree => StateMachine.CurrentState is EmptyState;

		// Enemies reach only a worker that has work at an object: on its way to it, or at it.
		public bool CanBeScared => Target is InteractableObject;

		public bool CanBeStunned => Target is InteractableObject;

		public bool CanBeInfected => Target is InteractableObject && !IsInfected;

		public bool IsInfected => Time.time < _infectedUntil;

		public GameObject GetGameObject() => gameObject;

		// An object or an enemy (a hero's target).
		public void GoTo(Component target)
		{
			Target = target;
			var enemy = target as CEnemy;
			var point = enemy ? enemy.CharacterController.CurrentRoadPoint : ((InteractableObject)target).RoadPoint;
			StateMachine.SetState(new MoveToPointState(CharacterController, point, 0, false, () =>
			{
				if (enemy)
				{
					enemy.OnWorkerArrived(this);
				}
				else
				{
					((InteractableObject)target).OnWorkerArrived(this);
				}
			}));
		}

		// The object that it goes to or works at is left as a right click leaves it.
		public void DropWork()
		{
			var target = Target as InteractableObject;
			Target = null;
			target?.CancelInteraction();
		}

		public void ScareMe()
		{
			DropWork();
			ToDefaultState();
		}

		// The worker stops, held by an object over it (the level's stun object by default) until it is worked;
		// one that can't be stunned (already held, or with no work at an object) is not.
		public void StunMe(object holder)
		{
			if (!CanBeStunned)
			{
				return;
			}
			StateMachine.SetState(new WorkerStonedState(this, holder as InteractableObject ?? CLevelController.Instance.StunInteractablePrefab));
		}

		public void InfectMe(float time)
		{
			_infectedUntil = Time.time + time;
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

	// A hero (John, Mary, the gremlin): not a plain worker, so a tumbleweed does not kick it.
	public class Hero : Worker
	{
	}

	// A hero fights an enemy until the enemy's fight ends.
	public class FightingState : BaseState
	{
		public FightingState(IWorker hero, CEnemy enemy)
		{
		}
	}

	// A worker stands and waits until another state is set.
	public class WorkerAnimationWaitState : BaseState
	{
		public WorkerAnimationWaitState(IWorker worker)
		{
		}
	}

	public class WaitForWampireState : BaseState
	{
	}

	public class CapturedByGoblinState : BaseState
	{
		public CapturedByGoblinState(Worker worker, GoblinBase goblinBase)
		{
		}
	}

	// A worker kicked home: it drops its work and is at its door.
	public class CapturedByTumbleweedState : BaseState
	{
		private readonly IWorker _worker;
		private readonly CUnitController _base;

		public CapturedByTumbleweedState(IWorker worker, CUnitController unitBase)
		{
			_worker = worker;
			_base = unitBase;
		}

		public override IEnumerator Tick()
		{
			((Worker)_worker).DropWork();
			_worker.transform.position = _base.DoorPosition;
			_worker.CharacterController.CurrentRoadPoint = _base.DoorPoint;
			yield return null;
			_worker.ToDefaultState();
		}
	}

	// A worker held in stone (ice, sand, a stun): an object over it that a worker frees it from.
	public class WorkerStonedState : BaseState
	{
		public enum StonedPrefabType
		{
			STONE,
			FROZEN,
			SAND
		}

		private readonly IWorker _worker;
		private readonly InteractableObject _holderPrefab;
		private InteractableObject _holder;

		public WorkerStonedState(IWorker worker, StonedPrefabType type) : this(worker, HolderOf(type))
		{
		}

		public WorkerStonedState(IWorker worker, InteractableObject holderPrefab)
		{
			_worker = worker;
			_holderPrefab = holderPrefab;
		}

		private static InteractableObject HolderOf(StonedPrefabType type)
		{
			var level = CLevelController.Instance;
			return type == StonedPrefabType.STONE ? level.StonedInteractablePrefab : type == StonedPrefabType.FROZEN ? level.FrozenInteractablePrefab : level.SandInteractablePrefab;
		}

		public override void OnStateEnter()
		{
			((Worker)_worker).DropWork();
			_holder = UnityEngine.Object.Instantiate(_holderPrefab);
			_holder.transform.position = _worker.transform.position;
			_holder.RoadPoint = _worker.CharacterController.CurrentRoadPoint;
		}

		public override IEnumerator Tick()
		{
			while (_holder.CurrentStateData != null)
			{
				yield return null;
			}
			_worker.ToDefaultState();
		}

		public override void OnStateExit()
		{
			UnityEngine.Object.Destroy(_holder.gameObject);
		}
	}

	// Where the goblins keep the workers they catch.
	public class GoblinBase : MonoBehaviour
	{
		public List<Worker> CapturedWorkers = new List<Worker>();

		public void AddCapturedWorker(Worker worker)
		{
			CapturedWorkers.Add(worker);
		}
	}

	// The points of a route, beside its object.
	public class Graph : MonoBehaviour
	{
		public List<GraphPoint> Points = new List<GraphPoint>();
	}

	[Serializable]
	public class GraphPoint
	{
		public Vector3 Point;
	}
}
