/*
 * Sets up the campaign scene by pairing each panel view with its mediator, then on launch picks at
 * most one startup event before showing a layout. The event flags live on the shared Common player
 * and wallet models. OnLaunch checks them in a fixed priority order: the level pack grant, then
 * the install gift, then the special pack sale, then the special pack help. The chosen branch
 * changes its own flag so the same condition does not match again on the next launch. In test
 * input mode, keys adjust coins, stars and the current hero's skill and boost levels.
 */
using UnityEngine;
namespace MiroLor.JalreRa.Campaign
{
    public class ContextView_Campaign : ContextView_Common
    {
        /// <summary>
        /// The base binding runs first, then the shared Campaign hook, then one mediator per panel
        /// view.
        /// </summary>
        protected override void OnBinding()
        {
            base.OnBinding();

            Campaign.Binding();

            View<ViewPanel_Navigator>.Bind<MediatorPanel_Navigator>();

            View<ViewPanel_Map>.Bind<MediatorPanel_Map>();
            View<ViewPanel_Authors>.Bind<MediatorPanel_Authors>();
            View<ViewPanel_Awards>.Bind<MediatorPanel_Awards>();
            View<ViewPanel_Heroes>.Bind<MediatorPanel_Heroes>();
            View<ViewPanel_Notes>.Bind<MediatorPanel_Notes>();
            View<ViewPanel_Options>.Bind<MediatorPanel_Options>();
            View<ViewPanel_Products>.Bind<MediatorPanel_Products>();
            View<ViewPanel_Profile>.Bind<MediatorPanel_Profile>();
        }

        protected override void OnLaunch()
        {
            base.OnLaunch();

            // This is set before any branch runs, so the main layout is the map whichever path
            // follows.
            Common.SwitchLayout.mainLayout = Layout_Name.Campaign_Map;

            if (Common.Player.sidEventFirstLaunch.value == 0)
            {
                Common.Player.sidEventFirstLaunch.MaxValue(1);
            }

            // Availability is rechecked before lastMissionNum is read in the next condition, so
            // that condition sees current mission progress.
            Common.Missions.RecheckAvailability();
            // Only the first matching branch runs on a launch. For example, with the pack flag at
            // 0 and lastMissionNum at 23 the pack is granted, but at 22 the chain moves on to the
            // install gift check.
            if (Common.Wallet.sidLevelPack1.value == 0 && Common.Missions.lastMissionNum > 22)
            {
                Common.Wallet.sidLevelPack1.MaxValue(1);

                // Product ids are the app bundle identifier plus a fixed suffix. A product missing
                // from the catalogue comes back null and is skipped, so each of the three lookups
                // is checked on its own.
                ModelItem_Product purchaseLevelPack1 = MiroLor.Products.GetItem(Application.bundleIdentifier + ".levelpack_1");
                if (purchaseLevelPack1 != null)
                {
                    purchaseLevelPack1.sidCounter.MaxValue(1);
                }

                ModelItem_Product purchaseLevelPack1_plus = MiroLor.Products.GetItem(Application.bundleIdentifier + ".levelpack_1_plus");
                if (purchaseLevelPack1_plus != null)
                {
                    purchaseLevelPack1_plus.sidCounter.MaxValue(1);
                }

                ModelItem_Product purchaseLevelPack1_gold = MiroLor.Products.GetItem(Application.bundleIdentifier + ".levelpack_1_gold");
                if (purchaseLevelPack1_gold != null)
                {
                    purchaseLevelPack1_gold.sidCounter.MaxValue(1);
                }

                Common.SwitchLayout.Show(Layout_Name.Campaign_Map);
            }
            else if (Common.Player.sidEventInstallV110.value == 0)
            {
                // The flag is raised before the dialog and the grant, which keeps this branch from
                // matching again while the flag stays non-zero.
                Common.Player.sidEventInstallV110.MaxValue(1);

                Common.Dialogs.header = Localization.Get("DialogBox_Header_SpecialGift");
                Common.Dialogs.message = Localization.Get("DialogBox_Message_SpecialGift");
                Common.Dialogs.mainColor = ShadowPalette.White;
                Common.Dialogs.iconName = "Button_Stats";
                Common.Dialogs.onButton = null;
                Common.Dialogs.nextLayout = Layout_Name.Campaign_Map;
                Common.ShowDialog.Dispatch(false, false, true);

                // The gift is given through the purchase command, with the currency enum cast to
                // int: 10000 coins and 25 stars.
                Common.PurchaseProduct.Execute((int)Model_Wallet.Currency.Coins, 10000);
                Common.PurchaseProduct.Execute((int)Model_Wallet.Currency.Stars, 25);

                Common.SwitchLayout.Show(Layout_Name.Campaign_Navigator);
            }
            else if (Common.Player.sidEventSpecialPackSale.value == 1)
            {
                // Setting the sale flag to -1 stops this branch, which needs exactly 1, from
                // matching again. Resetting the help counter to 0 also keeps the help branch below
                // from firing right after.
                Common.Player.sidEventSpecialPackSale.value = -1;
                Common.Player.sidEventSpecialPackHelp.value = 0;

                Common.Dialogs.header = Localization.Get("DialogBox_Header_SpecialPack_Sale");
                Common.Dialogs.message = Localization.Get("DialogBox_Message_SpecialPack_Sale");
                Common.Dialogs.mainColor = ShadowPalette.White;
                Common.Dialogs.iconName = "Button_CoinsPack_5";
                Common.Dialogs.onButton = null;
                Common.Dialogs.nextLayout = Layout_Name.Campaign_Products;
                Common.ShowDialog.Dispatch(false, false, true);

                Common.SwitchLayout.Show(Layout_Name.Campaign_Navigator);
            }
            else if (Common.Player.sidEventSpecialPackHelp.value >= 3)
            {
                // Once the help counter reaches 3 or more it is reset to 0 and the help dialog is
                // shown.
                Common.Player.sidEventSpecialPackHelp.value = 0;

                Common.Dialogs.header = Localization.Get("DialogBox_Header_SpecialPack_Help");
                Common.Dialogs.message = Localization.Get("DialogBox_Message_SpecialPack_Help");
                Common.Dialogs.mainColor = ShadowPalette.White;
                Common.Dialogs.iconName = "Button_StarsPack_5";
                Common.Dialogs.onButton = null;
                Common.Dialogs.nextLayout = Layout_Name.Campaign_Products;
                Common.ShowDialog.Dispatch(false, false, true);

                Common.SwitchLayout.Show(Layout_Name.Campaign_Navigator);
            }
            else
            {
                // With no pending event, the launch goes straight to the map.
                Common.SwitchLayout.Show(Layout_Name.Campaign_Map);
            }
        }

