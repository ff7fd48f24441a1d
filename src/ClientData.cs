/*
 * Keeps one typed setting in memory, backed by Util_PlayerPrefs under a fixed key. The base class
 * reads the stored value once, in its constructor, and after that the getter only returns the
 * cached copy. A set that really changes the value updates the cache, writes it back, then raises
 * the owner's onChange. The three subclasses differ only in which Util_PlayerPrefs getter and
 * setter they call for int, float or string.
 */
using System.Collections.Generic;

namespace MiroLor
{
    /// <summary>
    /// A value kept on this device under its key (the default when absent); a change raises the
    /// owner's onChange.
    /// </summary>
    public abstract class ClientData<T>
    {
        protected readonly Model _owner;
        protected readonly string _key;
        private T _value;

        protected ClientData(Model owner, string key, T def)
        {
            _owner = owner;
            _key = key;
            // Read is a virtual call made from the base constructor, before any subclass
            // constructor body runs. It works only because the overrides use nothing but _key,
            // which is assigned just above.
            _value = Read(def);
        }

        public T value
        {
            get { return _value; }
            set { SetValue(value); }
        }

        public void SetValue(T v)
        {
            // An equal value is ignored entirely: no write and no onChange. For example, setting 5
            // while the value is already 5 does nothing.
            if (EqualityComparer<T>.Default.Equals(_value, v)) return;
            _value = v;
            Write(v);
            // The value is stored and written before listeners are called, so a handler that reads
            // value sees the new number.
            if (_owner.onChange != null) _owner.onChange();
        }

        protected abstract T Read(T def);
        protected abstract void Write(T v);
    }

    public class ClientIData : ClientData<int>
    {
        public ClientIData(Model owner, string key, int def) : base(owner, key, def)
        {
        }

        /// <summary>
        /// Both go through SetValue, so IncValue(0) or DecValue(0) raises no event.
        /// </summary>
        public void IncValue(int v) { SetValue(value + v); }
        public void DecValue(int v) { SetValue(value - v); }
        /// <summary>
        /// Only ever raises the value. With the value at 3, MaxValue(5) sets 5, while MaxValue(2)
        /// leaves it at 3.
        /// </summary>
        public void MaxValue(int v) { if (v > value) SetValue(v); }

        protected override int Read(int def) { return Util_PlayerPrefs.GetInt(_key, def); }
        protected override void Write(int v) { Util_PlayerPrefs.SetInt(_key, v); }
    }

    public class ClientFData : ClientData<float>
    {
        public ClientFData(Model owner, string key, float def) : base(owner, key, def)
        {
        }

        protected override float Read(float def) { return Util_PlayerPrefs.GetFloat(_key, def); }
        protected override void Write(float v) { Util_PlayerPrefs.SetFloat(_key, v); }
    }

    public class ClientSData : ClientData<string>
    {
        public ClientSData(Model owner, string key, string def) : base(owner, key, def)
        {
        }

        protected override string Read(string def) { return Util_PlayerPrefs.GetString(_key, def); }
        protected override void Write(string v) { Util_PlayerPrefs.SetString(_key, v); }
    }
}
