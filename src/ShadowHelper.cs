using System;

namespace MiroLor
{
    public static class ShadowHelper
    {
        /// <summary>
        /// The prefs key of an enum value: its type's full name and the value, e.g.
        /// "MiroLor.JalreRa.Gameplay.Model_Level+Prefs.LevelTimer".
        /// </summary>
        public static string ToPrefsKey(this Enum value)
        {
            return value.GetType().FullName + "." + value;
        }
    }
}
