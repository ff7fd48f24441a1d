// Tests of the Campaign scene's jobs (issue 6, jobs 2-6: launch, navigator, map, heroes, awards) and
// of the rules they rest on (purchases, upgrade prices, mission availability, award rewards).
using System;
using System.Linq;
using MiroLor;
using MiroLor.JalreRa;
using MiroLor.JalreRa.Campaign;
using UnityEngine;
using Xunit;
using Hub = global::MiroLor.MiroLor;

namespace JalreRa.Tests
{
    /// <summary>
    /// Each test starts from Game.Fresh, directly or through FreshCampaign or Relaunch, and reads
    /// the static models through Common and Hub.
    /// </summary>
    public class CampaignTests
    {
        // The first launch on a new device, its gift dialog closed: the map is shown, with 10,100
        // coins (the gift and the coins award's first level) and 25 stars.
        static void FreshCampaign()
        {
            Game.Fresh();
            Game.Start("Campaign");
            // One frame lets the gift dialog appear, so that Verify has something to close.
            Game.Frames(1);
            Game.Do("click buttonVerify");
        }

        // A later launch of the campaign, after the state that setup leaves.
        static void Relaunch(Action setup)
        {
            FreshCampaign();
            // setup changes the state left by the first launch; the second Start then launches on
            // top of that state, and one frame lets the launch dialogs or gifts appear.
            setup();
            Game.Start("Campaign");
            Game.Frames(1);
        }

        // The panels shown (animator state 1), in scene order.
        static string[] Shown()
        {
            // State 1 marks a shown panel and state 2 a blurred one (see the mission 22 test).
            // Only objects named ViewPanel_ count, so the dialog box is listed while it is open.
            return UnityEngine.Object.FindObjectsOfType<Animator>()
                .Where(a => a.GetInteger("State") == 1 && a.gameObject.name.StartsWith("ViewPanel_"))
                .Select(a => a.gameObject.name).ToArray();
        }

        static string DialogHeader()
        {
            var dialog = Game.Find<ViewPanel_DialogBox>();
            // Returns null when the dialog is hidden, so Assert.Null means no dialog is up.
            return dialog.activeCurrent ? dialog.labelHeader.text : null;
        }

        static ItemButton_Mission Mission(int num)
        {
            // The true argument includes inactive items, so hidden missions can still be found;
            // Single throws unless exactly one label matches the number.
            return Game.Find<ViewPanel_Map>().itemList.GetComponentsInChildren<ItemButton_Mission>(true).Single(i => i.label.text == num.ToString());
        }

        static Item_Hero Hero(string name)
        {
            // Single throws if no hero item, or more than one, shows that localized title.
            return UnityEngine.Object.FindObjectsOfType<Item_Hero>().Single(i => i.labelHeader.text == Localization.Get("HeroTitle_Header_" + name));
        }

        static Item_Award Award(ModelItem_Award.Counters counter)
        {
            // The header key is AwardHeader_ followed by the enum name, for example
            // AwardHeader_PlayerGotCoins.
            return UnityEngine.Object.FindObjectsOfType<Item_Award>().Single(i => i.labelHeader.text == Localization.Get("AwardHeader_" + counter));
        }

        // The host's click, on one object of a list whose items share their names.
        static void Click(Component c)
        {
            c.gameObject.SendMessage("OnClick");
        }

        // ---- job 2: launch ----

