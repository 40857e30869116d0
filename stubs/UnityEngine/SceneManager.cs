// Part of the plain stand-in for the Unity engine's API (Unity is not here): scene loading. A scene
// is a builder the host registers by name; loading destroys what DontDestroyOnLoad did not keep.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Runtime.pendingScene = sceneName;
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            Runtime.loads.Add(op);
            return op;
        }
        public static Scene GetActiveScene() => new Scene { name = Runtime.activeScene };
    }
}
