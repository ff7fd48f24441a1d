using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameSparks.Core;
using MiroLor;
using MiroLor.JalreRa;
using MiroLor.JalreRa.Campaign;
using UnityEngine;
using Xunit;

namespace JalreRa.Tests
{
    /// <summary>
    /// Issue 6, jobs 7-12 (the Campaign panels: shop, options, profile, authors, notes, dialog box)
    /// and the rules of issue 3 they rest on.
    /// </summary>
    public class CampaignPanelsTests
    {
        // ---- jobs ----

        [Fact]
        public void ShopListsUnboughtProductsBuyIsDeclinedAndGoingOfflineClosesIt()
        {
            Launch();
            Product("LevelPack_1").sidCounter.value = 1;
            Game.Start("Campaign");
            Game.Frames(31);                                     // the first internet poll: online
            Game.Do("click buttonShopOn", "frames 2");           // shows, signs in, store initialized

            ViewPanel_Products shop = Game.Find<ViewPanel_Products>();
            string[] listed = shop.itemList.GetComponentsInChildren<Item_Product>().Select(i => i.labelHeader.text).ToArray();
            Assert.Equal(10, listed.Length);
            Assert.DoesNotContain(Product("LevelPack_1").ID, listed);

            int coins = Common.Wallet.sidCashCoins.value;
            string log = Logged(() => Game.Do("click buttonBuy", "frames 2"));
            Assert.Contains("ServiceStore::OnPurchaseFailed " + Product("LevelPack_1_Plus").ID, log);
            Assert.Equal((0, 0, coins), (Product("LevelPack_1_Plus").sidCounter.value, Common.Wallet.sidLevelPack1.value, Common.Wallet.sidCashCoins.value));

            Application.internetReachability = NetworkReachability.NotReachable;
            Game.Frames(30);
            Assert.False(shop.activeCurrent);
            Assert.Equal("DialogBox_Header_InternetStatusFail", Dialog().labelHeader.text);
            Assert.Equal("Button_ShopWarning", Dialog().spriteIcon.spriteName);
        }

        [Fact]
        public void OptionsSlidersAndBloodToggleChangeTheOptionsWhichSurviveARestart()
        {
            Launch();
            Game.Do("click buttonOptions", "frames 1", "set sliderSound 0.25", "set sliderMusic 0.5", "click toggleBlood");

            Assert.Equal(0.25f, Common.Options.soundVolume.value);
            Assert.Equal(0.5f, Common.Options.musicVolume.value);
            Assert.Equal(0, Common.Options.bloodSwitch.value);
            Assert.Equal(0.25f, AudioListener.volume);          // the navigator applies them

            Util_PlayerPrefs.Save();
            Game.Forget();
            Game.Start("Campaign");
            Game.Do("click buttonOptions", "frames 1");

            ViewPanel_Options options = Game.Find<ViewPanel_Options>();
            Assert.Equal(new object[] { 0.25f, 0.5f, 0 }, new object[] { Common.Options.soundVolume.value, Common.Options.musicVolume.value, Common.Options.bloodSwitch.value });
            Assert.Equal(new object[] { 0.25f, 0.5f, false }, new object[] { options.sliderSound.value, options.sliderMusic.value, options.toggleBlood.value });
        }

        [Fact]
        public void ProfileRestoreSignsInAndShowsThePlayerIdAndResetAsksThenRestoresTheDefaults()
        {
            Launch();
            Game.Do("click buttonProfile", "frames 1");
            ViewPanel_Profile profile = Game.Find<ViewPanel_Profile>();
            Assert.False(profile.buttonReset.isEnabled);

            Game.Do("click buttonRestore", "frames 2");
            Assert.True(GS.Authenticated);
            Assert.Equal(GS.GSPlatform.UserId, profile.labelPlayerID.text);
            Assert.True(profile.buttonReset.isEnabled);

            Common.Heroes.currentHero.sidCurrentSkill.value = 3;
            Game.Do("click buttonReset", "frames 1");
            Assert.Equal("DialogBox_Header_GameProgressReset", Dialog().labelHeader.text);
            Assert.Equal(3, Common.Heroes.currentHero.sidCurrentSkill.value);

            Game.Do("click buttonAccept", "frames 1");
            Assert.False(profile);                               // the scene was loaded again
            Assert.Equal("Campaign", Game.Scene);
            Assert.Equal(0, Common.Heroes.currentHero.sidCurrentSkill.value);
        }