        [Fact]
        public void FirstLaunchGivesTheV110GiftOnce()
        {
            Game.Fresh();
            Game.Start("Campaign");
            Game.Frames(1);

            // The first launch sets this flag; the second start below depends on it to skip the
            // gift.
            Assert.Equal(1, Common.Player.sidEventFirstLaunch.value);
            Assert.Equal(Localization.Get("DialogBox_Header_SpecialGift"), DialogHeader());
            Assert.Equal(10100, Common.Wallet.sidCashCoins.value);
            Assert.Equal(25, Common.Wallet.sidCashStars.value);

            Game.Do("click buttonVerify");
            Assert.Equal(new[] { "ViewPanel_Navigator", "ViewPanel_Map" }, Shown());

            // Forget and then Start make a new launch: no dialog appears and the coins stay at
            // 10,100, so the gift is not paid twice.
            Game.Forget();
            Game.Start("Campaign");
            Game.Frames(1);
            Assert.Null(DialogHeader());
            Assert.Equal(new[] { "ViewPanel_Navigator", "ViewPanel_Map" }, Shown());
            Assert.Equal(10100, Common.Wallet.sidCashCoins.value);
        }

        [Theory]
        [InlineData(1, 0, "DialogBox_Header_SpecialPack_Sale", -1)]
        [InlineData(0, 3, "DialogBox_Header_SpecialPack_Help", 0)]
        public void SpecialPackDialogLeadsToTheShop(int sale, int help, string headerKey, int saleAfter)
        {
            Relaunch(() =>
            {
                // Row 1 sets the sale event and row 2 sets the help event to 3; each row expects
                // its own dialog header.
                Common.Player.sidEventSpecialPackSale.value = sale;
                Common.Player.sidEventSpecialPackHelp.value = help;
            });

            Assert.Equal(Localization.Get(headerKey), DialogHeader());
            Game.Do("click buttonVerify");

            Assert.Equal(new[] { "ViewPanel_Navigator", "ViewPanel_Products" }, Shown());
            // The sale event ends at -1 once its dialog has been shown, and the help event is
            // cleared to 0 in both rows.
            Assert.Equal(saleAfter, Common.Player.sidEventSpecialPackSale.value);
            Assert.Equal(0, Common.Player.sidEventSpecialPackHelp.value);
        }

        [Theory]
        [InlineData(22, 0)]
        [InlineData(23, 1)]
        public void LevelPack1IsGivenOncePastMission22(int lastWon, int pack)
        {
            Relaunch(() =>
            {
                // A difficulty of 0 marks each mission from 1 to lastWon as completed.
                for (int num = 1; num <= lastWon; num++) Common.Missions.GetMission(num).sidDifficulty.value = 0;
            });

            // Winning mission 23 gives the level pack: the wallet counter is 1 and all three level
            // pack products are purchased. Stopping at 22 gives neither.
            Assert.Equal(pack, Common.Wallet.sidLevelPack1.value);
            foreach (string name in new[] { "levelpack_1", "levelpack_1_plus", "levelpack_1_gold" })
                Assert.Equal(pack == 1, Hub.Products.GetItem("local.jalrera." + name).purchased);
            // The pack is handed out with no dialog, so the map shows at once.
            Assert.Null(DialogHeader());
            Assert.Equal(new[] { "ViewPanel_Navigator", "ViewPanel_Map" }, Shown());
        }

        // ---- job 3: navigator ----

        [Theory]
        [InlineData("buttonHeroes", "ViewPanel_Heroes")]
        [InlineData("buttonAwards", "ViewPanel_Awards")]
        [InlineData("buttonOptions", "ViewPanel_Options")]
        [InlineData("buttonAuthors", "ViewPanel_Authors")]
        [InlineData("buttonProfile", "ViewPanel_Profile")]
        [InlineData("buttonInfo", "ViewPanel_Notes")]
        [InlineData("buttonShopOn", "ViewPanel_Products")]
        public void NavigatorButtonShowsItsLayoutAndMapReturns(string button, string panel)
        {
            FreshCampaign();
            // 31 frames pass the first internet poll, which switches the shop button on; without
            // them the buttonShopOn row could not click it.
            Game.Frames(31);   // online: the shop button is on

            Game.Do("click " + button);
            Assert.Equal(new[] { "ViewPanel_Navigator", panel }, Shown());
            // Play is hidden while another layout replaces the map, and it comes back with the
            // map.
            Assert.False(Game.Find<ViewPanel_Navigator>().buttonPlay.gameObject.activeSelf);

            Game.Do("click buttonMap");
            Assert.Equal(new[] { "ViewPanel_Navigator", "ViewPanel_Map" }, Shown());
            Assert.True(Game.Find<ViewPanel_Navigator>().buttonPlay.gameObject.activeSelf);
        }

