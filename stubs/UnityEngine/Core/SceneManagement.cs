// Stand-in for Unity's UnityEngine.SceneManagement: SceneManager and Scene. Scenes are what the host
// registered with Engine.RegisterScene (build index = registration order). A load asked for during a
// frame happens at the end of that frame; one asked for by the host between frames happens at once.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineInternal.LoadScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { EngineInternal.LoadScene(EngineInternal.s_SceneNames[sceneBuildIndex]); }
        public static Scene GetActiveScene() { return new Scene { name = EngineInternal.s_LoadedScene }; }
    }
}