        [Fact]
        public void AuthorsFadeInAndScrollWhileShownAndStopOnceHidden()
        {
            Launch();
            Game.Do("click buttonAuthors", "frames 30");
            UIPanel credits = Game.Find<ViewPanel_Authors>().panelScrollView.panel;
            Assert.Equal(0.5f, credits.alpha, 2);                // 1 s into the 2 s fade-in

            Game.Frames(60);
            Assert.Equal(1f, credits.alpha);                     // scrolling

            Game.Do("click buttonMap", "frames 60");
            Assert.False(Game.Find<ViewPanel_Authors>().activeCurrent);
            Assert.Equal(0f, credits.alpha);
        }

        [Fact]
        public void NotesListShowsOnItsLayout()
        {
            Launch();
            Game.Do("click buttonInfo", "frames 1");

            ViewPanel_Notes notes = Game.Find<ViewPanel_Notes>();
            Assert.True(notes.activeCurrent);
            Item_Note[] items = notes.itemList.GetComponentsInChildren<Item_Note>();
            Assert.Equal(new[] { "NoteText_SkillArmyArmor", "NoteText_SkillBuildingArmor", "NoteText_SkillWarEnergy" }, items.Select(i => i.labelText1.text));
            Assert.Equal("Icon_HeroSkill_Marauder", items[2].spriteIcon2.spriteName);

            Game.Do("click buttonMap", "frames 1");
            Assert.False(notes.activeCurrent);
        }

        [Fact]
        public void DialogBoxShowsWhatWasSetAndItsButtonLeadsToTheNextLayout()
        {
            Game.Fresh();
            Game.Start("Campaign");
            Game.Frames(1);

            ViewPanel_DialogBox dialog = Dialog();
            Assert.True(dialog.activeCurrent);
            Assert.Equal("DialogBox_Header_SpecialGift", dialog.labelHeader.text);
            Assert.Equal("DialogBox_Message_SpecialGift", dialog.labelMessage.text);
            Assert.Equal("Button_Stats", dialog.spriteIcon.spriteName);
            Assert.Equal(new[] { false, false, true }, new[] { dialog.buttonAccept, dialog.buttonReject, dialog.buttonVerify }.Select(b => b.gameObject.activeInHierarchy));

            Game.Do("click buttonVerify", "frames 1");
            Assert.False(dialog.activeCurrent);
            Assert.True(Game.Find<ViewPanel_Map>().activeCurrent);
        }

        // ---- rules ----