        [Fact]
        public void WalletLabelsFollowTheWallet()
        {
            FreshCampaign();
            var navigator = Game.Find<ViewPanel_Navigator>();
            // Coins are shown with a thousands separator.
            Assert.Equal("10,100[Currency_Coins]", navigator.itemWalletCurrencyCoins.labelCash.text);
            Assert.Equal("25[Currency_Stars]", navigator.itemWalletCurrencyStars.labelCash.text);

            // 10,100 - 9,100 leaves 1,000 coins and 25 + 5 makes 30 stars. The labels are read
            // with no frame run, so they must follow each change at once.
            Common.Wallet.sidCashCoins.DecValue(9100);
            Common.Wallet.sidCashStars.IncValue(5);

            Assert.Equal("1,000[Currency_Coins]", navigator.itemWalletCurrencyCoins.labelCash.text);
            Assert.Equal("30[Currency_Stars]", navigator.itemWalletCurrencyStars.labelCash.text);
        }

        [Fact]
        public void EscapeOpensTheExitDialogWhichQuitsOnAccept()
        {
            FreshCampaign();

            // One frame lets the Escape key be handled; quitting waits for Accept.
            Game.Do("key Escape", "frames 1");
            Assert.Equal(Localization.Get("DialogBox_Header_GameExit"), DialogHeader());
            Assert.False(Player.quit);
            Game.Do("click buttonReject");
            Assert.Equal(new[] { "ViewPanel_Navigator", "ViewPanel_Map" }, Shown());
            Assert.False(Player.quit);

            // This time Accept quits, unlike Reject above.
            Game.Do("key Escape", "frames 1", "click buttonAccept");
            Assert.True(Player.quit);
        }

        [Fact]
        public void ShopButtonFollowsTheInternetStatus()
        {
            FreshCampaign();
            var navigator = Game.Find<ViewPanel_Navigator>();
            // Before the first poll, Off is shown but disabled.
            Assert.False(navigator.buttonShopOn.gameObject.activeSelf);
            Assert.True(navigator.buttonShopOff.gameObject.activeSelf);
            Assert.False(navigator.buttonShopOff.isEnabled);

            Game.Frames(31);
            Assert.True(navigator.buttonShopOn.gameObject.activeSelf);
            Assert.False(navigator.buttonShopOff.gameObject.activeSelf);

            // After the internet goes off, another 31 frames let the poll swap the buttons back.
            Game.Do("internet off", "frames 31");
            Assert.False(navigator.buttonShopOn.gameObject.activeSelf);
            Assert.True(navigator.buttonShopOff.gameObject.activeSelf);
        }

        // ---- job 4: map ----

        [Fact]
        public void MapListsAvailableMissionsTheTogglePicksOneAndAClickPlaysIt()
        {
            Relaunch(() =>
            {
                Common.Missions.GetMission(1).sidDifficulty.value = 0;
                Common.Missions.GetMission(2).sidDifficulty.value = 1;
            });
            // Mission 1 won at difficulty 0 and mission 2 at difficulty 1 open missions 1, 2 and 3
            // only; 3 opens as the mission after a completed one.
            Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(1, 23).Where(n => Mission(n).gameObject.activeSelf));
            Assert.True(Mission(1).toggle.value);

            Click(Mission(3).toggle);
            // The toggles act as a group: picking 3 clears 1, sets the current mission and updates
            // the navigator's mission info.
            Assert.False(Mission(1).toggle.value);
            Assert.Equal(3, Common.Missions.currMissionNum);
            Assert.StartsWith("#3 - ", Game.Find<ViewPanel_Navigator>().itemMissionInfo.labelInfo.text);

