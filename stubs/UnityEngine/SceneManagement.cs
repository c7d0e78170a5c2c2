// Stand-in for UnityEngine.SceneManagement: scenes are built from the plain-text lists in Assets/Scenes.
using UnityStandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }

        public bool isLoaded
        {
            get { return name != null && Engine.loaded.Contains(name); }
        }

        public bool IsValid()
        {
            return isLoaded;
        }
    }

    public class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.ActiveScene };
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene { name = Engine.loaded.Contains(name) ? name : null };
        }

        /// <summary>The current scene ends and the named one is built at the end of this frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Engine.RequestSceneAsync(sceneName, mode == LoadSceneMode.Additive);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Engine.SetActiveScene(scene.name);
            return true;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            // Unloads at once and returns an operation already finished, unlike Unity, whose
            // UnloadSceneAsync completes over later frames.
            Engine.UnloadScene(sceneName);
            AsyncOperation op = new AsyncOperation(1f, 1f);
            op.Finish();
            return op;
        }
    }
}
