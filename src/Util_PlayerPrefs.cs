using UnityEngine;

namespace MiroLor
{
    /// <summary>
    /// The game's single way to the engine prefs.
    /// </summary>
    public static class Util_PlayerPrefs
    {
        public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
        public static int GetInt(string key, int def) { return PlayerPrefs.GetInt(key, def); }
        public static float GetFloat(string key, float def) { return PlayerPrefs.GetFloat(key, def); }
        public static string GetString(string key, string def) { return PlayerPrefs.GetString(key, def); }
        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
        public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
        public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
        /// <summary>
        /// This also clears the ".md5" digest entries and "GameSparks.DeviceId", so the next device
        /// sign-in makes a new device id and, with it, a new player.
        /// </summary>
        public static void DeleteAll() { PlayerPrefs.DeleteAll(); }
        public static void Save() { PlayerPrefs.Save(); }
    }
}
