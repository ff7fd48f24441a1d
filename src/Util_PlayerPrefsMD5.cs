using System;
using System.Security.Cryptography;
using System.Text;

namespace MiroLor
{
    /// <summary>
    /// Prefs whose values are signed with an MD5 digest of the key, the value and the keys; a
    /// value whose digest doesn't match reads as the default.
    /// </summary>
    public static class Util_PlayerPrefsMD5
    {
        public static string[] keys = new string[0];

        public static int GetInt(string key, int def)
        {
            if (!Util_PlayerPrefs.HasKey(key)) return def;
            int value = Util_PlayerPrefs.GetInt(key, def);
            return Util_PlayerPrefs.GetString(key + ".md5", "") == Digest(key, value) ? value : def;
        }

        public static void SetInt(string key, int value)
        {
            Util_PlayerPrefs.SetInt(key, value);
            Util_PlayerPrefs.SetString(key + ".md5", Digest(key, value));
        }

        private static string Digest(string key, int value)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(key + ":" + value + ":" + String.Join(":", keys)));
            return Convert.ToHexString(hash);
        }
    }
}
