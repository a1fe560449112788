// Stand-in for UnityEngine.SceneManagement: a scene is the set-up registered for its build index with Headless.RegisterScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
        public int buildIndex { get; }
        public string name { get; }
    }

    public static class SceneManager
    {
        /// <summary>Unity loads the scene at the start of the next frame; so does the headless loop.</summary>
        public static void LoadScene(int sceneBuildIndex) { Headless.LoadScene(sceneBuildIndex, null); }
        public static void LoadScene(string sceneName) { Headless.LoadScene(-1, sceneName); }
        public static Scene GetActiveScene() { return Headless.activeScene; }
    }
}
