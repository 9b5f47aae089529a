// Stand-in for Unity's engine (part 9: UnityEngine.SceneManagement).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName; } }
    }

    public static class SceneManager
    {
        /// The load happens at the start of the next frame.
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestLoad(sceneName); }
        public static Scene GetActiveScene() { return new Scene(Engine.ActiveScene); }
    }
}
