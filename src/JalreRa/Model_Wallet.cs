namespace MiroLor.JalreRa
{
    /// <summary>
    /// Server-stored coins, stars and the level pack 1 flag; any change raises onChange.
    /// </summary>
    public class Model_Wallet : Model
    {
        /// <summary>
        /// The numbers are the currency ids that purchases and award rewards pass around.
        /// </summary>
        public enum Currency
        {
            Coins = 1,
            Stars = 2
        }

        public enum Prefs
        {
            CashCoins,
            CashStars,
            LevelPack1
        }

        private static Model_Wallet _instance;

        public ServerIData sidCashCoins;
        public ServerIData sidCashStars;
        public ServerIData sidLevelPack1;

        /// <summary>
        /// The wallet starts empty and the pack unowned, stored under keys such as
        /// "Wallet.CashCoins".
        /// </summary>
        public Model_Wallet()
        {
            sidCashCoins = new ServerIData(this, "Wallet." + Prefs.CashCoins.ToString(), 0);
            sidCashStars = new ServerIData(this, "Wallet." + Prefs.CashStars.ToString(), 0);
            sidLevelPack1 = new ServerIData(this, "Wallet." + Prefs.LevelPack1.ToString(), 0);
        }

        public static Model_Wallet instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Model_Wallet();
                    ShadowDebug.Log("Model_Wallet::instance was created");
                }
                return _instance;
            }
        }
    }
}
