// Stand-in for the Unity engine: UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode).
// Loading a scene destroys every object not kept by DontDestroyOnLoad at the end of the frame.
using System;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Imitates Unity scene loading by handing each load request to EngineLoop.
    /// </summary>
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        public string name => EngineLoop.ActiveSceneName;
        public bool isLoaded => true;
        public bool IsValid() => true;
    }

    public class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene();
        public static void LoadScene(string sceneName) { EngineLoop.RequestSceneLoad(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { EngineLoop.RequestSceneLoad(sceneBuildIndex.ToString()); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // An Additive load does nothing in this stub, whereas Unity loads the scene alongside
            // the open ones.
            if (mode == LoadSceneMode.Single) EngineLoop.RequestSceneLoad(sceneName);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            int frame = Time.frameCount;
            return new AsyncOperation { m_IsDone = () => Time.frameCount > frame };
        }

        internal static void RaiseLoaded()
        {
            Time.MarkLevelLoaded();
            sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);
        }
    }
}
