// Stand-in for the engine (not the real UnityEngine): SceneManager over the scenes the host registers with Engine (loads at the end of the frame).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(Engine.SceneByIndex(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.RequestLoad(sceneName); }
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.SceneIndex }; }
    }
}
