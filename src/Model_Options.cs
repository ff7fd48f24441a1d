/*
 * Options model created on first access, holding music volume, sound volume and a blood toggle.
 * Each is a client-stored value keyed under Options plus its Prefs name.
 */
using UnityEngine;

namespace MiroLor
{
    public class Model_Options : Model
    {
        public enum Prefs
        {
            VolumeMusic,
            VolumeSound,
            BloodSwitch,
        }
        //============================================
        private static Model_Options _instance;
        public ClientFData musicVolume;
        public ClientFData soundVolume;
        public ClientIData bloodSwitch;
        public Model_Options()
        {
            // The keys become Options.VolumeMusic, Options.VolumeSound and Options.BloodSwitch,
            // each with 1 as its third constructor argument.
            musicVolume = new ClientFData(this, "Options." + Prefs.VolumeMusic.ToString(), 1f);
            soundVolume = new ClientFData(this, "Options." + Prefs.VolumeSound.ToString(), 1f);
            bloodSwitch = new ClientIData(this, "Options." + Prefs.BloodSwitch.ToString(), 1);
        }
        public static Model_Options instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Model_Options();
                    ShadowDebug.Log("Model_Options::instance was created");
                }
                return _instance;
            }
        }
    }
}
