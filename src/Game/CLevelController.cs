/*
 * Runs one level's session: it holds the player's resources, the level's timeline and the scoring
 * at the end. Awake gathers scene services and every InteractableObject in the active scene. Start
 * applies bonuses and runs LevelStartCoroutine, which handles intro animation, cutscene, start
 * dialog, initial workers and start resources, then waits for a click before raising
 * OnLevelStarted. Other code spends and earns resources through AddResources and PayPrice, which
 * raise OnResourceCountChange. SetLevelComplete runs once, grants awards and, after a delay, fills
 * a LevelData whose Score is shown on the result panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Interactable;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Scene singleton exposed through Instance, which Awake sets, so callers must not use it
    /// before this component has awoken.
    /// </summary>
    public class CLevelController : MonoBehaviour,ISerializationCallbackReceiver, IPlayerResourcesInterface, CardGame.ICheat
    {
        /// <summary>
        /// Indexed by position in ApplyAwards: index 0 is checked for the food awards, 1 for wood,
        /// 2 for gold and 3 for mana, so the inspector order must match.
        /// </summary>
        public Sprite[] BaseResources;

        public AudioClip EndLevelClip;
        public CIncomeText IncomeTextPrefab;
        public Transform IncomeParent;
        public GameObject DefaultCheckMark;

        public InteractableObject StunInteractablePrefab;
        public InteractableObject StonedInteractablePrefab;
        public InteractableObject FrozenInteractablePrefab;
        public InteractableObject SandInteractablePrefab;
        public InteractableObject WerewolfCursePrefab;
        public InteractableObject VampireInfectionPrefab;
        public GameObject WorkerTeleportPrefab;
        public GameObject SkipCutsceneButton;

        [HideInInspector]
        public UnityEvent OnResourceCountChange;
        [HideInInspector]
        public UnityEvent OnRoadDangerChange;
        [HideInInspector]
        public UnityEvent OnLevelFinished;
        [HideInInspector]
        public UnityEvent OnLevelStarted;
        [HideInInspector]
        public EnemyEvent OnEnemyDefeated = new EnemyEvent();
        /// <summary>
        /// Filled only by StoreAllInteractableObjectsOnScene in Awake, so objects created later are
        /// not seen by the queries, the tree award or the building count.
        /// </summary>
        private readonly List<InteractableObject> _levelObjects = new List<InteractableObject>();

        [HideInInspector]
        public UnityEvent OnSandwatchUse = new UnityEvent();

        [HideInInspector] public CBubble Bubble;
        /// <summary>
        /// Accumulates ResourcesCollected while the level runs and gets its remaining fields just
        /// before the result panel shows.
        /// </summary>
        private readonly LevelData _levelData = new LevelData();

        /// <summary>
        /// Flat amounts added per resource by ApplyAllResourceBonuses, after the percentage bonus.
        /// </summary>
        private ResourceList _bonusIncomeResource;
        /// <summary>
        /// Percentage bonus per resource, where a value of 50 means +50%.
        /// </summary>
        private ResourceList _bonusIncomeResourcePercent;

        private AudioSource _audioSource;
        private CLevelResult _levelResultPanel;

        /// <summary>
        /// Guards SetLevelComplete so its awards, sound and result panel happen only once.
        /// </summary>
        private bool _isLevelComplete;
        /// <summary>
        /// Set by SkipCutscene and read each frame by the cutscene loop in LevelStartCoroutine.
        /// </summary>
        private bool _isCutsceneSkipped;
        /// <summary>
        /// Seconds between the end-of-level dialog and the result panel.
        /// </summary>
        private const float LevelResultWaitTime = 3;

        private GameObject _dangerousObjectArrow; //стрелочка указывающая на горящее в данный момент здание
        private Coroutine _dangerArrowCoroutine; //сопрограмма, запущенная для этого объекта

        private CSceneManager _sceneManager;
        private CSoundManager _soundManager;
        private CDialog _dialogPanel;
        private CLevelConfig _levelConfig;
        private CObjectivesController _objectivesController;
        private CUnitController _unitController;

        private GameController _gameController;

        public static CLevelController Instance { get; private set; }

        public WeatherController WeatherController { get; private set; }
        public BonusesController BonusesController { get; private set; }

        public ResourceList Resources { get; private set; }

        /// <summary>
        /// Costs one unit of the given resource; if the player can't pay, nothing else happens. The
        /// freeze lasts 20 seconds plus the bonus, so a bonus of 5 gives 25 seconds.
        /// </summary>
        public void ApplyTimeFreeze(Sprite res)
        {
            var duration = 20f + this.BonusesController.GetTimeFreezeBonus();
            var levelTimer = LevelTimer.Instance;
            
            var price = new ResourceList();
            price.AddResource(res, 1);
            if (PayPrice(price))
            {
                _gameController.GetAwardsController().AddAwardCollectableProgress(AwardCollectableType.CLOCK_X_USAGES, 1);
                levelTimer.FreezeTimer(duration);
                OnSandwatchUse.Invoke();
            }
        }
        
        /// <summary>
        /// The sprite argument is not used; the method only swaps which of two child images under
        /// the wife's "image" object is active.
        /// </summary>
        public void OnIceSphereReceived(Sprite sprite)
        {
            IWorker wife = _unitController.GetWorkerByType(E_PEOPLE_TYPE.E_WIFE);
            wife.transform.Find("image/palka_02").gameObject.SetActive(false);
            wife.transform.Find("image/palka_01").gameObject.SetActive(true);
        }
        
        /// <summary>
        /// With exactMatch false a substring test is used, so "tree" also matches a tag such as
        /// "tree_big".
        /// </summary>
        public List<InteractableObject> QueryInteractableObjectsByTag(string tagName, bool exactMatch = true)
        {  
            return _levelObjects.FindAll((o) => exactMatch ? o.Tag == tagName : o.Tag.Contains(tagName));
        }
        
        public List<InteractableObject> QueryInteractableObjectsByName(string Name, bool exactMatch = true)
        {
            return _levelObjects.FindAll((o) => exactMatch ? o.NameTitle == Name : o.NameTitle.Contains(Name));
        }

        /// <summary>
        /// Zero amounts show no text. The text is parented to IncomeParent with its world position
        /// kept, and the Show coroutine runs on this component.
        /// </summary>
        public void ShowIncomeText(Sprite resSprite, int count, Vector3 pos)
        {
            if (count == 0)
            {
                return;
            }
            
            var incomeText = Instantiate(IncomeTextPrefab, IncomeParent, true);
            StartCoroutine(incomeText.Show(count, resSprite, pos, true));
        }

        //**************** PlayerResourcesInterface ****************

        public CLevelConfig GetLevelConfig()
        {
            return _levelConfig;
        }

        public CObjectivesController GetObjectivesController()
        {
            return _objectivesController;
        }

        public CUnitController GetUnitController()
        {
            return _unitController;
        }

        /// <summary>
        /// Adds each entry to Resources and to the running ResourcesCollected, invokes
        /// OnResourceCountChange once for the whole list, then shows floating text only for the
        /// resources ResourceList.IsNeedShow accepts.
        /// </summary>
        public void AddResources(ResourceList res, Vector3 incomeTextPos)
        {
            foreach (var r in res)
            {
                _levelData.ResourcesCollected += r.Value;
                Resources.AddResource(r.Key, r.Value);
            }

            OnResourceCountChange.Invoke();
            var showingRes = res.Where((r)=> ResourceList.IsNeedShow(r.Key));
            foreach (var r in showingRes)
            {
                ShowIncomeText(r.Key, r.Value, incomeTextPos);
            }
        }

        /// <summary>
        /// Uses the unit controller's door position as the place where the income text appears.
        /// </summary>
        public void AddResources(ResourceList res)
        {
            AddResources(res, _unitController.DoorPosition);
        }

        /// <summary>
        /// Recomputes which waypoints are reachable from the door point before notifying listeners,
        /// so handlers of OnRoadDangerChange see the updated reachability.
        /// </summary>
        public void ChangeDanger()
        {
            CWaypoints.Instance.MarkAllReachablePointFrom(_unitController.DoorPoint);
            OnRoadDangerChange.Invoke();
        }

        /// <summary>
        /// A repeated call returns at once. The timer stops before awards are checked, and the
        /// result panel appears later through ShowLevelResultPanel.
        /// </summary>
        public void SetLevelComplete()
        {
            if (_isLevelComplete)
                return;

            _isLevelComplete = true;
            LevelTimer.Instance.StopTimer();

            var tutorial = FindObjectOfType<CTutorialControl>();
            if (tutorial)
            {
                tutorial.gameObject.SetActive(false);
            }
            _soundManager.StartSound(this, _audioSource, EndLevelClip, 0f);
            _levelConfig.EndLevelEvent.Invoke();
            Bubble.HideBubble();
            ApplyAwards();
            StartCoroutine(ShowLevelResultPanel(LevelResultWaitTime));
        }

        /// <summary>
        /// Checks each award type the awards controller returns against the resource totals held
        /// now, at level end. The "_ON_LEVEL_Y" variants also require the current level number to
        /// equal the award's IntParam.
        /// </summary>
        private void ApplyAwards()
        {
            CAwardsController awardController = _gameController.GetAwardsController();
            AwardInfo awardNoRepeat = awardController.GetAwardInfo(AwardType.NO_REPEAT_EQUIPMENT);
            if (awardNoRepeat != null && GameController.Instance.Profile.CheckAchivmentDonRepeat(_gameController.CurrentLevelNumber))
            {
                awardController.SetAwardCompleted(AwardType.NO_REPEAT_EQUIPMENT);
            }
            var foodInfo = awardController.GetAwardInfo(AwardType.FOOD_X);
            var foodOnLevel = awardController.GetAwardInfo(AwardType.FOOD_X_ON_LEVEL_Y);
            if (foodInfo != null && Resources[BaseResources[0]] >= foodInfo.CollectableAmount)
            {
                awardController.SetAwardCompleted(AwardType.FOOD_X);
            }
            if (foodOnLevel != null && Resources[BaseResources[0]] >= foodOnLevel.CollectableAmount && _gameController.CurrentLevelNumber == foodOnLevel.IntParam)
            {
                awardController.SetAwardCompleted(AwardType.FOOD_X_ON_LEVEL_Y);
            }
            var goldInfo = awardController.GetAwardInfo(AwardType.GOLD_X);
            var goldOnLevel = awardController.GetAwardInfo(AwardType.GOLD_X_ON_LEVEL_Y);
            if (goldInfo != null && Resources[BaseResources[2]] >= goldInfo.CollectableAmount)
            {
                awardController.SetAwardCompleted(AwardType.GOLD_X);
            }
            if (goldOnLevel != null && Resources[BaseResources[2]] >= goldOnLevel.CollectableAmount && _gameController.CurrentLevelNumber == goldOnLevel.IntParam)
            {
                awardController.SetAwardCompleted(AwardType.GOLD_X_ON_LEVEL_Y);
            }
            var manaInfo = awardController.GetAwardInfo(AwardType.MANA_X);
            var manaOnLevel = awardController.GetAwardInfo(AwardType.MANA_X_ON_LEVEL_Y);
            if (manaInfo != null && Resources[BaseResources[3]] >= manaInfo.CollectableAmount)
            {
                awardController.SetAwardCompleted(AwardType.MANA_X);
            }
            if (manaOnLevel != null && Resources[BaseResources[3]] >= manaOnLevel.CollectableAmount && _gameController.CurrentLevelNumber == manaOnLevel.IntParam)
            {
                awardController.SetAwardCompleted(AwardType.MANA_X_ON_LEVEL_Y);
            }
            var woodInfo = awardController.GetAwardInfo(AwardType.WOOD_X);
            if (woodInfo != null && Resources[BaseResources[1]] >= woodInfo.CollectableAmount)
            {
                awardController.SetAwardCompleted(AwardType.WOOD_X);
            }
            var cutXwoodOnLevel = awardController.GetAwardInfo(AwardType.CUT_X_WOOD_LEVEL_Y);
            if (cutXwoodOnLevel != null && _gameController.CurrentLevelNumber == cutXwoodOnLevel.IntParam)
            {
                // Counts trees whose current state is named "grow" and compares that with the
                // award amount.
                if(QueryInteractableObjectsByTag("tree").Count(t => t.StatesApi.CurrentStateData.StateName == "grow") >= cutXwoodOnLevel.CollectableAmount)
                {
                    awardController.SetAwardCompleted(AwardType.CUT_X_WOOD_LEVEL_Y);
                }
            }
            var workerInfo = awardController.GetAwardInfo(AwardType.WORKERS_X);
            var workers = _unitController.GetWorkers();
            // WORKERS_X counts only ordinary workers and mercenaries, while WORKERS_X_LEVEL_Y
            // below counts every worker type.
            var dudesCount = workers.Count(w => w.WorkerType == E_PEOPLE_TYPE.E_WORKER);
            var mercCount = workers.Count(w => w.WorkerType == E_PEOPLE_TYPE.E_MERCENARY);
            if ( workerInfo != null && dudesCount + mercCount >= workerInfo.CollectableAmount)
            {
                awardController.SetAwardCompleted(AwardType.WORKERS_X);
            }
            var workersOnLevel =  awardController.GetAwardInfo(AwardType.WORKERS_X_LEVEL_Y);
            if (workersOnLevel != null && _gameController.CurrentLevelNumber == workersOnLevel.IntParam)
            {
                if (_unitController.GetWorkers().Count >= workersOnLevel.CollectableAmount)
                {
                    awardController.SetAwardCompleted(AwardType.WORKERS_X_LEVEL_Y);

                }
            }
        }

        /// <summary>
        ///     Check if player has enough resources
        /// </summary>
        public bool EnoughResources(ResourceList price)
        {
            // An empty price is always affordable.
            if (price.IsEmpty())
                return true;
            
            foreach (var key in price.Keys)
            {
                // A resource the player has never received counts as 0, so a price of 5 wood with
                // no wood entry fails.
                var playerCount = Resources.ContainsKey(key) ? Resources[key] : 0;
                if (playerCount < price[key])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike EnoughResources, a missing entry returns false even when count is 0 or less.
        /// </summary>
        public bool EnoughResource(Sprite sprite, int count)
        {
            if (!Resources.ContainsKey(sprite))
                return false;

            return Resources[sprite] >= count;
        }
        
        public GameObject GetResourceCell(Sprite res)
        {
            // Searches the child hierarchy for a ResourcesPanel on each call.
            return GetComponentInChildren<ResourcesPanel>().GetResourceCell(res);
        }

        /// <summary>
        /// Returns only the shortfall per resource: a price of 5 wood with 3 held yields 2 wood,
        /// and resources fully covered are left out.
        /// </summary>
        public ResourceList LackingResources(ResourceList price)
        {
            var lacking = new ResourceList();
            foreach (var key in price.Keys)
            {
                var playerCount = Resources.ContainsKey(key) ? Resources[key] : 0;
                if (playerCount < price[key])
                {
                    lacking.Add(key, price[key] - playerCount);
                }
            }
            return lacking;
        }

        public int GetResourceCount(Sprite sprite)
        {
            if (!Resources.ContainsKey(sprite))
                return 0;
            return Resources[sprite];
        }

        /// <summary>
        ///     Spend player resources
        /// </summary>
        public bool PayPrice(ResourceList price)
        {
            if (!EnoughResources(price))
            {
                return false;
            }

            Resources.RemResourceList(price);
            OnResourceCountChange.Invoke();
            return true;
        }
        
        /// <summary>
        /// Returns a modified copy and leaves the caller's list unchanged; a null income gives an
        /// empty list.
        /// </summary>
        public ResourceList ApplyAllResourceBonuses(ResourceList income)
        {
            if (income == null)
                return new ResourceList();
            var outRes = income.Copy();
            
            foreach (var key in _bonusIncomeResourcePercent.Keys.Where((key) => outRes.ContainsKey(key) ))
            {
                // Integer arithmetic truncates: 7 income with a 50% bonus is 7 * 150 / 100 = 10.
                outRes[key] = outRes[key] * (_bonusIncomeResourcePercent[key] + 100) / 100;
            }
            
            // Flat bonuses apply only to resources still positive after the percentage step, so 10
            // plus a flat 2 gives 12, while a zero amount stays 0.
            foreach (var key in _bonusIncomeResource.Keys.Where((key) => outRes.ContainsKey(key) && outRes[key] > 0))
            {
                outRes[key] = outRes[key] + _bonusIncomeResource[key];
            }
            
            return outRes;
        }

        /// <summary>
        /// Cheat hook that finishes the level at once through the same path as normal completion.
        /// </summary>
        public void NumPadEnterCheat()
        {
            SetLevelComplete();
        }

        public void ShowDanger(Point dangerPoint)
        {
            // Only the first object at the point with a positive DangerWeight gets an alarm.
            var obj = dangerPoint.Objects.ToList().Find(o => o.DangerWeight > 0);
            if (obj != null)
            {
                obj.StartAlarm();
            }
        }

        public void SkipCutscene()
        {
            _isCutsceneSkipped = true;
        }

        /// <summary>
        /// Other scene singletons such as CLevelConfig and CUnitController are read here, so they
        /// must already be set when this Awake runs.
        /// </summary>
        private void Awake()
        {
            Instance = this;

            _gameController = GameController.Instance;
            _sceneManager = _gameController.GetSceneManager();
            _soundManager = _gameController.GetSoundManager();

            _dialogPanel = GetComponentInChildren<CDialog>(true);
            // Requires at least one CLevelResult among the children, inactive ones included, or
            // indexing throws.
            _levelResultPanel = GetComponentsInChildren<CLevelResult>(true)[0];

            _levelConfig = CLevelConfig.Instance;
            _unitController = CUnitController.Instance;
            _objectivesController = GetComponentInChildren<CObjectivesController>();

            BonusesController = GetComponent<BonusesController>();
            WeatherController = GetComponent<WeatherController>();

            GetComponent<Canvas>().worldCamera = Camera.main;
            StoreAllInteractableObjectsOnScene();

            // Starts empty; start resources arrive later in LevelStartCoroutine through
            // AddResources.
            Resources = new ResourceList(new int[0]);
            _bonusIncomeResource = new ResourceList();
            _bonusIncomeResourcePercent = new ResourceList();

            _audioSource = _soundManager.AttachSfxAudioSource(gameObject);

            Bubble = GetComponentInChildren<CBubble>();
        }
        
        private void LockInterface(bool isLocked)
        {
            // Does nothing if there is no "ui_lock" child.
            transform.Find("ui_lock")?.gameObject.SetActive(isLocked);
        }

        private void Start()
        {
            // Bonuses are applied before the start coroutine, so they are in place before start
            // resources are added.
            BonusesController.ApplyBonuses();
            _levelConfig.EquipmentBonuses.ForEach(bonus => bonus.ApplyBonuses(_gameController.Profile));
            StartCoroutine(LevelStartCoroutine());
        }

        /// <summary>
        /// Sequence order matters: danger is computed first, the interface stays locked through the
        /// intro animation and cutscene, and workers and start resources come only after the start
        /// dialog begins.
        /// </summary>
        private IEnumerator LevelStartCoroutine()
        {            
            _soundManager.StartMusicClip(_levelConfig.MusicClipName);
            ChangeDanger();

            if (_levelConfig.LevelStartAnimationTimeout > 0)
            {
                LockInterface(true);
                yield return new WaitForSeconds(_levelConfig.LevelStartAnimationTimeout);
                LockInterface(false);
            }
            
            // Cutscene
            if (_levelConfig.CutsceneDirector != null)
            {
                LockInterface(true);
                SkipCutsceneButton.SetActive(true);
                _levelConfig.CutsceneDirector.Play();
                var cutsceneDuration = _levelConfig.CutsceneDirector.duration;
                var timePassed = 0f;
                // Time counts up each frame until the director's duration passes or SkipCutscene
                // is called.
                while ((timePassed < cutsceneDuration) && !_isCutsceneSkipped)
                {
                    timePassed += Time.deltaTime;
                    yield return null;
                }
                // Jumping to the end and evaluating applies the cutscene's final state even when
                // it was skipped partway.
                _levelConfig.CutsceneDirector.time = cutsceneDuration;
                _levelConfig.CutsceneDirector.Evaluate();
                _levelConfig.CutsceneDirector.Stop();
                SkipCutsceneButton.SetActive(false);
                LockInterface(false);
            }

            _dialogPanel?.PlayDialog(_levelConfig.StartDialog);
            // A short pause after the start dialog begins before workers are created and start
            // resources added.
            yield return new WaitForSeconds(0.1f);
            _unitController.CreateInitialWorkers();
            AddResources(_levelConfig.StartResources);
            _levelConfig.StartLevelEvent.Invoke();
            // OnLevelStarted fires only after a left mouse click following the start setup.
            while (!Input.GetMouseButtonDown(0))
            {
                yield return null;
            }
            OnLevelStarted.Invoke();
        }

        /// <summary>
        /// OnLevelFinished fires before any waiting. The stats are read only after both the end
        /// animation and the given delay.
        /// </summary>
        private IEnumerator ShowLevelResultPanel(float time)
        {
            OnLevelFinished.Invoke();
            if (_levelConfig.LevelEndAnimationTimeout > 0)
            {
                LockInterface(true);
                yield return new WaitForSeconds(_levelConfig.LevelEndAnimationTimeout);
                LockInterface(false);
            }
            _dialogPanel?.PlayDialog(_levelConfig.EndDialog);
            transform.Find("fireworks")?.gameObject.SetActive(true);
            if (time > 0)
                yield return new WaitForSeconds(time);

            _levelData.LevelTime = Mathf.RoundToInt(LevelTimer.Instance.GameMainTimer);
            _levelData.Medal = LevelTimer.Instance.CurrentMedal;
            _levelData.BuildingsBuild = CalcBuiltBuildings();
            _levelData.UpgradesCount = CalcUpgradesCount();
            // Replaces the running total from AddResources with the sum of resources held at this
            // moment.
            _levelData.ResourcesCollected = Resources.Sum(r => r.Value);
            _levelResultPanel.Show(_levelData);
        }

        /// <summary>
        /// Counts objects with one of the listed building tags whose state is not "build"; an
        /// object with no current state data is counted too.
        /// </summary>
        private int CalcBuiltBuildings()
        {
            var targetsObjectsTags = new List<string>()
                {"mill", "house", "tower", "dog_house", "barrack", "factory", "druid_temple", "lumbercamp", "raven_nest", "carpet_base"};
            return _levelObjects.Count(o => targetsObjectsTags.Contains(o.Tag) && o.StatesApi.CurrentStateData?.StateName != "build");
        }

        //********************** Freeze corrutine could be interrupted 
        //by scene reloading or level exiting, so use this members to
        //start all freeze corrutines from this class
        public void StartFreezeCorritine(IEnumerator enumerator)
        {
            StartCoroutine(enumerator);
        }

        private int CalcUpgradesCount()
        {
            // Negative upgrade levels count as zero; only active UpgradeCounter objects are found.
            return FindObjectsOfType<UpgradeCounter>().Select(b => Mathf.Max(0, b.UpgradeLevel)).Sum();
        }

        //**************** ISerializationCallbackReceiver ****************

        public void OnAfterDeserialize()
        {
            // Copies the inspector array into the static ResourceList.BaseResources each time this
            // object is deserialized.
            ResourceList.BaseResources = BaseResources;
        }

        public void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// Takes InteractableObjects from every root object of the active scene, inactive ones
        /// included.
        /// </summary>
        private void StoreAllInteractableObjectsOnScene()
        {
            var activeScene = _sceneManager.ActiveScene;
            foreach (var o in activeScene.GetRootGameObjects())
            {
                _levelObjects.AddRange(o.GetComponentsInChildren<InteractableObject>(true));
            }
        }
    }

    /// <summary>
    /// Result figures for one finished level; Score is computed from them on each read.
    /// </summary>
    public class LevelData
    {
        private const int PointsPerResource = 5;
        private const int PointsPerBuilding = 1000;
        private const int PointsPerUpgrade = 500;

        /// <summary>
        /// Medal 2 adds 3000, medal 3 adds 10000 and any other value adds nothing. For 200
        /// resources, 4 buildings, 3 upgrades and medal 3: 200*5 + 4*1000 + 3*500 + 10000 = 16500.
        /// LevelTime is not part of the score.
        /// </summary>
        public int Score
        {
            get
            {
                var medalBonus = 0;
                switch (Medal)
                {
                    case 2:
                        medalBonus = 3000;
                        break;
                    case 3:
                        medalBonus = 10000;
                        break;
                }

                var buildingBonus = BuildingsBuild * PointsPerBuilding;
                var upgradeBonus = UpgradesCount * PointsPerUpgrade;
                return ResourcesCollected * PointsPerResource + medalBonus + buildingBonus + upgradeBonus;
            }
        }
        
        public int ResourcesCollected;
        public int BuildingsBuild;
        public int UpgradesCount;
        public float LevelTime;
        public int Medal;
    }
}