        [Theory]
        [InlineData(false, true)]    // offline, store initialized
        [InlineData(true, false)]    // online, store not yet initialized
        public void BuyDoesNotReachTheStoreUnlessOnlineWithAnInitializedStore(bool online, bool initialized)
        {
            Launch(online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
            Game.Frames(31);
            Common.SwitchLayout.Show(Layout_Name.Campaign_Products);    // offline the shop is reached through dialogs
            if (initialized) Game.Frames(2);
            Assert.Equal((online, true, initialized), (global::MiroLor.MiroLor.internetPossiblyAvailable, GS.Available, global::MiroLor.MiroLor.Store.isInitialized));

            string log = Logged(() => Game.Do("click buttonBuy", "frames 2"));
            Assert.DoesNotContain("OnPurchaseFailed", log);
        }

        [Theory]
        [InlineData("buttonAccept", Layout_Name.Campaign_Products)]   // the handler's layout wins
        [InlineData("buttonReject", Layout_Name.Campaign_Map)]        // the dialog's next layout
        public void DialogButtonLeadsToItsNextLayoutThenItsHandler(string button, Layout_Name shown)
        {
            Launch();
            Common.Missions.currMissionNum = 22;
            Game.Do("click buttonPlay", "frames 1");
            Assert.Equal("DialogBox_Header_LevelPack_1", Dialog().labelHeader.text);
            Assert.True(Dialog().buttonReject.gameObject.activeInHierarchy);

            Game.Do("click " + button, "frames 1");
            Assert.False(Dialog().activeCurrent);
            Assert.Equal(shown, Common.SwitchLayout.currLayout);
            Assert.Equal(shown == Layout_Name.Campaign_Products, Game.Find<ViewPanel_Products>().activeCurrent);
            Assert.Equal("Campaign", Game.Scene);
        }

        [Theory]
        [InlineData(690, 0.45f, 0.55f)]    // 23 s: 1 s into the 2 s fade-out
        [InlineData(735, 0.2f, 0.3f)]      // 24.5 s: looped, fading in again
        public void AuthorsFadeOutAfterScrollingThenLoop(int frames, float low, float high)
        {
            Launch();
            Game.Do("click buttonAuthors", "frames " + frames);
            Assert.InRange(Game.Find<ViewPanel_Authors>().panelScrollView.panel.alpha, low, high);
        }

        [Fact]
        public void SwitchLayoutKeepsOneStepOfBackAndForwardHistory()
        {
            Launch();
            Command_SwitchLayout layouts = Common.SwitchLayout;
            layouts.Show(Layout_Name.Campaign_Heroes);

            layouts.ShowPrev();
            Assert.Equal((Layout_Name.Campaign_Map, Layout_Name.Campaign_Heroes), (layouts.currLayout, layouts.nextLayout));
            layouts.ShowPrev();                                  // only one step back
            Assert.Equal(Layout_Name.Campaign_Map, layouts.currLayout);

            layouts.ShowNext();
            Assert.Equal((Layout_Name.Campaign_Heroes, Layout_Name.Campaign_Map), (layouts.currLayout, layouts.prevLayout));
            Assert.True(Game.Find<ViewPanel_Heroes>().activeCurrent);

            layouts.ShowPrev();
            layouts.Show(Layout_Name.Campaign_Awards);           // a new layout drops the forward step
            layouts.ShowNext();
            Assert.Equal(Layout_Name.Campaign_Awards, layouts.currLayout);
        }

        [Fact]
        public void OptionsSurviveASaveAndReloadOfThePrefs()
        {
            Launch();
            Common.Options.soundVolume.value = 0f;
            Common.Options.musicVolume.value = 0.3f;
            Common.Options.bloodSwitch.value = 0;
            Util_PlayerPrefs.Save();

            ReloadPrefsFromFile();
            Game.Forget();

            Model_Options options = Model_Options.instance;
            Assert.Equal(new object[] { 0f, 0.3f, 0 }, new object[] { options.soundVolume.value, options.musicVolume.value, options.bloodSwitch.value });
        }

        [Theory]
        [InlineData("Product")]
        [InlineData("Award")]
        public void TamperedCounterReadsAsItsDefault(string kind)
        {
            Launch();
            string key = kind == "Product" ? "Product_LevelPack_1.Counter" : "Award_PlayerPassedMissions_All.Counter";
            Counter(kind).value = 1;
            Restart();
            Assert.Equal(1, Counter(kind).value);                // signed by the game: kept

            PlayerPrefs.SetInt(key, 5);                          // changed behind Util_PlayerPrefsMD5
            Restart();
            Assert.Equal(0, Counter(kind).value);
        }

        [Fact]
        public void MaxValueNeverLowersAValue()
        {
            Launch();
            ServerIData pack = Common.Wallet.sidLevelPack1;
            pack.value = 2;
            int changes = 0;
            Common.Wallet.onChange += () => changes++;

            pack.MaxValue(1);
            Assert.Equal((2, 0), (pack.value, changes));
            pack.MaxValue(3);
            Assert.Equal((3, 1), (pack.value, changes));

            Common.Options.bloodSwitch.MaxValue(0);
            Assert.Equal(1, Common.Options.bloodSwitch.value);
        }

        [Fact]
        public void RemovedSignalListenerIsNoLongerCalled()
        {
            Launch();
            int listeners = global::MiroLor.MiroLor.internetStatus.Listener.GetInvocationList().Length;
            Game.Start("Campaign");                              // the old panels free themselves
            Assert.Equal(listeners, global::MiroLor.MiroLor.internetStatus.Listener.GetInvocationList().Length);

            int calls = 0;
            Action<bool> listener = online => calls++;
            global::MiroLor.MiroLor.internetStatus.Listener += listener;
            global::MiroLor.MiroLor.internetStatus.Dispatch(true);
            global::MiroLor.MiroLor.internetStatus.Listener -= listener;
            global::MiroLor.MiroLor.internetStatus.Dispatch(true);
            Assert.Equal(1, calls);
        }

        // ---- helpers ----

        // A first start of the Campaign with the launch gift dialog closed (the map shows).
        static void Launch(NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            Game.Fresh();
            Application.internetReachability = reachability;
            Game.Start("Campaign");
            Game.Do("frames 1", "click buttonVerify", "frames 1");
        }

        static void Restart()
        {
            Util_PlayerPrefs.Save();
            Game.Forget();
            Game.Start("Campaign");
        }

        static ModelItem_Product Product(string name)
        {
            return global::MiroLor.MiroLor.Products.GetItem(Application.bundleIdentifier + "." + name.ToLower());
        }

        static ServerIData Counter(string kind)
        {
            return kind == "Product"
                ? Product("LevelPack_1").sidCounter
                : global::MiroLor.MiroLor.Awards.GetItem(Application.bundleIdentifier + ".playerpassedmissions_all").sidCounter;
        }

        static ViewPanel_DialogBox Dialog() { return Game.Find<ViewPanel_DialogBox>(); }

        // What the game logs while running.
        static string Logged(Action run)
        {
            TextWriter console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try { run(); }
            finally { Console.SetOut(console); }
            return log.ToString();
        }

        // Drops the engine's prefs from memory, so they are read back from the saved file.
        static void ReloadPrefsFromFile()
        {
            typeof(PlayerPrefs).GetField("values", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }
}
