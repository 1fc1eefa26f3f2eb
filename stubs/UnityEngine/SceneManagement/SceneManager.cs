// Stand-in for UnityEngine.SceneManagement (Unity engine): LoadScene calls the builder the host registered with
// EngineHost.RegisterScene (at the end of the frame when called during one), after destroying every object not kept
// with DontDestroyOnLoad; then raises sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name => sceneName;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(EngineHost.activeScene);

        public static void LoadScene(string sceneName) => EngineHost.LoadScene(sceneName);

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);

        internal static void ClearHandlers() => sceneLoaded = null;
    }
}
