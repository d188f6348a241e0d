using UnityEngine;

namespace game
{
    /// <summary>
    /// The component of LoadingScene: loads CSceneManager.NextScene and activates it once it is ready.
    /// </summary>
    public class CLoadingSceneController : MonoBehaviour
    {
        private CSceneManager _sceneManager;

        void Start()
        {
            _sceneManager = GameController.Instance.GetSceneManager();
            _sceneManager.StartLoading();
        }

        void Update()
        {
            // An async load waits at 0.9 until its activation is allowed.
            if (_sceneManager.GetLoadProgress() >= 0.9f)
            {
                _sceneManager.ActivateScene();
            }
        }
    }
}
