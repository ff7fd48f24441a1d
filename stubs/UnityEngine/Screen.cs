// Stand-in for UnityEngine's Screen (Unity engine, not available here): a fixed 1024 x 768 screen
// (settable by the host).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
    }
}
