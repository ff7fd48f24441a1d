/*
 * Covers the game's services in the Campaign scene against a local GameSparks server. These
 * include device sign-in from the shop, cloud copies of player prefs (put, get, merge, delete,
 * profile reset), the store and its receipt buffer, achievement reports to a stub social platform,
 * localization and internet status. Launch brings the campaign to a settled state, SignIn opens
 * the shop to authenticate, and Restart saves prefs and drops the game's and GameSparks' session
 * to model a new run. Cloud reads the server's saved prefs, and SetCloud writes them as another
 * device would. Tests that change platform statics put them back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Core;
using MiroLor;
using MiroLor.JalreRa;
using MiroLor.JalreRa.Campaign;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using Xunit;
using Hub = MiroLor.MiroLor;

namespace JalreRa.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void SignIn_ShopShownSignsDeviceInInitializesStoreAndMergesPrefs()
        {
            Game.Fresh();
            Launch();
            // GameSparks is reachable, but nobody is signed in until the shop opens.
            Assert.True(GS.Available);
            Assert.False(GS.Authenticated);

            Game.Do("click buttonShopOn", "frames 1");

            Assert.True(GS.Authenticated);
            Assert.True(Hub.Store.isInitialized);
            Assert.Equal(1, Hub.Cloud.authDone.value);
            Assert.Equal(0, Hub.Cloud.authWait.value);
            // Two more frames let the prefs merge answer, after which the cloud copy holds the
            // local coin count.
            Game.Frames(2);
            Assert.Equal(Common.Wallet.sidCashCoins.value, Cloud().GetInt("Wallet.CashCoins"));
        }

        [Fact]
        public void CloudPrefs_RestartKeepsWhatWasSynced()
        {
            Game.Fresh();
            Launch();
            SignIn();
            string player = GS.GSPlatform.UserId;
            int coins = Common.Wallet.sidCashCoins.value;
            // Coins spent while signed in reach the cloud copy, so the next sign-in's merge keeps them spent.
            Game.Do("click buttonHeroes", "frames 1", "click buttonSkillUp", "frames 1", "click buttonAccept", "frames 1");
            // The skill upgrade costs coins, and the lower count is what must survive the restart.
            Assert.True(Common.Wallet.sidCashCoins.value < coins);
            coins = Common.Wallet.sidCashCoins.value;

            Restart();
            SignIn();

            // The device id is the same after the restart, so the cloud copy found belongs to the
            // same player.
            Assert.Equal(player, GS.GSPlatform.UserId);
            Assert.Equal(coins, Common.Wallet.sidCashCoins.value);
        }

        [Fact]
        public void CloudPrefs_PutSendsAllGetLoadsUniKeepsHigherDelRemoves()
        {
            Game.Fresh();
            Launch();
            SignIn();
            int coins = Common.Wallet.sidCashCoins.value;
            // Right after sign-in, the cloud copy holds ServerIData.onPutPlayerPrefsCounter
            // entries.
            Assert.Equal(ServerIData.onPutPlayerPrefsCounter, Cloud().BaseData.Count);

            Common.Wallet.sidCashStars.value = 7;
            SetCloud("Wallet.CashStars", 3);
            // Put overwrites the cloud value 3 with the local value 7.
            Hub.Cloud.PutPlayerPrefs();
            Game.Frames(1);
            Assert.Equal(7, Cloud().GetInt("Wallet.CashStars"));

            SetCloud("Wallet.CashStars", 9);
            // Get overwrites the local value with the cloud value 9.
            Hub.Cloud.GetPlayerPrefs();
            Game.Frames(1);
            Assert.Equal(9, Common.Wallet.sidCashStars.value);

            SetCloud("Wallet.CashStars", 2);
            SetCloud("Wallet.CashCoins", coins + 5);
            // The merge keeps the higher value for each key: the local 9 stars beat the cloud 2
            // and stay in the cloud, and the cloud's coins plus 5 beat the local coins and are
            // loaded. It takes two frames.
            Hub.Cloud.UniPlayerPrefs();
            Game.Frames(2);
            Assert.Equal(9, Cloud().GetInt("Wallet.CashStars"));
            Assert.Equal(coins + 5, Common.Wallet.sidCashCoins.value);

            Hub.Cloud.DelPlayerPrefs();
            Game.Frames(1);
            // Delete removes the whole saved prefs object, so Cloud returns null.
            Assert.Null(Cloud());
        }

        [Fact]
        public void CloudPrefs_ProfileResetRestoresDefaultsThenOwnedProducts()
        {
            Game.Fresh();
            Launch();
            SignIn();
            ModelItem_Hero hero = Common.Heroes.valueCollection.First();
            hero.sidCurrentSkill.value = 3;
            // These server-owned goods are what the reset restores after the defaults: one level
            // pack and two stars packs.
            GSLocalServer.AddVirtualGood("LevelPack_1");
            GSLocalServer.AddVirtualGood("StarsPack_1", 2);

            Common.SwitchLayout.Show(Layout_Name.Common_Profile);
            Game.Do("frames 1", "click buttonReset", "frames 1", "click buttonAccept", "frames 3");

            // The hero's skill is back at its default of 0 in the cloud copy.
            Assert.Equal(0, Cloud().GetInt("Hero_" + hero.name + ".CurrentSkill"));
            Assert.Equal(1, Common.Wallet.sidLevelPack1.value);
            Assert.True(Hub.Products.GetItem("local.jalrera.levelpack_1").purchased);
            // The relaunch's gift (its flag reset too) and each owned stars pack.
            Assert.Equal(25 + 2 * 50, Common.Wallet.sidCashStars.value);
        }

        // A purchase answered unpaid is the shop's job test (CampaignPanelsTests); here the store
        // is paid and GameSparks refuses the receipt.
        [Fact]
        public void Store_ProductsGetStoreTextAndUnverifiedPurchasesCreditNothing()
        {
            Game.Fresh();
            Launch();
            ModelItem_Product pack = Hub.Products.GetItem("local.jalrera.coinspack_1");
            Hub.Store.Buy(pack);                                 // before initialization: ignored
            SignIn();

            int coins = Common.Wallet.sidCashCoins.value;
            // The stub store now answers purchases as paid, so the refusal comes from the receipt
            // check.
            UnityPurchasing.paid = true;
            string refused = Log(() => { Hub.Store.Buy(pack); Game.Frames(2); });

            // The purchase reaches ProcessPurchase, yet neither the coins nor the product's
            // counter change.
            Assert.Contains("ProcessPurchase local.jalrera.coinspack_1", refused);
            Assert.Equal(coins, Common.Wallet.sidCashCoins.value);
            Assert.Equal(0, pack.sidCounter.value);
        }

        [Fact]
        public void Store_TransactionIdsBufferKeepsEachReceiptOnceAcrossLoads()
        {
            Game.Fresh();
            // The saved list names t0, but no receipt is stored for it.
            PlayerPrefs.SetString("ServiceStore.TransactionIDs", "{\"list\":[\"t0\"]}");

            var buffer = new IServiceStore.BufferReceiptes();
            // The listed t0 has no stored receipt, so Get yields nothing, and t0 is absent from
            // the list saved below.
            Assert.Empty(buffer.Get());
            buffer.Add("t1", "r1");
            // A second add under t1 still leaves a single entry for it.
            buffer.Add("t1", "again");
            buffer.Add("t2", "r2");
            buffer.Rem("t1");
            // Removing an id that was never added changes nothing.
            buffer.Rem("t9");

            Assert.Equal(new[] { "r2" }, buffer.Get());
            Assert.Equal("{\"list\":[\"t2\"]}", PlayerPrefs.GetString("ServiceStore.TransactionIDs"));
            // Removing an id also deletes its per-id receipt key.
            Assert.False(PlayerPrefs.HasKey("ServiceStore.TransactionIDs.t1"));
            // A new buffer reads the same receipts back from prefs.
            Assert.Equal(new[] { "r2" }, new IServiceStore.BufferReceiptes().Get());
        }

        [Fact]
        public void Achievements_ProgressReportedOnlyWhenSignedInAndNotInEditor()
        {
            Game.Fresh();
            var platform = new Platform();
            // The stub replaces Social.Active for this test only and is cleared in finally.
            Social.Active = platform;
            try
            {
                Game.Start("Campaign");
                Game.Frames(1);

                // 2%, 4%, 6% of the award: signed out, signed in, in the editor.
                Hub.Awards.IncCounter(ModelItem_Award.Counters.PlayerGotCoins, 100000);
                platform.signedIn = true;
                Hub.Awards.IncCounter(ModelItem_Award.Counters.PlayerGotCoins, 100000);
                Application.isEditor = true;
                Hub.Awards.IncCounter(ModelItem_Award.Counters.PlayerGotCoins, 100000);

                // Only the middle call, made while signed in and outside the editor, is reported,
                // with the award's running progress of 4.
                Assert.Equal(new[] { "local.jalrera.playergotcoins 4" }, platform.reports);
            }
            finally
            {
                Social.Active = null;
                Application.isEditor = false;
            }
        }

        [Fact]
        public void Localization_LanguageFromSystemAndTextByKey()
        {
            Game.Fresh();
            Game.Start("Campaign");
            Game.Frames(1);

            Assert.Equal("English", Localization.language);
            // The award description fills the star counts into the English text.
            Assert.Equal("Stars earned: 25/50", Hub.Awards.GetItem("local.jalrera.playergotstars").descriptionText);
        }

        [Theory]
        [InlineData(SystemLanguage.Ukrainian, "Russian")]
        [InlineData(SystemLanguage.ChineseTraditional, "Chinese")]
        public void Localization_SystemLanguageMapsToGameLanguage(SystemLanguage system, string language)
        {
            Game.Fresh();
            // The system language is set before the scene starts: Ukrainian maps to Russian and
            // Traditional Chinese to Chinese.
            Application.systemLanguage = system;
            try
            {
                Game.Start("Campaign");
                Assert.Equal(language, Localization.language);
            }
            finally
            {
                Application.systemLanguage = SystemLanguage.English;
                // Both are put back because the chosen language stays on the static Localization
                // class.
                Localization.language = "English";
            }
        }

        [Fact]
        public void InternetStatus_EachChangeDispatchedOnce()
        {
            Game.Fresh();
            var seen = new List<bool>();
            Action<bool> listener = seen.Add;
            Hub.internetStatus.Listener += listener;
            try
            {
                Application.internetReachability = NetworkReachability.NotReachable;
                Game.Start("Campaign");
                Game.Frames(40);
                // The network is still unreachable after 40 frames, so no change has been
                // dispatched.
                Assert.Empty(seen);

                Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
                Game.Frames(60);
                Application.internetReachability = NetworkReachability.NotReachable;
                Game.Frames(60);

                // Each change is dispatched once, in order: reachable, then unreachable.
                Assert.Equal(new[] { true, false }, seen);
            }
            finally
            {
                Hub.internetStatus.Listener -= listener;
            }
        }

        // The campaign as a player finds it: the first launch's gift dialog closed and the first
        // internet poll (one second) done.
        static void Launch()
        {
            Game.Start("Campaign");
            // Two frames bring up the gift dialog, the Verify click closes it, and 31 frames cover
            // the first internet poll.
            Game.Do("frames 2", "click buttonVerify", "frames 31");
        }

        // Opening the shop signs the device in (Cloud.Authentication); the merge's answers follow.
        static void SignIn()
        {
            // Three frames cover the sign-in and the merge answers that follow it.
            Game.Do("click buttonShopOn", "frames 3");
        }

        // A new run of the game on this device: prefs saved and kept, the game's singletons and
        // GameSparks' session gone, the server's players read back from its file.
        static void Restart()
        {
            // Prefs are saved before forgetting so the new run reads them.
            PlayerPrefs.Save();
            Game.Forget();
            GSLocalServer.Restart();
            Launch();
        }

        /// <summary>
        /// Returns null when the server holds no prefs object, as after a delete.
        /// </summary>
        static GSData Cloud() { return GSLocalServer.GetSavedData("PlayerPrefs"); }

        // The cloud copy changed from elsewhere (another device of the player's).
        static void SetCloud(string key, int value)
        {
            // Written to the local server as a PlayerPrefs_Put log event; its answer is ignored.
            new GameSparks.Api.Requests.LogEventRequest().SetEventKey("PlayerPrefs_Put").SetEventAttribute(key, value).Send(r => { });
        }

        static string Log(Action run)
        {
            var log = new StringWriter();
            TextWriter console = Console.Out;
            // Console output is captured while run executes and restored even if run throws.
            Console.SetOut(log);
            try { run(); }
            finally { Console.SetOut(console); }
            return log.ToString();
        }

        // A social platform that the player may be signed in to; it keeps what is reported.
        class Platform : ISocialPlatform, ILocalUser
        {
            public bool signedIn;
            public readonly List<string> reports = new List<string>();

            public ILocalUser localUser { get { return this; } }
            /// <summary>
            /// Each report is recorded as the id and progress, and the callback reports success.
            /// </summary>
            public void ReportProgress(string id, double progress, Action<bool> callback) { reports.Add(id + " " + progress); callback(true); }
            public void LoadAchievements(Action<IAchievement[]> callback) { callback(new IAchievement[0]); }
            public void ShowAchievementsUI() { }
            public void ShowLeaderboardUI() { }

            public bool authenticated { get { return signedIn; } }
            /// <summary>
            /// Sign-in succeeds only while signedIn is set.
            /// </summary>
            public void Authenticate(Action<bool> callback) { callback(signedIn); }
            public string userName { get { return "player"; } }
            public string id { get { return "1"; } }
            public Texture2D image { get { return null; } }
        }
    }
}
