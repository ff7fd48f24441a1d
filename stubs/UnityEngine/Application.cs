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
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }
}
