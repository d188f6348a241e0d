/*
 * Answers bonus queries that depend on the player's profile, and applies profile bonuses to scene
 * objects. The query methods return fixed amounts, or zero when the bonus is off, so callers can
 * add the result unconditionally. ApplyBonuses walks interactables from the level controller,
 * tagged objects and the level config, and changes their work times, cycle lengths, radii and
 * prices in place. A second call would therefore compound, and Awake must have cached the level
 * controller first. The profile is fetched lazily from the game controller on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
	public class BonusesController : MonoBehaviour
	{
		/// <summary>
		/// Cached profile, read through Profile, which fills it on first access rather than in
		/// Awake.
		/// </summary>
		IPlayerProfile _profile;
		CLevelController _levelController;

		IPlayerProfile Profile => _profile ?? (_profile = GameController.Instance.Profile);

		void Awake ()
		{
			_levelController = CLevelController.Instance;
		}

		/// <summary>
		/// Returns 5 when the freeze-time bonus is active and 0 otherwise, as an amount to add.
		/// </summary>
		public float GetTimeFreezeBonus()
		{
			if (!Profile.IsBonusActive(BonusTypes.FREEZE_TIME_UP))
				return 0;
			return 5;
		}
		/// <summary>
		/// Returns 3 when the succubus charm bonus is active and 0 otherwise.
		/// </summary>
		public float GetSuccubusAnimationPause()
		{
			if (!Profile.IsBonusActive(BonusTypes.SUCCUBUS_CHARM_SPEED_DOWN))
				return 0;
			return 3;
		}
		/// <summary>
		/// Returns a delta to add to the character's speed: positive for workers, negative for
		/// enemies, and 0 when nothing matches. The checks run in order and the first match
		/// returns, so a character gets at most one adjustment.
		/// </summary>
		public float GetCharacterSpeedBonus(CharacterController characterController)
		{
			if(characterController.GetComponent<IWorker>()!=null)
			{
				var WorkerType = characterController.GetComponent<IWorker>().WorkerType;
				if (Profile.IsBonusActive(BonusTypes.WORKER_SPEED_UP) && WorkerType == E_PEOPLE_TYPE.E_HUMAN)
					return 10;
				if (Profile.IsBonusActive(BonusTypes.DOG_SPEED_UP) && WorkerType == E_PEOPLE_TYPE.E_DOG)
					return 10;
				if (Profile.IsBonusActive(BonusTypes.WIFE_SPEED_UP) && WorkerType == E_PEOPLE_TYPE.E_WIFE)
					return 10;
				if (Profile.IsBonusActive(BonusTypes.GREMLIN_SPEED_UP) && WorkerType == E_PEOPLE_TYPE.E_GREMLIN)
					return 10;
				if (Profile.IsBonusActive(BonusTypes.HERO_SPEED_UP) && WorkerType == E_PEOPLE_TYPE.E_HERO)
					return 10;
				if (Profile.IsBonusActive(BonusTypes.SPELLBOOK_SPEED_UP) && WorkerType == E_PEOPLE_TYPE.E_MAGIC_BOOK)
					return 10;
				if (Profile.IsBonusActive(BonusTypes.RAVEN_SPEED_UP) && WorkerType == E_PEOPLE_TYPE.E_RAVEN)
					return 10;
			}
			// This is only reached when no worker bonus matched, including for characters that
			// have no worker component.
			if(characterController.GetComponent<IEnemy>()!=null)
			{
				var EnemyType = characterController.GetComponent<IEnemy>().Config.Type;
				if (Profile.IsBonusActive(BonusTypes.SKELETON_WOLF_SPEED_DOWN) && (EnemyType == EnemyType.SKELETON
					|| EnemyType == EnemyType.APOLLO_WOLF || EnemyType == EnemyType.WOLF || EnemyType == EnemyType.TIGER
					|| EnemyType == EnemyType.TIGER_BOSS || EnemyType == EnemyType.FOX_THIEF))
					return -10;
				// This scales with the current speed instead of using a flat 10, so a speed of 30
				// gives -3.
				if (Profile.IsBonusActive(BonusTypes.SUCCUBUS_KNIGHT_SPEED_DOWN) && (EnemyType == EnemyType.SUCCUBUS || EnemyType == EnemyType.KNIGHT))
					return -characterController.Speed*0.1f;
				if (Profile.IsBonusActive(BonusTypes.SCORPION_SPEED_DOWN) && EnemyType == EnemyType.SCORPION)
					return -10;
				if (Profile.IsBonusActive(BonusTypes.SPIRIT_SPEED_DOWN) && EnemyType == EnemyType.SPIRIT)
					return -10;
				if (Profile.IsBonusActive(BonusTypes.SCROLL_SPEED_DOWN) && EnemyType == EnemyType.EVIL_SCROLL)
					return -10;
				if (Profile.IsBonusActive(BonusTypes.VAMPIRE_SPEED_DOWN) && EnemyType == EnemyType.VAMPIRE)
					return -10;
			}
			return 0;
		}

		/// <summary>
		/// Each active bonus is applied once per call to the objects present now. Running this
		/// again multiplies or subtracts again, so 0.9 twice leaves 0.81 of the original.
		/// </summary>
		public void ApplyBonuses()
		{
			if (Profile.IsBonusActive(BonusTypes.BAD_SPELL_DURATION_DOWN))
			{
				foreach(var spellcycles in GameObject.FindGameObjectsWithTag("NegativeEffect").ToList())
				{
					// Shortens negative-effect cycles by a tenth: 20 becomes 18.
					spellcycles.GetComponent<SpellCycle>().CycleLength *= 0.9f;
				}
			}
			if(Profile.IsBonusActive(BonusTypes.FIELDS_COOLDOWN_DOWN))
			{
				foreach (var field in _levelController.QueryInteractableObjectsByTag("field"))
				{
					field.StatesApi.GetStateByName("cooldown").WorkTime *= 0.9f;
				}
			}
			if(Profile.IsBonusActive(BonusTypes.MILL_SPEED_UP))
			{
				foreach (var mill in _levelController.QueryInteractableObjectsByTag("mill"))
				{
					// The building component may sit on an inactive child, so inactive children
					// are included in the search.
					mill.GetComponentInChildren<YankeeBuilding>(true).WorkCycleLength *= 0.9f;
				}
			}
			if(Profile.IsBonusActive(BonusTypes.DRUID_SPEED_UP))
			{
				foreach (var druid_temple in _levelController.QueryInteractableObjectsByTag("druid_temple"))
				{
					druid_temple.GetComponentInChildren<YankeeBuilding>(true).WorkCycleLength *= 0.9f;
				}
			}
			if(Profile.IsBonusActive(BonusTypes.LUMBERCAMP_SPEED_UP))
			{
				foreach (var lumbercamp in _levelController.QueryInteractableObjectsByTag("lumbercamp"))
				{
					lumbercamp.GetComponentInChildren<YankeeBuilding>(true).WorkCycleLength *= 0.9f;
				}
			}
			if (Profile.IsBonusActive(BonusTypes.FACTORY_SPEED_UP))
			{
				foreach (var factory in _levelController.QueryInteractableObjectsByTag("factory"))
				{
					factory.GetComponentInChildren<YankeeBuilding>(true).WorkCycleLength *= 0.9f;
				}
			}
			if (Profile.IsBonusActive(BonusTypes.SPELL_DURATION_UP))
			{
				foreach (var altar in _levelController.QueryInteractableObjectsByTag("altar"))
				{
					// Not every altar has this state, so altars without it are skipped.
					var cast_duration = altar.StatesApi.GetStateByName("cast_duration");
					if(cast_duration!=null)
						cast_duration.WorkTime *= 1.1f;
				}
			}
			if(Profile.IsBonusActive(BonusTypes.SPELLBOOK_DURATION_UP))
			{
				foreach (var book in GameObject.FindGameObjectsWithTag("BoostedBySpellbook").ToList())
				{
					book.GetComponent<AddBookBuffState>().BoostWorktime(.25f);
				}
			}
			if (Profile.IsBonusActive(BonusTypes.GOLD_TIME_UP))
			{
				LevelTimer.Instance.AdjustTimers(10);
			}
			// Reads the field directly; the Profile access at the top of this method has already
			// filled it.
			if(_profile.IsBonusActive(BonusTypes.BOILER_PRICE_DOWN))
			{
				foreach (var boiler in _levelController.QueryInteractableObjectsByTag("boiler_of_growth"))
				{
					// Prices are lowered by adding a ResourceList with negative components to the
					// state's current price.
					boiler.StatesApi.GetStateByName("activate").Price.Resources += new ResourceList(-20, 0, 0, 0);
				}
			}
			if(Profile.IsBonusActive(BonusTypes.TOWER_RADIUS_UP))
			{
				foreach (var tower in _levelController.QueryInteractableObjectsByTag("tower"))
				{
					var weapon = tower.GetComponentInChildren<TowerWeapon>(true);
					// The radius grows by half, so 4 becomes 6.
					weapon.SetAttackRadius(weapon.AttackRadius * 1.5f);
				}
			}
			if(Profile.IsBonusActive(BonusTypes.ALTAR_PRICE_DOWN))
			{
				foreach (var altar in _levelController.QueryInteractableObjectsByTag("altar"))
				{
					var activate = altar.StatesApi.GetStateByName("activate");
					// As with cast_duration above, altars that lack an activate state are left
					// alone.
					if(activate!=null)
						activate.Price.Resources += new ResourceList(0, 0, 0, -10);
				}
			}
			if(Profile.IsBonusActive(BonusTypes.TENT_RADIUS_UP))
			{
				foreach (var tent in _levelController.QueryInteractableObjectsByTag("tent"))
				{
					var weapon = tent.GetComponentInChildren<MilitaryTent>(true);
					// Uses the same 1.5 factor as towers, set through the tent's own update
					// method.
					weapon.UpdateAttackRadius(weapon.AttackRadius * 1.5f);
				}
			}
			if(Profile.IsBonusActive(BonusTypes.TRAP_PRICE_DOWN))
			{
				foreach (var trap in _levelController.QueryInteractableObjectsByTag("trap"))
				{
					trap.StatesApi.GetStateByName("free").Price.Resources += new ResourceList(-10, 0, 0, -10);
				}
			}
			if(Profile.IsBonusActive(BonusTypes.FIRE_PRICE_DOWN))
			{
				var fires = _levelController.QueryInteractableObjectsByTag("fire");
				// Spirit flames are merged into the fire list so both get the same water price
				// cut.
				fires.AddRange(_levelController.QueryInteractableObjectsByTag("spirit_flame"));
				foreach (var fire in fires)
				{
					fire.StatesApi.GetStateByName("water").Price.Resources += new ResourceList(0, 0, 0, -10);
				}
			}
			if(Profile.IsBonusActive(BonusTypes.CHEST_WORKTIME_DOWN))
			{
				foreach (var chest in _levelController.QueryInteractableObjectsByTag("chest"))
				{
					// Halved, so 10 becomes 5.
					chest.StatesApi.GetStateByName("open").WorkTime /= 2;
				}
			}
			if(Profile.IsBonusActive(BonusTypes.MAGIC_BRIDGE_PRICE_DOWN))
			{
				foreach (var bridge in _levelController.QueryInteractableObjectsByTag("bridge_magic"))
				{
					bridge.StatesApi.GetStateByName("build").Price.Resources += new ResourceList(0, 0, 0, -10);
				}
			}
			if(Profile.IsBonusActive(BonusTypes.WORKSHOP_SPEED_UP))
			{
				foreach (var workshop in _levelController.QueryInteractableObjectsByTag("workshop"))
				{
					workshop.StatesApi.GetStateByName("workshop").WorkTime *= 0.9f;
				}
			}
			if(Profile.IsBonusActive(BonusTypes.BAD_WEATHER_REDUCE))
			{
				// Uses the first CLevelConfig found in the scene and edits its weather cycles in
				// place.
				foreach (var weather in (UnityEngine.Object.FindObjectOfType<CLevelConfig>().WeatherCycles))
				{
					switch(weather.Type)
					{
						// Dust, snow and drought cycles each lose 5, so 20 becomes 15; other
						// weather types keep their length.
						case WeatherTypes.DUST:
							weather.WeatherCycleLength -= 5;
							break;
						case WeatherTypes.SNOW:
							weather.WeatherCycleLength -= 5;
							break;
						case WeatherTypes.DROUGHT:
							weather.WeatherCycleLength -= 5;
							break;
						default:
							break;
					}
				}
			}
		}
	}
}
