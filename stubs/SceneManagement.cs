// Stand-in for Unity's UnityEngine.SceneManagement: scenes are the host's build list (Engine.Begin);
// a load takes effect at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.scenes.Count;

        public static Scene GetActiveScene() => new Scene { name = Engine.scenes[Engine.activeScene].name, buildIndex = Engine.activeScene };

        public static void LoadScene(int buildIndex) => Engine.sceneToLoad = buildIndex;

        public static void LoadScene(string sceneName) => LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName));
    }
}
