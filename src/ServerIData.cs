using System;
using GameSparks.Api.Requests;
using GameSparks.Core;

namespace MiroLor
{
    /// <summary>
    /// A value kept in the signed prefs under its key (the default when absent) and synced with
    /// the player's cloud copy; a change raises the owner's onChange and, while the player is
    /// signed in to the backend, is sent to the cloud copy as Put sends it. Each field registers
    /// with the static hooks that the cloud services call: Get loads the cloud values, Put sends the
    /// local ones, Uni keeps the higher of the two on both sides and Def restores the defaults.
    /// </summary>
    public class ServerIData : ClientIData
    {
        public static Action onGetPlayerPrefs;
        public static Action onDefPlayerPrefs;
        public static Action onPutPlayerPrefs;
        public static Action onUniPlayerPrefs;
        public static int onGetPlayerPrefsCounter;
        public static int onDefPlayerPrefsCounter;
        public static int onPutPlayerPrefsCounter;
        public static int onUniPlayerPrefsCounter;

        private readonly int _def;

        public ServerIData(Model owner, string key, int def) : base(owner, key, def)
        {
            _def = def;

            onGetPlayerPrefs += Get; onGetPlayerPrefsCounter++;
            onDefPlayerPrefs += Def; onDefPlayerPrefsCounter++;
            onPutPlayerPrefs += Put; onPutPlayerPrefsCounter++;
            onUniPlayerPrefs += Uni; onUniPlayerPrefsCounter++;
        }

        protected override int Read(int def) { return Util_PlayerPrefsMD5.GetInt(_key, def); }
        protected override void Write(int v) { Util_PlayerPrefsMD5.SetInt(_key, v); if (GS.Authenticated) Put(); }

        private void Get()
        {
            Load((cloud) => { if (cloud.HasValue) SetValue(cloud.Value); });
        }

        private void Def()
        {
            SetValue(_def);
            Put();
        }

        private void Put()
        {
            new LogEventRequest().SetEventKey("PlayerPrefs_Put").SetEventAttribute(_key, value).Send((AR) => { });
        }

        private void Uni()
        {
            Load((cloud) =>
            {
                if (cloud.HasValue) MaxValue(cloud.Value);
                if (!cloud.HasValue || cloud.Value < value) Put();
            });
        }

        private void Load(Action<int?> done)
        {
            new LogEventRequest().SetEventKey("PlayerPrefs_Get").Send((AR) =>
            {
                if (!AR.HasErrors) done(AR.ScriptData != null ? AR.ScriptData.GetInt(_key) : null);
            });
        }
    }
}