            Click(Mission(3).button);
            // LoadScene only records the next scene and the frame loads it, so Scene reads
            // Gameplay only after Frames(1).
            Game.Frames(1);
            Assert.Equal("Gameplay", Game.Scene);
        }

        [Fact]
        public void Mission22WithoutLevelPack1AsksToOpenTheShop()
        {
            Relaunch(() =>
            {
                for (int num = 1; num <= 21; num++) Common.Missions.GetMission(num).sidDifficulty.value = 0;
            });

            // 21 wins open mission 22. Without the pack, its button asks for the level pack
            // instead of loading the mission, so the scene stays Campaign.
            Click(Mission(22).button);
            Game.Frames(1);
            Assert.Equal("Campaign", Game.Scene);
            Assert.Equal(Localization.Get("DialogBox_Header_LevelPack_1"), DialogHeader());
            Assert.Equal(2, Game.Find<ViewPanel_Map>().GetComponent<Animator>().GetInteger("State"));   // blurred

            Game.Do("click buttonAccept");
            Assert.Equal(new[] { "ViewPanel_Navigator", "ViewPanel_Products" }, Shown());
        }

        // ---- job 5: heroes ----

        [Fact]
        public void SkillUpgradeAsksThenSpendsTheCoinsAndRaisesTheLevel()
        {
            FreshCampaign();
            Game.Do("click buttonHeroes");
            Item_Hero knight = Hero("Knight");

            // The skill button only asks: the level stays at 0 until Accept.
            Click(knight.buttonSkillUp);
            Assert.Equal(Localization.Get("Skill_Header_ArmyArmor"), DialogHeader());
            Assert.Equal(new[] { "ViewPanel_Navigator", "ViewPanel_DialogBox" }, Shown());
            Assert.Equal(0, Common.Heroes.GetItem("Knight").sidCurrentSkill.value);

            Game.Do("click buttonAccept");
            Assert.Equal(1, Common.Heroes.GetItem("Knight").sidCurrentSkill.value);
            // 250 spent; the first skill-up awards (all skills, army armor) pay 100 each.
            Assert.Equal(10100 - 250 + 200, Common.Wallet.sidCashCoins.value);
            Assert.Equal("Skill level 1", knight.labelSkillLevel.text);
            // Skill levels cost 250 each, so at level 1 the next level is shown at 2 × 250 = 500.
            Assert.Equal("500[Currency_Coins]", knight.labelSkillPrice.text);
            Assert.Equal(new[] { "ViewPanel_Navigator", "ViewPanel_Heroes" }, Shown());
        }

        [Fact]
        public void UpgradeWithoutTheCoinsLeadsToTheShop()
        {
            FreshCampaign();
            // 499 is one coin short of the boost's first price of 500.
            Common.Wallet.sidCashCoins.value = 499;
            Game.Do("click buttonHeroes");

            Click(Hero("Knight").buttonBoostUp);
            Assert.Equal(Localization.Get("DialogBox_Header_NoMoney"), DialogHeader());

            Game.Do("click buttonAccept");
            Assert.Equal(new[] { "ViewPanel_Navigator", "ViewPanel_Products" }, Shown());
            // Accepting the no-money dialog only opens the shop; no coins are spent and the boost
            // is not raised.
            Assert.Equal(0, Common.Heroes.GetItem("Knight").sidCurrentBoost.value);
            Assert.Equal(499, Common.Wallet.sidCashCoins.value);
        }

