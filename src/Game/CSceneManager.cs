/*
 * Moves between scenes, by default through "LoadingScene", which then loads the real target in the
 * background. MoveToScene records the previous scene and stores the target in NextScene;
 * StartLoading begins an async load held back from activation, GetLoadProgress reports it, and
 * ActivateScene releases it, so these must be called in that order. It also holds one-shot values
 * for the map and the scene after a cartoon.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace game
{
	public class CSceneManager : MonoBehaviour
	{
		public string NextScene = "";

		public string AfterLevelCartoonScene;
		public int LevelAfterCartoon = 0;

		public string PreviousSceneName { get; private set; }

		public Scene ActiveScene => SceneManager.GetActiveScene();

		private bool _mapCeViewFlag = false;

		/// <summary>
		/// Reading returns the flag and clears it, so only the first reader after a set sees true.
		/// </summary>
		public bool MapSceneCeViewFlag
		{
			get
			{
				bool result = _mapCeViewFlag;
				_mapCeViewFlag = false;

				return result;
			}
			set { _mapCeViewFlag = value; }
		}

		/// <summary>
		/// Returns the pending level scene once, resetting it: LevelAfterCartoon 5 gives "Level_5"
		/// and then 0; otherwise the map.
		/// </summary>
		public string GetAfterCartoonScene()
		{
			if (LevelAfterCartoon > 0)
			{
				string result = $"Level_{LevelAfterCartoon}";
				LevelAfterCartoon = 0;

				return result;
			}
			else
			{
				return "MapScene";
			}
		}

        public string GetActiveSceneName()
        {
            return SceneManager.GetActiveScene().name;
        }

        /// <summary>
        /// Joins every digit in the scene name: "Level_12" gives 12; a name without digits makes
        /// the conversion throw, and 0 is returned.
        /// </summary>
        public int GetActiveLevelNumber()
        {
            var sceneName = GetActiveSceneName();
            try
            {
                return Convert.ToInt32(new string(sceneName.Where(char.IsDigit).ToArray()));
            }
            catch
            {
                return 0;
            }
        }

        public void MoveToRelatedMapScene()
		{
			MoveToScene("MapScene", false);
		}

		public void MoveToCeMapScene()
		{
			MapSceneCeViewFlag = true;
			MoveToScene("MapScene", false);
		}

		public void MoveToScene(string sceneName, bool immediately)
		{
			PreviousSceneName = ActiveScene.name;
			if (immediately)
			{
				SceneManager.LoadScene(sceneName);
				NextScene = "";
			}
			else
			{
				// NextScene is set after the load call, which still works because LoadScene
				// switches scenes only on the next frame.
				SceneManager.LoadScene("LoadingScene");
				NextScene = sceneName;
			}
		}

        public void LoadLevel(int lvlNumber)
        {
            var sceneName = "Level_" + lvlNumber;
            MoveToScene(sceneName, false);
        }

        public void RestartCurrentScene()
		{
			MoveToScene(SceneManager.GetActiveScene().name, false);
		}

		public void StartLoading()
		{
			if (NextScene != "")
			{
				StartCoroutine(Load());
			}
		}

		/// <summary>
		/// Returns -1 before any async load, 1 once done, otherwise Unity's progress, which stops
		/// near 0.9 while activation is held back.
		/// </summary>
		public float GetLoadProgress()
		{
			if (_async == null)
			{
				return -1;
			}

			if (_async.isDone)
				return 1;

			return _async.progress;
		}

		/// <summary>
		/// Needs StartLoading to have created the async operation first.
		/// </summary>
		public void ActivateScene()
		{
			_async.allowSceneActivation = true;
		}

		AsyncOperation _async;

		private IEnumerator Load()
		{
			_async = SceneManager.LoadSceneAsync(NextScene);
			_async.allowSceneActivation = false;
			yield return _async;
		}

		public void ReloadCurrentScene()
		{
			MoveToScene(GetActiveSceneName(), false);
		}
	}
}
