// Stand-in for UnityEngine's Screen (Unity engine, not available here): a fixed 1024 x 768 screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; } = 1024;
        public static int height { get; } = 768;
    }
}