        [Fact]
        public void MaxedLevelDisablesItsButton()
        {
            FreshCampaign();
            Game.Do("click buttonHeroes");
            Item_Hero knight = Hero("Knight");

            // The buttons and prices are read without running a frame, so they follow the hero's
            // values as they change.
            Common.Heroes.GetItem("Knight").sidCurrentSkill.value = ModelItem_Hero.MaxSkill - 1;
            Assert.True(knight.buttonSkillUp.isEnabled);
            Common.Heroes.GetItem("Knight").sidCurrentSkill.value = ModelItem_Hero.MaxSkill;
            Common.Heroes.GetItem("Knight").sidCurrentBoost.value = ModelItem_Hero.MaxBoost;

            Assert.False(knight.buttonSkillUp.isEnabled);
            Assert.False(knight.buttonBoostUp.isEnabled);
            // A maxed level shows - as its price.
            Assert.Equal("-", knight.labelSkillPrice.text);
            Assert.Equal("-", knight.labelBoostPrice.text);
        }

        // ---- job 6: awards ----

        [Fact]
        public void AwardsShowTheirProgressAndAReachedLevelPays()
        {
            FreshCampaign();
            Game.Do("click buttonAwards");
            Item_Award coins = Award(ModelItem_Award.Counters.PlayerGotCoins);
            // One award item is shown for each award in the model.
            Assert.Equal(Hub.Awards.valueCollection.Count, UnityEngine.Object.FindObjectsOfType<Item_Award>().Length);
            Assert.Equal("Coins earned: 10100/50000", coins.labelDescription.text);
            Assert.Equal(0.2f, coins.sliderLevelProgress.value, 3);
            Assert.Equal(Color.white, coins.iconLevel1.color);
            Assert.Equal(Color.gray, coins.iconLevel2.color);

            // Level 2 (50,000 coins) pays 250 coins and a star.
            Common.PurchaseProduct.Execute((int)Model_Wallet.Currency.Coins, 39900);

            // 10,100 + 39,900 = 50,000 reaches level 2, whose 250 coins bring the wallet to
            // 50,250. The description then moves on to the next target, 200,000.
            Assert.Equal(50000 + 250, Common.Wallet.sidCashCoins.value);
            Assert.Equal(25 + 1, Common.Wallet.sidCashStars.value);
            Assert.Equal("Coins earned: 50250/200000", coins.labelDescription.text);
            Assert.Equal(Color.white, coins.iconLevel2.color);
        }

        // ---- the rules ----

        [Theory]
        [InlineData("CoinsPack_2", true, 250000, 0, 0)]
        [InlineData("StarsPack_1_Mac", true, 0, 50, 0)]
        [InlineData("Super_Pack_2", true, 300000, 300, 0)]
        [InlineData("LevelPack_1_Plus", true, 0, 0, 1)]
        [InlineData("CoinsPack_2", false, 0, 0, 0)]
        [InlineData("CoinsPack_9", true, 0, 0, 0)]
        public void PurchaseCreditsWhatItsShortCodeNames(string shortCode, bool success, int coins, int stars, int pack)
        {
            Game.Fresh();
            Game.Start("Loadscreen");   // the models, without the campaign's award items

            // The store callback is called directly: the short code names what to credit, and
            // success decides whether anything is credited.
            Hub.Store.onPurchaseProduct(shortCode, success);

            // Coins start at 0 here with no campaign gift, so the wallet shows exactly what the
            // purchase credited. A failed purchase, or an unknown code such as CoinsPack_9,
            // credits nothing.
            Assert.Equal(coins, Common.Wallet.sidCashCoins.value);
            Assert.Equal(stars, Common.Wallet.sidCashStars.value);
            Assert.Equal(pack, Common.Wallet.sidLevelPack1.value);
            // A level pack purchase sets the counters of all three level pack products.
            foreach (string name in new[] { "levelpack_1", "levelpack_1_plus", "levelpack_1_gold" })
                Assert.Equal(pack, Hub.Products.GetItem("local.jalrera." + name).sidCounter.value);
            // The coin and star awards count what each purchase credited.
            Assert.Equal(coins, Hub.Awards.GetItem("local.jalrera.playergotcoins").sidCounter.value);
            Assert.Equal(stars, Hub.Awards.GetItem("local.jalrera.playergotstars").sidCounter.value);
        }

