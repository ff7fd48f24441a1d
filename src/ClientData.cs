namespace MiroLor
{
    /// <summary>
    /// Values kept on this device under their key (the default when absent); a change raises the
    /// owner's onChange.
    /// </summary>
    public class ClientIData
    {
        protected readonly Model _owner;
        protected readonly string _key;
        private int _value;

        public ClientIData(Model owner, string key, int def)
        {
            _owner = owner;
            _key = key;
            _value = Read(def);
        }

        public int value
        {
            get { return _value; }
            set { SetValue(value); }
        }

        public void SetValue(int v)
        {
            if (_value == v) return;
            _value = v;
            Write(v);
            if (_owner.onChange != null) _owner.onChange();
        }
        public void IncValue(int v) { SetValue(_value + v); }
        public void DecValue(int v) { SetValue(_value - v); }
        public void MaxValue(int v) { if (v > _value) SetValue(v); }

        protected virtual int Read(int def) { return Util_PlayerPrefs.GetInt(_key, def); }
        protected virtual void Write(int v) { Util_PlayerPrefs.SetInt(_key, v); }
    }

    public class ClientFData
    {
        private readonly Model _owner;
        private readonly string _key;

        public ClientFData(Model owner, string key, float def)
        {
            _owner = owner;
            _key = key;
            _value = Util_PlayerPrefs.GetFloat(key, def);
        }

        private float _value;
        public float value
        {
            get { return _value; }
            set
            {
                if (_value == value) return;
                _value = value;
                Util_PlayerPrefs.SetFloat(_key, value);
                if (_owner.onChange != null) _owner.onChange();
            }
        }
    }

    public class ClientSData
    {
        private readonly Model _owner;
        private readonly string _key;

        public ClientSData(Model owner, string key, string def)
        {
            _owner = owner;
            _key = key;
            _value = Util_PlayerPrefs.GetString(key, def);
        }

        private string _value;
        public string value
        {
            get { return _value; }
            set
            {
                if (_value == value) return;
                _value = value;
                Util_PlayerPrefs.SetString(_key, value);
                if (_owner.onChange != null) _owner.onChange();
            }
        }
    }
}
