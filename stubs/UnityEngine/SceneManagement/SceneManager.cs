// Stand-in for UnityEngine.SceneManagement's SceneManager and Scene (Unity engine, not available
// here): LoadScene takes effect at the end of the frame (Player.Frame calls Player.Load, which builds
// the scene from the host's Player.scenes list).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Player.nextScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = Player.scene }; }
    }
}
