// Stand-in for UnityEngine's Application (Unity engine, not available here): Quit sends
// OnApplicationQuit to every active behaviour and then sets Player.quit (the host's loop ends);
// the player settings the host or a test may set are plain static properties.
namespace UnityEngine
{
    public static class Application
    {
        public static void Quit()
        {
            if (Player.quit) return;
            foreach (Behaviour b in Player.behaviours.ToArray())
                if (!b.destroyed && b.go.live) Player.Send(b, "OnApplicationQuit");
            Player.quit = true;
        }

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string bundleIdentifier { get; set; } = "";
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Belarusian, Chinese, Dutch, English, French, German, Italian, Japanese, Korean, Polish, Portuguese,
        Russian, Spanish, Swedish, Ukrainian, ChineseSimplified, ChineseTraditional
    }
}
