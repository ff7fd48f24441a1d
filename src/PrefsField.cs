namespace MiroLor
{
    /// <summary>
    /// A value kept in the prefs under its key (the default when absent), with no owner to tell.
    /// </summary>
    public class PrefsFieldInt
    {
        private readonly string _key;
        private readonly int _def;

        public PrefsFieldInt(string key, int def)
        {
            _key = key;
            _def = def;
        }

        public int value
        {
            get { return Util_PlayerPrefs.GetInt(_key, _def); }
            set { Util_PlayerPrefs.SetInt(_key, value); }
        }

        public void Del() { Util_PlayerPrefs.DeleteKey(_key); }
    }

    public class PrefsFieldFloat
    {
        private readonly string _key;
        private readonly float _def;

        public PrefsFieldFloat(string key, float def)
        {
            _key = key;
            _def = def;
        }

        public float value
        {
            get { return Util_PlayerPrefs.GetFloat(_key, _def); }
            set { Util_PlayerPrefs.SetFloat(_key, value); }
        }

        public void Del() { Util_PlayerPrefs.DeleteKey(_key); }
    }
}
