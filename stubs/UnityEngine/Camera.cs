// Stand-in for UnityEngine's Camera (Unity engine, not available here): draws nothing; a screen
// point maps to the same world point and back. main is the first active and enabled camera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Behaviour b in Player.behaviours)
                    if (b is Camera c && c.enabledValue && c.go.live) return c;
                return null;
            }
        }

        public int pixelHeight { get { return Screen.height; } }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }
}
