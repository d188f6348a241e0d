using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

namespace game
{
    // What the level designer sets for one level: music, cutscene, dialogs, starting resources, the start and
    // end events, the weather cycles and the upgrade limits.
    public class CLevelConfig : MonoBehaviour
    {
        public static CLevelConfig Instance { get; private set; }

        public string MusicClipName;
        public float LevelStartAnimationTimeout;
        public float LevelEndAnimationTimeout;
        public PlayableDirector CutsceneDirector;
        public Dialog StartDialog;
        public Dialog EndDialog;
        public ResourceList StartResources = new ResourceList();
        public UnityEvent StartLevelEvent = new UnityEvent();
        public UnityEvent EndLevelEvent = new UnityEvent();
        public List<WeatherCycle> WeatherCycles = new List<WeatherCycle>();
        public List<EquipmentBonus> EquipmentBonuses = new List<EquipmentBonus>();

        // The highest upgrade level of each E_UPGRADE_TYPE, by its value.
        public int[] MaxUpgradeLevels = new int[0];

        private void Awake()
        {
            Instance = this;
        }

        public int GetMaxUpgradeLevel(E_UPGRADE_TYPE type)
        {
            return MaxUpgradeLevels[(int)type];
        }
    }

    [Serializable]
    public class WeatherCycle
    {
        public WeatherTypes Type;
        public float WeatherCycleLength;
    }

    // The phrases of a dialog, as keys of the text table.
    [Serializable]
    public class Dialog
    {
        public List<string> Phrases = new List<string>();
    }

    // A hero's equipment bonus: it changes the level when the level starts, while the equipment is active.
    public abstract class EquipmentBonus : ScriptableObject
    {
        public abstract void ApplyBonuses(IPlayerProfile Profile);
    }

    // Brings its enemy into the level once the level has started.
    public class EnemySpawnPoint : MonoBehaviour
    {
        public GameObject EnemyPrefab;

        private void Start()
        {
            CLevelController.Instance.OnLevelStarted.AddListener(() => Instantiate(EnemyPrefab).transform.position = transform.position);
        }
    }
}
