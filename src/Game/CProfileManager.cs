/*
 * Keeps player profiles and the settings shared between them on disk, and serves the loaded
 * profile's progress to the rest of the game through IPlayerProfile. Shared data lives in
 * "common.dat" and each profile in "<name>.dat" under GameController.Instance.AppDataPath, all
 * written and read with BinaryFormatter, and reads go through ProfileBinder. The constructor loads
 * the common data and reopens the last used profile. Every switch of the current profile goes
 * through the CurrentProfile setter, which first saves the outgoing profile, and every scene load
 * saves it again. Most progress accessors act on the ProfileData slot picked by the profile's
 * current difficulty, and they need a loaded profile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace game
{
    /// <summary>
    /// Data shared by every profile; ProfileNames is the registry that creating, loading, checking
    /// and deleting a profile consult before they touch any file.
    /// </summary>
    [System.Serializable]
    public class CommonGameData
    {
        /// <summary>
        /// Set in memory whenever a non-null profile becomes current, but written to disk only when
        /// SaveCommonData runs, as creating or deleting a profile does.
        /// </summary>
        public string LastUsedProfile;
        public List<string> ProfileNames = new List<string>();
        public bool IsFullScreen = true;
        public bool IsWindowModeAllowed = true;

    }

    public class CProfileManager : IPlayerProfile
    {
        /// <summary>
        /// Score thresholds for each bonus step: BonusesLevel indexes them, so nine entries allow
        /// levels 0 to 8 before all bonuses are earned.
        /// </summary>
        private readonly List<int> _ceBonusLevels = new List<int>() { 24000, 96000, 200000, 320000, 440000, 600000, 800000, 1000000, 1200000 };
        private readonly List<int> _seBonusLevels = new List<int>() { 20400, 81600, 170000, 272000, 374000, 510000, 680000, 850000, 1020000 };
        private PlayerProfileData _currentProfile;
        /// <summary>
        /// Re-evaluated on every read, so the thresholds follow the current mode rather than the
        /// mode at construction.
        /// </summary>
        public List<int> ScorePointsLevels => GameController.Instance.IsCollectorMode ? _ceBonusLevels : _seBonusLevels;

        /// <summary>
        /// Raised only when a different, non-null profile becomes current, never when the profile
        /// is cleared.
        /// </summary>
        public UnityEvent OnUserProfileChanged = new UnityEvent();
        public UnityEvent OnUserDifficultyChanged = new UnityEvent();

        public CommonGameData CommonGameData { get; private set; }

        private PlayerProfileData CurrentProfile
        {
            get => _currentProfile;
            // Saving first keeps the outgoing profile's progress on disk before the reference is
            // replaced, including when the replacement is null or the same object.
            set
            {
                if (_currentProfile != null)
                {
                    SaveCurrentProfile();
                }

                if (_currentProfile != value)
                {
                    _currentProfile = value;
                    if (_currentProfile != null)
                    {
                        // Recording the name here is what lets the constructor reopen this profile
                        // on the next start, once the common data is saved.
                        CommonGameData.LastUsedProfile = value.Name;
                        OnUserProfileChanged.Invoke();
                    }
                }
            }
        }

        public string CurrentProfileName => CurrentProfile?.Name ?? "";

        /// <summary>
        /// Current resolves to the ProfileData slot for the profile's current difficulty, so the
        /// value changes when the difficulty does.
        /// </summary>
        public int BonusLevel => CurrentProfile?.Current.BonusesLevel ?? 0;

        public int TotalScore => CurrentProfile?.Current.TotalScore ?? 0;

        public bool IsProfileLoaded => CurrentProfile != null;

        /// <summary>
        /// Counts levels recorded by SetCollectEquipmentLevel; it needs a loaded profile.
        /// </summary>
        public int GetEqupmentCount() => _currentProfile.Current.LevelForEquipment.Count;

        /// <summary>
        /// GameController.Instance must already exist, because loading reads AppDataPath from it;
        /// with no last used name, no profile is loaded.
        /// </summary>
        public CProfileManager()
        {
            // Saving on every scene load keeps the profile on disk without the game calling save
            // explicitly.
            SceneManager.sceneLoaded += OnSceneLoadedHandler;
            LoadCommonData();
            string lastUsedProfile = CommonGameData.LastUsedProfile;
            if (string.IsNullOrEmpty(lastUsedProfile))
            {
                return;
            }
            LoadProfile(lastUsedProfile);
        }


        /// <summary>
        /// FileMode.Create replaces the whole file each time, and exceptions are not caught here,
        /// so they reach the caller.
        /// </summary>
        public void SaveCommonData()
        {
            string savePath = Path.Combine(GameController.Instance.AppDataPath, "common.dat");
            BinaryFormatter bf = new BinaryFormatter();

            FileStream file = File.Open(savePath, FileMode.Create);
            bf.Serialize(file, CommonGameData);
            file.Close();
        }

        /// <summary>
        /// Returns false when no profile is loaded or when writing throws; the exception is logged,
        /// not rethrown.
        /// </summary>
        public bool SaveCurrentProfile()
        {
            if (CurrentProfile == null)
            {
                Debug.LogError("Trying to save current profile, but it is null.");
                return false;
            }

            try
            {
                // Profile files are named after the profile, so the name must be usable as a file
                // name.
                string fileName = CurrentProfile.Name + ".dat";
                string savePath = Path.Combine(GameController.Instance.AppDataPath, fileName);
                BinaryFormatter bf = new BinaryFormatter();

                FileStream file = File.Open(savePath, FileMode.Create);
                bf.Serialize(file, CurrentProfile);
                file.Close();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the profile file only to prove it deserializes, discarding the result, so the
        /// current profile and its events stay untouched.
        /// </summary>
        public bool CheckProfile(string profileName)
        {
            if (!CommonGameData.ProfileNames.Contains(profileName))
            {
                Debug.LogError($"Trying to check profile with a name '{profileName}', but name not found.");
                return false;
            }

            string fileName = profileName + ".dat";
            string savePath = Path.Combine(GameController.Instance.AppDataPath, fileName);

            if (!File.Exists(savePath))
            {
                Debug.LogError($"Trying to check profile with a name '{profileName}', but .dat file does not exists.");
                return false;
            }

            try
            {
                using FileStream file = File.Open(savePath, FileMode.Open);
                // The binder limits what the file may contain to profile types, and any other type
                // aborts the read into the catch below.
                BinaryFormatter bf = new BinaryFormatter { Binder = new ProfileBinder() };
                _ = (PlayerProfileData) bf.Deserialize(file);
            }
            catch (Exception e)
            {
                Debug.LogError($"Error occured: {e}, while trying to load profile with the name '{profileName}'.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// HASH_NOT_FOUND means the name is not registered; a missing file and an unreadable file
        /// both report FILE_NOT_FOUND.
        /// </summary>
        public READ_PROFILE_RESULT LoadProfile(string profileName)
        {
            if (!CommonGameData.ProfileNames.Contains(profileName))
            {
                Debug.LogError($"Trying to load profile with a name '{profileName}', but name not found.");
                return READ_PROFILE_RESULT.HASH_NOT_FOUND;
            }

            string fileName = profileName + ".dat";
            string savePath = Path.Combine(GameController.Instance.AppDataPath, fileName);

            if (!File.Exists(savePath))
            {
                Debug.LogError($"Trying to load profile with a name '{profileName}', but it does not exists.");
                return READ_PROFILE_RESULT.FILE_NOT_FOUND;
            }

            try
            {
                BinaryFormatter bf = new BinaryFormatter { Binder = new ProfileBinder() };
                using FileStream file = File.Open(savePath, FileMode.Open);
                // Assigning through the setter saves the previous profile, records this name as
                // last used and raises OnUserProfileChanged.
                CurrentProfile = (PlayerProfileData)bf.Deserialize(file);
                file.Close();
                file.Dispose();
            }
            catch (Exception e)
            {
                Debug.LogError($"Error occured: {e}, while trying to load profile with the name '{profileName}'.");
                return READ_PROFILE_RESULT.FILE_NOT_FOUND;
            }

            return READ_PROFILE_RESULT.READ_SUCCESS;
        }

        /// <summary>
        /// Unregisters the name even when its file is missing or cannot be deleted, then saves the
        /// common data.
        /// </summary>
        public void DeleteProfile(string profileName)
        {
            if (!CommonGameData.ProfileNames.Contains(profileName))
            {
                Debug.LogError($"Trying to remove profile with a name '{profileName}', but it does not exists.");
                return;
            }

            if (IsProfileLoaded && CurrentProfileName == profileName)
            {
                // Clearing the field directly, not through the setter, keeps the profile being
                // deleted from being saved back to disk and raises no event.
                _currentProfile = null;
            }

            string fileName = profileName + ".dat";
            string savePath = Path.Combine(GameController.Instance.AppDataPath, fileName);

            if (File.Exists(savePath))
            {
                try
                {
                    File.Delete(savePath);
                }
                catch (Exception e)
                {
                    Debug.LogError("Failed to delete damaged profile. error: " + e.Message);
                }
            }
            else
            {
                Debug.LogWarning($"Trying to delete profile with a name '{profileName}', but it does not exists.");
            }

            CommonGameData.ProfileNames.Remove(profileName);
            SaveCommonData();
        }

        /// <summary>
        /// Fails for a name that is already registered; otherwise the new profile becomes current
        /// and is saved before the name is registered.
        /// </summary>
        public bool CreateProfile(string profileName)
        {
            if (CommonGameData.ProfileNames.Contains(profileName))
            {
                Debug.LogError($"Trying to create profile with a name '{profileName}' already exists.");
                return false;
            }

            // The setter saves whichever profile was current before the new one replaces it.
            CurrentProfile = new PlayerProfileData()
            {
                Name = profileName,
            };

            if (!SaveCurrentProfile())
            {
                // A profile that could not be written is dropped, and its name is never added to
                // the registry.
                CurrentProfile = null;
                return false;
            }

            // The name is registered only after its file exists, so the registry does not point at
            // a file that was never written.
            CommonGameData.ProfileNames.Add(profileName);
            SaveCommonData();
            return true;
        }

        private static string RandomString(int length)
        {
            return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length)
              .Select(s => s[Random.Range(0, s.Length-1)]).ToArray());
        }

        private void OnSceneLoadedHandler(Scene scene, LoadSceneMode mode)
        {
            if (_currentProfile != null)
            {
                SaveCurrentProfile();
            }
        }

        /// <summary>
        /// A missing or unreadable common.dat yields fresh defaults, so CommonGameData is never
        /// null after construction.
        /// </summary>
        private void LoadCommonData()
        {
            string savePath = Path.Combine(GameController.Instance.AppDataPath, "common.dat");
            if (!File.Exists(savePath))
            {
                CommonGameData = new CommonGameData();
                return;
            }

            BinaryFormatter bf = new BinaryFormatter { Binder = new ProfileBinder() };

            try
            {
                using FileStream file = File.Open(savePath, FileMode.Open);
                CommonGameData = (CommonGameData)bf.Deserialize(file);
                file.Close();
            }
            catch (Exception e)
            {
                Debug.LogError($"Error occured: {e}, while trying to load common data.");
                CommonGameData = new CommonGameData();
            }
        }

        /// <summary>
        /// Changing difficulty changes which ProfileData slot every progress accessor reads and
        /// writes, since Current is indexed by it.
        /// </summary>
        public void SetDifficulty(DIFFICULTY_NAMES difficulty)
        {
            if (CurrentProfile.CurrentDifficulty == difficulty)
            {
                return;
            }
            CurrentProfile.CurrentDifficulty = difficulty;
            OnUserDifficultyChanged.Invoke();
        }

        /// <summary>
        /// Unlike CurrentProfileName, these dereference the profile directly and need one to be
        /// loaded.
        /// </summary>
        public string Name => _currentProfile.Name;

        public DIFFICULTY_NAMES Difficulty => _currentProfile.CurrentDifficulty;

        /// <summary>
        /// Value 1 marks a bonus on and 0 off; only a type seen for the first time raises
        /// BonusesLevel.
        /// </summary>
        public void ActivateBonus(BonusTypes type)
        {
            if (_currentProfile.Current.Bonuses.ContainsKey((int)type))
            {
                // A bonus switched off and on again was counted when it was first chosen.
                _currentProfile.Current.Bonuses[(int)type] = 1;
                return;
            }
            _currentProfile.Current.Bonuses[(int)type] = 1;
            _currentProfile.Current.BonusesLevel++;
            // When the level reaches the number of thresholds, nine, every bonus has been earned
            // and the award is granted.
            if (_currentProfile.Current.BonusesLevel == ScorePointsLevels.Count)
            {
                GameController.Instance.GetAwardsController().SetAwardCompleted(AwardType.ALL_BONUSES);
            }
        }

        /// <summary>
        /// The key is kept with value 0, so a later ActivateBonus finds it and does not raise
        /// BonusesLevel again.
        /// </summary>
        public void DisActiveBonus(BonusTypes type)
        {
            if (_currentProfile.Current.Bonuses.ContainsKey((int)type) && _currentProfile.Current.Bonuses[(int)type] == 1)
            {
                _currentProfile.Current.Bonuses[(int)type] = 0;
            }
        }

        public StringToStringDict GetColoringLevelsData()
        {
            return _currentProfile.Current.ColoringLevelsData;
        }

        /// <summary>
        /// True when the score strictly exceeds the next unclaimed threshold: in collector mode
        /// with BonusesLevel 0, a TotalScore of 25000 exceeds 24000 and returns true, while exactly
        /// 24000 does not. The count check stops indexing once all nine are claimed.
        /// </summary>
        public bool HasPendingBonus()
        {
            if ((ScorePointsLevels.Count > CurrentProfile.Current.BonusesLevel) && (CurrentProfile.Current.TotalScore > ScorePointsLevels[CurrentProfile.Current.BonusesLevel]))
            {
                return true;
            }
            return false;
        }

        public bool IsBonusActive(BonusTypes type)
        {
            return _currentProfile.Current.Bonuses.ContainsKey((int)type) && _currentProfile.Current.Bonuses[(int)type] == 1;
        }

        /// <summary>
        /// Replaces the stored statistics for the level and recomputes the total from scratch.
        /// </summary>
        public void SetLevelStats(int levelNumber, LevelStatistics stats)
        {
            _currentProfile.Current.LevelsStats[levelNumber] = stats;
            UpdateTotalScore();
        }

        /// <summary>
        /// The total is the sum of best scores over all stored levels: levels with best scores 1000
        /// and 2500 give 3500.
        /// </summary>
        private void UpdateTotalScore()
        {
            int score = 0;
            foreach (var key in _currentProfile.Current.LevelsStats.Keys)
            {
                score += _currentProfile.Current.LevelsStats[key].BestScore;
            }
            CurrentProfile.Current.TotalScore = score;


        }

        /// <summary>
        /// A level without stored stats gets a new object that is not added to the dictionary, so
        /// changes to it persist only if passed to SetLevelStats.
        /// </summary>
        public LevelStatistics GetLevelStats(int levelNumber)
        {
            if (_currentProfile.Current.LevelsStats.ContainsKey(levelNumber))
            {
                return _currentProfile.Current.LevelsStats[levelNumber];
            }
            return new LevelStatistics(levelNumber);
        }

        public List<LevelStatistics> GetAllLevelStats()
        {
            return _currentProfile.Current.LevelsStats.Values.ToList();
        }

        public bool IsHintsEnabled
        {
            get { return _currentProfile.IsShowHint; }
            set { _currentProfile.IsShowHint = value; }
        }

        /// <summary>
        /// These getters fall back to defaults with no profile loaded, but the setters need one.
        /// </summary>
        public bool IsSystemCursor
		{
            get { return _currentProfile?.IsSystemCursor ?? false; }
            set { _currentProfile.IsSystemCursor = value; }
        }

        public float SoundVolume
		{
            get { return _currentProfile?.SoundVolume ?? 1f; }
            set { _currentProfile.SoundVolume = value; }
        }

        public float MusicVolume
		{
            get { return _currentProfile?.MusicVolume ?? 1f; }
            set { _currentProfile.MusicVolume = value; }
        }

        /// <summary>
        /// Cartoons share the flag store, keyed by cartoon name.
        /// </summary>
        public bool IsCartoonShown(string cartoonName)
        {
            return HasFlag(cartoonName);
        }

        /// <summary>
        /// Only the presence of the key counts, so a parameter stored with value 0 through
        /// SetIntParam also reads as a set flag.
        /// </summary>
        public bool HasFlag(string flagName)
        {
            return _currentProfile.Current.Flags.ContainsKey(flagName);
        }

        public void SetFlag(string flagName)
        {
            _currentProfile.Current.Flags[flagName] = 1;
        }

        /// <summary>
        /// Integer parameters share the Flags dictionary with flags, so names must not collide.
        /// </summary>
        public void SetIntParam(string paramName, int val = 0)
        {
            _currentProfile.Current.Flags[paramName] = val;
        }

        public int GetIntParam(string paramName)
        {
            return _currentProfile.Current.Flags.ContainsKey(paramName) ? _currentProfile.Current.Flags[paramName] : 0;
        }

        public int GetCollectable(AwardCollectableType type)
        {
            return _currentProfile.Current.AwardsCollectableData.ContainsKey((int) type)
                ? _currentProfile.Current.AwardsCollectableData[(int) type]
                : 0;
        }

        /// <summary>
        /// Adds to an existing count, or starts the count at the given value.
        /// </summary>
        public void AddCollectable(AwardCollectableType type, int count)
        {
            if (!_currentProfile.Current.AwardsCollectableData.ContainsKey((int) type))
            {
                _currentProfile.Current.AwardsCollectableData[(int) type] = count;
            }
            else
            {
                _currentProfile.Current.AwardsCollectableData[(int) type] += count;
            }
        }

        public void SetCollectable(AwardCollectableType type, int count)
        {
            _currentProfile.Current.AwardsCollectableData[(int) type] = count;
        }

        public bool IsAwardCompleted(AwardType type)
        {
            return _currentProfile.Current.AwardsData.ContainsKey((int) type) && _currentProfile.Current.AwardsData[(int)type] == 1;
        }

        /// <summary>
        /// Writes only when the award is not already completed, logging the award's translation key
        /// from the awards config.
        /// </summary>
        public void SetAwardCompleted(AwardType type)
        {
            int key = (int) type;
            if (!_currentProfile.Current.AwardsData.ContainsKey(key) || _currentProfile.Current.AwardsData[key] != 1)
            {
                _currentProfile.Current.AwardsData[key] = 1;
                Debug.Log(GameController.Instance.AwardsConfig.Find(a => a.Name == type)?.TranslationKey);
            }
        }

        /// <summary>
        /// Implemented explicitly, so it is reachable only through an IPlayerProfile reference.
        /// </summary>
        void IPlayerProfile.SetEquipmentCollect(EquipmentBonuses type)
        {
            if (!_currentProfile.Current.Equipment.ContainsKey((int)type))
                _currentProfile.Current.Equipment.Add((int)type, 0);
            _currentProfile.Current.Equipment[(int)type] = 1;

            // Every stored key holds 1, so a count of 36 keys means that many equipment types have
            // been collected.
            if (_currentProfile.Current.Equipment.Count == 36)
            {
                GameController.Instance.GetAwardsController().SetAwardCompleted(AwardType.COLLECT_ALL_EQIPMENT);
            }
            
        }


        public bool IsHaveEquipment(EquipmentBonuses type)
        {
            return _currentProfile.Current.Equipment.ContainsKey((int)type) && _currentProfile.Current.Equipment[(int)type] == 1;
        }

        public void ActiveEquipmentBonus(EquipmentBonuses type)
        {
            if (_currentProfile.Current.ActiveEquipment.ContainsKey((int)type) && _currentProfile.Current.ActiveEquipment[(int)type] == 1)
            {
                return;
            }
            _currentProfile.Current.ActiveEquipment[(int)type] = 1;
        }

        public void DisActiveEquipmentBonus(EquipmentBonuses type)
        {
            if (_currentProfile.Current.ActiveEquipment.ContainsKey((int)type) && _currentProfile.Current.ActiveEquipment[(int)type] == 1)
            {
                _currentProfile.Current.ActiveEquipment[(int)type] = 0;
            }

        }

        public bool isEquipmentActive(EquipmentBonuses type)
        {
            return _currentProfile.Current.ActiveEquipment.ContainsKey((int)type) && _currentProfile.Current.ActiveEquipment[(int)type] == 1;

        }

        public bool isCollectEquipmentForLevel(int level)
        {
            return _currentProfile.Current.LevelForEquipment.ContainsKey(level) && _currentProfile.Current.LevelForEquipment[level] == 1;
        }

        /// <summary>
        /// Records the level once; the count of these levels is what GetEqupmentCount returns.
        /// </summary>
        public void SetCollectEquipmentLevel(int level)
        {
            if (!_currentProfile.Current.LevelForEquipment.ContainsKey(level))
            {
                _currentProfile.Current.LevelForEquipment.Add(level, 1);
            }
        }

        /// <summary>
        /// The first call for a level stores the equipment active at that moment and returns false.
        /// Later calls return true only when the active set differs from that stored snapshot,
        /// which is never updated afterwards.
        /// </summary>
        public bool CheckAchivmentDonRepeat(int currentLevel)
        {
            if (_currentProfile.Current.AchievementDotRepeat.ContainsKey(currentLevel))
            {
                if (!_currentProfile.Current.AchievementDotRepeat[currentLevel].Check(_currentProfile.Current.ActiveEquipment))
                {
                    return true;
                }

                return false;
            }
            else
            {
                _currentProfile.Current.AchievementDotRepeat.Add(currentLevel, new RepeatItemLevel());
                _currentProfile.Current.AchievementDotRepeat[currentLevel].AddDict(_currentProfile.Current.ActiveEquipment);
            }

            return false;
        }
    }

    [System.Serializable]
    public class LevelStatistics
    {
        /// <summary>
        /// The parameterless constructor leaves every field zero; the other sets only the level
        /// number.
        /// </summary>
        public LevelStatistics() { }
        public LevelStatistics(int levelNumber)
        {
            LevelNumber = levelNumber;
        }

        public int Medal;                           // текущая медаль
        public int CompleteCount;                   // кол-во полных прохождений

        public float LastCompleteTime;              // время последнего прохождения
        public float BestCompleteTime;              // лучшее время прохождения

        public int LastScore;                       // последний набранный результат (сбрасывается при проигрыше)
        public int BestScore;                       // лучший результат

        public int LevelNumber;

        public int Counter1;
    }

    [Serializable]
    public class RepeatItemLevel
    {
        /// <summary>
        /// Holds only the equipment keys that were active, each with value 1.
        /// </summary>
        public IntToIntDict Equipment = new IntToIntDict();

        public void AddDict(IntToIntDict dict)
        {
            foreach (var item in dict)
            {
                if (item.Value == 1)
                {
                    Equipment.Add(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// Compares the active entries of the given dictionary with the stored set: stored {3, 7}
        /// against {3:1, 7:1, 9:0} filters to {3, 7} and matches, while {3:1} alone fails the count
        /// check.
        /// </summary>
        public bool Check(IntToIntDict dict)
        {
            var newdic = dict.Where(item => item.Value == 1);

            if (newdic.Count() != Equipment.Count)
                return false;

            foreach (var item in newdic)
            {
                if (!Equipment.ContainsKey(item.Key))
                    return false;

                if (Equipment[item.Key] != item.Value)
                    return false;

            }

            return true;
        }
    }

    /// <summary>
    /// Volume, cursor and hint settings apply across difficulties, while progress is kept
    /// separately per difficulty.
    /// </summary>
    [System.Serializable]
    public class PlayerProfileData
    {
        public string Name;                                         // имя профиля игрока
        public DIFFICULTY_NAMES CurrentDifficulty;                  // текущий режим
        public bool IsSystemCursor;                                 // курсор - системный или нет
        /// <summary>
        /// Indexes the three-slot array by the difficulty's numeric value, so that value must be 0,
        /// 1 or 2.
        /// </summary>
        public ProfileData Current => ProfileData[(int) CurrentDifficulty];
        public float SoundVolume = 1f;                              // громкость звуков
        public float MusicVolume = 1f;                              // громкость музыки
        public bool IsShowHint = true;                             // показ подсказок
        public ProfileData[] ProfileData = {new ProfileData(), new ProfileData(), new ProfileData()};
    }

    [System.Serializable]
    public class ProfileData
    {
        public int TotalScore;                                      // суммарно набранный результат
        /// <summary>
        /// Number of bonuses claimed, used as the index into the score thresholds.
        /// </summary>
        public int BonusesLevel;
        public StringToIntDict Flags = new StringToIntDict();       // флаги
        public IntToIntDict AwardsData = new IntToIntDict();        // награды игрока
        public IntToIntDict AwardsCollectableData = new IntToIntDict();        // награды игрока
        public IntToLevelStatisticsDict LevelsStats = new IntToLevelStatisticsDict();
        public IntToIntDict Bonuses = new IntToIntDict();           // Бонусы
        public IntToIntDict Equipment = new IntToIntDict();           // Equipment
        public IntToIntDict ActiveEquipment = new IntToIntDict();           // Equipment
        public IntToRepeatItemLevel AchievementDotRepeat = new IntToRepeatItemLevel();  // Equipment AchievementDotRepeat
        public IntToIntDict LevelForEquipment = new IntToIntDict();
        public StringToStringDict ColoringLevelsData = new StringToStringDict();
       
    }

    /// <summary>
    /// Values returned by LoadProfile to report how a read ended.
    /// </summary>
    public enum READ_PROFILE_RESULT
    {
        FILE_NOT_FOUND,
        HASH_NOT_FOUND,
        READ_SUCCESS
    }

    // for dictionary serializing
    [System.Serializable]
    class IntEqualityComparer : IEqualityComparer<int>
    {
        public bool Equals(int i1, int i2)
        {
            return i1 == i2;
        }

        /// <summary>
        /// The hash is the integer itself, which is consistent with plain equality.
        /// </summary>
        public int GetHashCode(int i)
        {
            return i;
        }
    }

    // Reads back only the types that the profile files hold, so a file can't make the formatter create any other.
    class ProfileBinder : SerializationBinder
    {
        /// <summary>
        /// Type.GetType yields null for a type it cannot find, and null is not in this list, so
        /// unknown names are rejected too.
        /// </summary>
        private static readonly Type[] ProfileTypes =
        {
            typeof(CommonGameData), typeof(List<string>), typeof(PlayerProfileData), typeof(ProfileData), typeof(DIFFICULTY_NAMES),
            typeof(LevelStatistics), typeof(RepeatItemLevel), typeof(IntEqualityComparer),
            // The comparer that a dictionary with string keys is saved with.
            EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition().MakeGenericType(typeof(string)),
            typeof(IntToIntDict), typeof(StringToIntDict), typeof(StringToStringDict), typeof(IntToLevelStatisticsDict), typeof(IntToRepeatItemLevel),
            typeof(KeyValuePair<int, int>), typeof(KeyValuePair<string, int>), typeof(KeyValuePair<string, string>),
            typeof(KeyValuePair<int, LevelStatistics>), typeof(KeyValuePair<int, RepeatItemLevel>)
        };

        /// <summary>
        /// Any type outside the list throws, which ends the surrounding read in its caller's catch.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            var type = Type.GetType($"{typeName}, {assemblyName}");
            if (!ProfileTypes.Contains(type))
            {
                throw new SerializationException($"'{typeName}' is not a part of a profile.");
            }
            return type;
        }
    }
}
