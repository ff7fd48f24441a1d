// Stand-in for UnityEngine's immediate-mode GUI and GUILayout (Unity engine, not available here):
// nothing is drawn; GUI.color is kept.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void Label(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class GUILayout
    {
        // Unity's form also takes GUILayoutOption[]; the game passes none.
        public static void Label(string text) { }
    }
}
