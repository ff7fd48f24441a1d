/*
 * Turns store purchase results into game rewards. On creation it subscribes its string handler to
 * both store events. The handler ignores failed purchases, unlocks the level pack or grants
 * currency depending on the product short name, and sends each currency grant through the integer
 * overload. That overload updates the wallet and the matching award counter together.
 */
using UnityEngine;

namespace MiroLor.JalreRa
{
    public class Command_PurchaseProduct : Command<Command_PurchaseProduct>
    {
        /// <summary>
        /// Subscribing here makes every purchase or processing-complete event from the store reach
        /// Execute(string, bool), and each event is handled on its own.
        /// </summary>
        protected override void OnInstance()
        {
            base.OnInstance();

            MiroLor.Store.onPurchaseProduct += Execute;
            MiroLor.Store.onPurchaseProcessingComplete += Execute;
        }

        public void Execute(string shortName, bool success)
        {
            // A failed purchase grants nothing, whatever the product name.
            if (success == true)
            {
                // The three editions of level pack 1 unlock the same content. Any one of them
                // marks the wallet flag and all three products' counters through MaxValue(1).
                if (shortName == "LevelPack_1" ||
                    shortName == "LevelPack_1_Plus" ||
                    shortName == "LevelPack_1_Gold")
                {
                    Common.Wallet.sidLevelPack1.MaxValue(1);

                    // Product ids are built from the app bundle identifier plus a lowercase
                    // suffix. A product missing from the catalogue returns null and is skipped.
                    ModelItem_Product p1 = MiroLor.Products.GetItem(Application.bundleIdentifier + ".levelpack_1");
                    if (p1 != null) p1.sidCounter.MaxValue(1);

                    ModelItem_Product p2 = MiroLor.Products.GetItem(Application.bundleIdentifier + ".levelpack_1_plus");
                    if (p2 != null) p2.sidCounter.MaxValue(1);

                    ModelItem_Product p3 = MiroLor.Products.GetItem(Application.bundleIdentifier + ".levelpack_1_gold");
                    if (p3 != null) p3.sidCounter.MaxValue(1);
                }

                if (shortName == "Super_Pack_1")
                {
                    Execute((int)Model_Wallet.Currency.Coins, 100000);
                    Execute((int)Model_Wallet.Currency.Stars, 100);
                }

                if (shortName == "Super_Pack_2")
                {
                    Execute((int)Model_Wallet.Currency.Coins, 300000);
                    Execute((int)Model_Wallet.Currency.Stars, 300);
                }

                // Each Mac-suffixed name grants exactly the same amount as its plain counterpart.
                if (shortName == "CoinsPack_1" ||
                    shortName == "CoinsPack_1_Mac")
                    Execute((int)Model_Wallet.Currency.Coins, 50000);

                if (shortName == "CoinsPack_2" ||
                    shortName == "CoinsPack_2_Mac")
                    Execute((int)Model_Wallet.Currency.Coins, 250000);

                if (shortName == "CoinsPack_3" ||
                    shortName == "CoinsPack_3_Mac")
                    Execute((int)Model_Wallet.Currency.Coins, 1000000);

                if (shortName == "StarsPack_1" ||
                    shortName == "StarsPack_1_Mac")
                    Execute((int)Model_Wallet.Currency.Stars, 50);

                if (shortName == "StarsPack_2" ||
                    shortName == "StarsPack_2_Mac")
                    Execute((int)Model_Wallet.Currency.Stars, 250);

                if (shortName == "StarsPack_3" ||
                    shortName == "StarsPack_3_Mac")
                    Execute((int)Model_Wallet.Currency.Stars, 1000);
            }
        }

        /// <summary>
        /// Adds cash to the chosen wallet balance and bumps the matching award counter by the same
        /// amount. For example, (Coins, 50000) adds 50000 to the coin balance and to
        /// PlayerGotCoins. An id that is neither Coins nor Stars changes nothing.
        /// </summary>
        public void Execute(int currencyID, int cash)
        {
            switch ((Model_Wallet.Currency)currencyID)
            {
                case Model_Wallet.Currency.Coins:

                    Common.Wallet.sidCashCoins.IncValue(cash);
                    MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerGotCoins, cash);

                    break;

                case Model_Wallet.Currency.Stars:

                    Common.Wallet.sidCashStars.IncValue(cash);
                    MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerGotStars, cash);

                    break;
            }
        }
    }
}
