/*
 * Holds five server-stored event flags in one lazily created instance; each flag registers with
 * ServerIData's static hooks when it is built.
 */
namespace MiroLor.JalreRa
{
    /// <summary>
    /// Server-stored event flags of the player: first launch, the V1.1.0 install gift and the
    /// special pack offers.
    /// </summary>
    public class Model_Player : Model
    {
        public enum Prefs
        {
            EventFirstLaunch,
            EventSpecialV110,
            EventInstallV110,
            EventSpecialPackSale,
            EventSpecialPackHelp
        }

        private static Model_Player _instance;

        public ServerIData sidEventFirstLaunch;
        public ServerIData sidEventSpecialV110;
        public ServerIData sidEventInstallV110;
        public ServerIData sidEventSpecialPackSale;
        public ServerIData sidEventSpecialPackHelp;

        /// <summary>
        /// Every flag starts at 0, stored under keys such as "Player.EventFirstLaunch".
        /// </summary>
        public Model_Player()
        {
            // Each key comes from the Prefs name, e.g. "Player.EventInstallV110"; renaming a
            // member changes its key, and the flag then reads its default.
            sidEventFirstLaunch = new ServerIData(this, "Player." + Prefs.EventFirstLaunch.ToString(), 0);
            sidEventSpecialV110 = new ServerIData(this, "Player." + Prefs.EventSpecialV110.ToString(), 0);
            sidEventInstallV110 = new ServerIData(this, "Player." + Prefs.EventInstallV110.ToString(), 0);
            sidEventSpecialPackSale = new ServerIData(this, "Player." + Prefs.EventSpecialPackSale.ToString(), 0);
            sidEventSpecialPackHelp = new ServerIData(this, "Player." + Prefs.EventSpecialPackHelp.ToString(), 0);
        }

        public static Model_Player instance
        {
            get
            {
                // The first read creates the model and registers its flags, so a later Get or Uni
                // reaches only flags that exist by then.
                if (_instance == null)
                {
                    _instance = new Model_Player();
                    ShadowDebug.Log("Model_Player::instance was created");
                }
                return _instance;
            }
        }
    }
}