        [Theory]
        [InlineData(false, 3, 1000)]   // skill: 250 a level
        [InlineData(true, 2, 2000)]    // boost: 500, doubled each level
        public void UpgradeSpendsThePriceOfTheNextLevel(bool boost, int level, int price)
        {
            FreshCampaign();
            ModelItem_Hero knight = Common.Heroes.GetItem("Knight");
            (boost ? knight.sidCurrentBoost : knight.sidCurrentSkill).value = level;
            // The first-level awards of upgrades are paid now, so that the upgrade pays none.
            Hub.Awards.IncCounter(boost ? ModelItem_Award.Counters.PlayerGotBoostUps_All : ModelItem_Award.Counters.PlayerGotSkillUps_All);
            Hub.Awards.IncCounter(boost ? ModelItem_Award.Counters.PlayerGotBoostUps_AA : ModelItem_Award.Counters.PlayerGotSkillUps_AA);
            // Coins are set to exactly the price, so a correct charge leaves 0. Skill at level 3
            // costs 250 × 4 = 1,000 for the next level; boost at level 2 costs 500 × 2 × 2 =
            // 2,000.
            Common.Wallet.sidCashCoins.value = price;
            Game.Do("click buttonHeroes");

            Click(boost ? Hero("Knight").buttonBoostUp : Hero("Knight").buttonSkillUp);
            Game.Do("click buttonAccept");

            Assert.Equal(0, Common.Wallet.sidCashCoins.value);
            Assert.Equal(level + 1, (boost ? knight.sidCurrentBoost : knight.sidCurrentSkill).value);
        }

        [Fact]
        public void UpgradeAcceptedAfterTheCoinsWentChargesNothing()
        {
            FreshCampaign();
            Game.Do("click buttonHeroes");

            Click(Hero("Knight").buttonSkillUp);
            // The coins drop to 249 after the dialog opens. Accept checks the price again, so
            // nothing is charged and the level stays at 0.
            Common.Wallet.sidCashCoins.value = 249;
            Game.Do("click buttonAccept");

            Assert.Equal(249, Common.Wallet.sidCashCoins.value);
            Assert.Equal(0, Common.Heroes.GetItem("Knight").sidCurrentSkill.value);
        }

        [Fact]
        public void AvailabilityRecheckOpensCompletedMissionsAndTheirNeighbours()
        {
            Relaunch(() =>
            {
                Common.Missions.GetMission(5).sidDifficulty.value = 0;
                Common.Missions.GetMission(23).sidDifficulty.value = 4;   // no neighbours
            });

            // Mission 1 is open from the start. Completing 5 opens 5 and 6 but not 4, so only the
            // mission after a completed one opens; 23 has no mission after it.
            Assert.Equal(new[] { 1, 5, 6, 23 }, Common.Missions.list.Where(m => m.availability).Select(m => m.num));
        }

        [Fact]
        public void AwardCounterCrossingLevelsPaysEachLevelOnce()
        {
            FreshCampaign();   // stars award at 25 of 50
            Game.Start("Campaign");   // loaded again: the award items of the first load are gone

            // Levels 1 (50: 100 coins) and 2 (200: 250 coins, 1 star) at once.
            Hub.Awards.IncCounter(ModelItem_Award.Counters.PlayerGotStars, 175);
            // 25 + 175 = 200 on the stars counter passes both 50 and 200, which pays 100 + 250 =
            // 350 coins and 1 star.
            Assert.Equal(10100 + 350, Common.Wallet.sidCashCoins.value);
            Assert.Equal(25 + 1, Common.Wallet.sidCashStars.value);

            // One more star crosses no further level, so nothing more is paid.
            Hub.Awards.IncCounter(ModelItem_Award.Counters.PlayerGotStars, 1);
            Assert.Equal(10100 + 350, Common.Wallet.sidCashCoins.value);
            Assert.Equal(25 + 1, Common.Wallet.sidCashStars.value);
        }
    }
}
