/*
 * At startup, finds the monitor's resolution by shrinking the window to 320x240 and polling
 * Screen.currentResolution until a wider value appears. It then clamps that size to between 4:3
 * and 16:9, derives a smaller 16:9 windowed size, and applies the profile's full-screen choice.
 * Once that coroutine finishes, LateUpdate watches Screen.fullScreen, stores each change in the
 * profile and reapplies the matching mode.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class CScreenResolutionController : MonoBehaviour
    {
        public UnityEngine.GameObject WarningPanelPrefab;
        /// <summary>
        /// Set only at the end of CheckWindowHeght; until then LateUpdate ignores full-screen
        /// changes.
        /// </summary>
        public bool IsCheckWindowHeightCoroutineFinished;
        private UnityEngine.GameObject _warningPanel;

        /// <summary>
        /// Starts false, so if the screen is full screen when probing ends, the next LateUpdate
        /// sees a difference and calls SetFullScreen again.
        /// </summary>
        private bool _isCurrentFullScreen;
        private Resolution _fullScreenResolution;
        private Resolution _lowResolution;
        private GameController _gameController;
        private CProfileManager _profileManager;

        void Start()
        {
            _gameController = GameController.Instance;
            _profileManager = _gameController.GetProfileManager();
            var fullScreen = _profileManager.CommonGameData.IsFullScreen;
            StartCoroutine(CheckWindowHeght(fullScreen));
        }

        void SetFullScreen()
        {
            PlayerPrefs.SetInt("UnitySelectMonitor", 0);
            Screen.SetResolution(_fullScreenResolution.width, _fullScreenResolution.height, true);
            StartCoroutine(PlayerPrefsSetFullscreenToFalse());
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        /// <summary>
        /// The flag is computed in CheckWindowHeght, so calling this before probing ends reads its
        /// earlier profile value.
        /// </summary>
        void SetWindowMode()
        {
            if (!_profileManager.CommonGameData.IsWindowModeAllowed)
            {
                SetFullScreen();
                return;
            }
            PlayerPrefs.SetInt("UnitySelectMonitor", 0);
            Screen.SetResolution(_lowResolution.width, _lowResolution.height, false);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        void ShowWarningPanel()
        {
            // The first call instantiates the panel; later calls reactivate the same instance.
            if (_warningPanel == null)
            {
                _warningPanel = Instantiate(WarningPanelPrefab);
                _warningPanel.GetComponent<Canvas>().worldCamera = Camera.main;
                _gameController.GetTextReplaceController().SetPanelParameter(_warningPanel);
            }
            else
            {
                _warningPanel.gameObject.SetActive(true);
            }
        }

        private IEnumerator CheckWindowHeght(bool FS)
        {
            PlayerPrefs.SetInt("UnitySelectMonitor", 0);
            _fullScreenResolution = new Resolution { width = 320, height = 240 };
            Screen.SetResolution(320, 240, false);
            // Polls at most 128 times, checking both at end of frame and on the next frame; stops
            // once the recorded width exceeds 320.
            for (int i = 0;
                i < 128 && _fullScreenResolution.width <= 320;
                i++)
            {
                yield return new WaitForEndOfFrame();
                if (_fullScreenResolution.width < Screen.currentResolution.width)
                {
                    _fullScreenResolution = Screen.currentResolution;
                }

                yield return null;
                if (_fullScreenResolution.width < Screen.currentResolution.width)
                {
                    _fullScreenResolution = Screen.currentResolution;
                }
            }

            if (_fullScreenResolution.width < 100 || _fullScreenResolution.height < 100)
            {
                Debug.Log("Lowest resolution:" + _fullScreenResolution.width + "X" + _fullScreenResolution.height);
                Application.Quit();
            }

            // Example: 1280x1024 gives 3840 < 4096, so the height becomes 960 (4:3).
            if (_fullScreenResolution.width * 3 < _fullScreenResolution.height * 4)
            {
                Debug.Log("Bad monitor (< 4/3):" + _fullScreenResolution.width + "X" + _fullScreenResolution.height);
                _fullScreenResolution.height = _fullScreenResolution.width * 3 / 4;
            }

            // Example: 2560x1080 gives 23040 > 17280, so the width becomes 1920 (16:9).
            if (_fullScreenResolution.width * 9 > _fullScreenResolution.height * 16)
            {
                _fullScreenResolution.width = _fullScreenResolution.height * 16 / 9;
            }

            //LOW resolution - define here
            int screenHeightStep = Screen.currentResolution.height / 12;
            // These steps use the current resolution, not the clamped one.
            int screenWidthStep = Screen.currentResolution.width / 18;
            // Example: 1920x1080 gives steps 90 and 106, so minStep is 90 and the windowed size is
            // 1440x810.
            int minStep = Mathf.Min(screenHeightStep, screenWidthStep);
            _lowResolution = new Resolution
            {
                height = minStep * 9,
                width = minStep * 16
            };

            // With 1440x810, 810 > 500, so window mode is allowed; otherwise SetWindowMode falls
            // back to full screen.
            _profileManager.CommonGameData.IsWindowModeAllowed = _lowResolution.height > 500;

            if (FS)
            {
                SetFullScreen();
            }
            else
            {
                SetWindowMode();
            }

            IsCheckWindowHeightCoroutineFinished = true;
        }

        void OnDestroy()
        {
            PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 0);
        }

        void OnApplicationQuit()
        {
            PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 0);
        }

        IEnumerator PlayerPrefsSetFullscreenToFalse()
        {
            // Waits one frame, so this write comes after the frame in which SetFullScreen called
            // SetResolution.
            yield return null;
            PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 0);
        }

        void LateUpdate()
        {
            // Acts only on a change of Screen.fullScreen, so each toggle reapplies the mode once.
            if (IsCheckWindowHeightCoroutineFinished &&
                Screen.fullScreen != _isCurrentFullScreen)
            {
                _isCurrentFullScreen = Screen.fullScreen;
                _gameController.Profile.CommonGameData.IsFullScreen = _isCurrentFullScreen;
                if (_isCurrentFullScreen)
                {
                    SetFullScreen();
                }
                else
                {
                    SetWindowMode();
                }
            }
        }
    }
}
