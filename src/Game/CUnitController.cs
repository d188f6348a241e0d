/*
 * Workers are created from prefabs at the door, and targets (objects or enemies) are kept in a
 * queue. Each frame, every queued target is handed to the first free Worker of the required type.
 * Enemies register and unregister themselves here. Zone queries measure distance on the x/y plane
 * only.
 */
using System.Collections.Generic;
using System.Linq;
using Interactable;
using UnityEngine;

namespace game
{
	// The player's units: the door they come out of, the workers, and the objects that wait for a worker. A
	// waiting object gets the first free worker of the type that its state requires.
	public class CUnitController : MonoBehaviour
	{
		public Point DoorPoint;
		public List<Worker> InitialWorkers = new List<Worker>();

		/// <summary>
		/// The list of live IWorker instances. GetWorkers returns this list itself, so anything
		/// that changes the returned list changes this one.
		/// </summary>
		private readonly List<IWorker> _workers = new List<IWorker>();
		private readonly List<CEnemy> _enemies = new List<CEnemy>();
		/// <summary>
		/// Targets waiting for a worker, in the order they were queued. An earlier target takes a
		/// matching free worker before a later one does.
		/// </summary>
		private readonly List<Component> _targets = new List<Component>();

		public static CUnitController Instance { get; private set; }

		public Vector3 DoorPosition => DoorPoint.transform.position;

		private void Awake()
		{
			// The last controller to wake becomes Instance.
			Instance = this;
		}

		private void Update()
		{
			// ToList iterates over a copy because matched targets are removed inside the loop;
			// removing from the list being enumerated would throw.
			foreach (var target in _targets.ToList())
			{
				// An enemy names its worker type directly. For an object, only the first required
				// worker of its current state counts, and First throws if that state lists none.
				var type = target is CEnemy enemy ? enemy.RequiredWorkerType : ((InteractableObject)target).CurrentStateData.RequiredWorkers.First().WorkerType;
				// Only Worker instances are matched; any other IWorker in _workers is never sent
				// to a target.
				var worker = _workers.OfType<Worker>().FirstOrDefault(w => w.WorkerType == type && w.IsFree);
				if (worker != null)
				{
					_targets.Remove(target);
					// A target with no free matching worker stays queued and is tried again next
					// frame.
					worker.GoTo(target);
				}
			}
		}

		public void CreateInitialWorkers()
		{
			foreach (var prefab in InitialWorkers)
			{
				// Each prefab is instantiated under this controller and placed at the door. Its
				// state machine is then set to EmptyState.
				var worker = Instantiate(prefab, transform);
				worker.transform.position = DoorPosition;
				worker.StateMachine.SetState(new EmptyState());
				_workers.Add(worker);
			}
		}

		public List<IWorker> GetWorkers()
		{
			return _workers;
		}

		public IWorker GetWorkerByType(E_PEOPLE_TYPE type)
		{
			// Free or busy does not matter here; the result is null when no worker has this type.
			return _workers.FirstOrDefault(w => w.WorkerType == type);
		}

		public bool IsPointReachable(Point p)
		{
			return p.IsReachable;
		}

		public void AddWorkerTarget(InteractableObject target)
		{
			_targets.Add(target);
		}

		public void AddWorkerTarget(CEnemy enemy)
		{
			_targets.Add(enemy);
		}

		public List<CEnemy> GetActiveEnemies()
		{
			return _enemies;
		}

		public void AddActiveEnemy(CEnemy enemy)
		{
			_enemies.Add(enemy);
		}

		public void RemoveActiveEnemy(CEnemy enemy)
		{
			_enemies.Remove(enemy);
		}

		public List<IWorker> GetWorkersInZone(Vector3 center, float radius, E_PEOPLE_TYPE type)
		{
			return GetWorkersInZoneWithInterface<IWorker>(center, radius).FindAll(w => w.WorkerType == type);
		}

		// The workers with T within the radius of the centre, on the map's plane.
		public List<T> GetWorkersInZoneWithInterface<T>(Vector3 center, float radius)
		{
			// Casting to Vector2 drops z, so depth is ignored. For example, a worker at (3,4,z)
			// with centre (0,0,0) is at distance 5 and is included for radius 5.
			return _workers.Where(w => w is T && ((Vector2)(w.transform.position - center)).magnitude <= radius).Cast<T>().ToList();
		}

		public void RemoveWorkerTarget(InteractableObject target)
		{
			_targets.Remove(target);
			// Workers already heading for this target are sent back to their default state,
			// besides removing the target from the queue.
			_workers.OfType<Worker>().Where(w => w.Target == target).ToList().ForEach(w => w.ToDefaultState());
		}
	}
}
