using System;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
	public class SpellCycle : MonoBehaviour
	{
		public float CycleLength;
	}

	public class YankeeBuilding : MonoBehaviour
	{
		public float WorkCycleLength;
		public bool IsBlocked;
		public DropPoint ResourcesDropPoint = new DropPoint();
	}

	// Where a building's resources are dropped, on the roads.
	[Serializable]
	public class DropPoint
	{
		public Point Point;
	}

	// Fires OnTriggerActivated when the level's designer makes it.
	public class GameEventTrigger : MonoBehaviour
	{
		public UnityEvent OnTriggerActivated { get; } = new UnityEvent();
	}

	public class TowerWeapon : MonoBehaviour
	{
		public float AttackRadius;

		public void SetAttackRadius(float radius) => AttackRadius = radius;
	}

	public class MilitaryTent : MonoBehaviour
	{
		public float AttackRadius;

		public void UpdateAttackRadius(float radius) => AttackRadius = radius;
	}

	// The spell book's buff: while the object is in its buff state, every worker works SpeedPercentBuff
	// percent faster.
	public class AddBookBuffState : MonoBehaviour
	{
		public string BuffStateName;
		public float SpeedPercentBuff;

		private bool _isInitialized;

		private StateController States => GetComponent<StateController>();

		private void Start()
		{
			Init();
		}

		public void Init()
		{
			if (_isInitialized)
			{
				return;
			}
			_isInitialized = true;
			States.OnNewCurrentState.AddListener(info => SetBuff(info.State.StateName == BuffStateName ? SpeedPercentBuff : 0));
			States.OnAllStatesFinished.AddListener(() => SetBuff(0));
		}

		public void BoostWorktime(float part)
		{
			States.GetStateByName(BuffStateName).WorkTime *= 1 + part;
		}

		private static void SetBuff(float percent)
		{
			CLevelController.Instance.GetUnitController().GetWorkers().ForEach(w => w.CharacterController.SpeedPercentBuff = percent);
		}
	}

	// Counts the upgrades of a building: its first state is to build it, each next state is an upgrade.
	public class UpgradeCounter : MonoBehaviour
	{
		public int UpgradeLevel { get; private set; } = -1;

		private void Awake()
		{
			var states = GetComponent<StateController>();
			states.OnNewCurrentState.AddListener(info => UpgradeLevel = info.StateIndex - 1);
			// Once every state has finished, it was upgraded once for each state after the first.
			states.OnAllStatesFinished.AddListener(() => UpgradeLevel = states.StatesCount - 1);
		}
	}

	// The level's weather: SkipCurrentWeather ends the current one at once (OnWeatherEnded, for the designer).
	public class WeatherController : MonoBehaviour
	{
		public UnityEvent OnWeatherEnded = new UnityEvent();

		public void SkipCurrentWeather()
		{
			OnWeatherEnded.Invoke();
		}
	}
}