        /// <summary>
        /// Escape is left to the navigator, whose exit dialog quits on Accept.
        /// </summary>
        protected override void UpdateInput()
        {
            base.UpdateInput();
        }

        /// <summary>
        /// In test mode, Q and W add or remove 10000 coins and A and S add or remove 10 stars,
        /// while E/R and D/F step the current hero's skill and boost. Only the coin and star
        /// increments also feed the award counters.
        /// </summary>
        protected override void UpdateInputTest()
        {
            base.UpdateInputTest();

            if (Input.GetKeyDown(KeyCode.Q))
            {
                Common.Wallet.sidCashCoins.IncValue(10000);
                MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerGotCoins, 10000);
            }
            if (Input.GetKeyDown(KeyCode.W))
            {
                Common.Wallet.sidCashCoins.DecValue(10000);
            }

            if (Input.GetKeyDown(KeyCode.A))
            {
                Common.Wallet.sidCashStars.IncValue(10);
                MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerGotStars, 10);
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                Common.Wallet.sidCashStars.DecValue(10);
            }

            if (Input.GetKeyDown(KeyCode.E))
            {
                Common.Heroes.currentHero.sidCurrentSkill.IncValue(1);
            }
            if (Input.GetKeyDown(KeyCode.R))
            {
                Common.Heroes.currentHero.sidCurrentSkill.DecValue(1);
            }

            if (Input.GetKeyDown(KeyCode.D))
            {
                Common.Heroes.currentHero.sidCurrentBoost.IncValue(1);
            }
            if (Input.GetKeyDown(KeyCode.F))
            {
                Common.Heroes.currentHero.sidCurrentBoost.DecValue(1);
            }
        }
    }
}
