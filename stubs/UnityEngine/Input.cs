// Stand-in for UnityEngine's Input and KeyCode (Unity engine, not available here): a key that the
// host pressed (Player.Press) is down during the next frame. KeyCode holds the keys the game names.
namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Player.down.Contains(key); }
    }

    public enum KeyCode
    {
        Backspace = 8,
        Escape = 27,
        Space = 32,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha8 = 56,
        A = 97,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        Q = 113,
        R = 114,
        S = 115,
        W = 119,
        X = 120,
        Z = 122
    }
}
