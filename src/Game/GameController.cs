using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    /// <summary>
    /// The game-wide services, on the "GameController" prefab that Main.LoadMain instantiates and keeps
    /// across scene loads. The CSceneManager and the CScreenResolutionController sit on the same prefab.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        public static GameController Instance { get; private set; }

        public List<AwardInfo> AwardsConfig = new List<AwardInfo>();
        public Texture2D CursorTexture;

        private CProfileManager _profileManager;
        private CSceneManager _sceneManager;
        private TextReplaceController _textReplaceController;
        private CAwardsController _awardsController;
        private CSoundManager _soundManager;

        /// <summary>
        /// The collector's edition is a purchase: nothing in the game makes one.
        /// </summary>
        public bool IsCollectorMode { get; internal set; }

        public string AppDataPath => Application.persistentDataPath;

        public IPlayerProfile Profile => _profileManager;

        public int CurrentLevelNumber => _sceneManager.GetActiveLevelNumber();

        private void Awake()
        {
            Instance = this;
            _sceneManager = GetComponent<CSceneManager>();
            _textReplaceController = new TextReplaceController();
            _awardsController = new CAwardsController();
            _profileManager = new CProfileManager();
            _soundManager = new CSoundManager(gameObject);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                foreach (var cheat in FindObjectsOfType<MonoBehaviour>().OfType<CardGame.ICheat>())
                {
                    cheat.NumPadEnterCheat();
                }
            }
        }

        public CProfileManager GetProfileManager() => _profileManager;

        public CSceneManager GetSceneManager() => _sceneManager;

        public TextReplaceController GetTextReplaceController() => _textReplaceController;

        public CAwardsController GetAwardsController() => _awardsController;

        public CSoundManager GetSoundManager() => _soundManager;

        public void SetSystemCursor(bool isSystem)
        {
            Cursor.SetCursor(isSystem ? null : CursorTexture, Vector2.zero, CursorMode.Auto);
        }

        /// <summary>
        /// The common data (the last used profile, the screen mode) and the profile are saved at exit.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (_profileManager.IsProfileLoaded)
            {
                _profileManager.SaveCurrentProfile();
            }
            _profileManager.SaveCommonData();
        }
    }
}
