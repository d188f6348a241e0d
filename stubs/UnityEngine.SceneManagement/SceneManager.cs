// Stand-in for UnityEngine.SceneManagement, written from the game's callers. The scenes themselves are
// built in code by the host (EngineHost.Scenes), as the engine would load them from the scene files.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly Engine.SceneData _data;

        internal Scene(Engine.SceneData data)
        {
            _data = data;
        }

        public string name => _data?.Name;

        public GameObject[] GetRootGameObjects() => _data.Roots.ToArray();
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);

        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(sceneName);

        internal static void OnSceneLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);

        internal static void Reset() => sceneLoaded = null;
    }
}
