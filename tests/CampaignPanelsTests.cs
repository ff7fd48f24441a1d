/*
 * xUnit tests that drive the Campaign scene's panels through the host's Game helper (start a
 * scene, run frames, click or set named controls, switch the internet) and then read widget text,
 * panel state and model values. Most tests begin with Launch, which starts the Campaign fresh with
 * a chosen reachability and closes the launch gift dialog. Restart and ReloadPrefsFromFile save
 * the prefs and start the scene again, to check which values survive. Timing checks count frames
 * of the stub clock, 30 to a second, and Logged captures console output to tell whether a purchase
 * reached the store.
 */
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
            // 31 frames are just over one second of the fixed 1/30 s clock; the shop button is
            // only switched on once that poll has seen the internet.
            Game.Frames(31);                                     // the first internet poll: online
            Game.Do("click buttonShopOn", "frames 2");           // shows, signs in, store initialized

            ViewPanel_Products shop = Game.Find<ViewPanel_Products>();
            // The headers of the product items the list built. They are compared with product IDs,
            // so LevelPack_1, marked bought by its counter of 1, must be missing from the 10
            // listed.
            string[] listed = shop.itemList.GetComponentsInChildren<Item_Product>().Select(i => i.labelHeader.text).ToArray();
            Assert.Equal(10, listed.Length);
            Assert.DoesNotContain(Product("LevelPack_1").ID, listed);

            int coins = Common.Wallet.sidCashCoins.value;
            // The buy fails in this host, so the game logs OnPurchaseFailed for LevelPack_1_Plus.
            // The tuple then checks that a failed purchase changed neither that product's counter,
            // nor the level pack, nor the coins.
            string log = Logged(() => Game.Do("click buttonBuy", "frames 2"));
            Assert.Contains("ServiceStore::OnPurchaseFailed " + Product("LevelPack_1_Plus").ID, log);
            Assert.Equal((0, 0, coins), (Product("LevelPack_1_Plus").sidCounter.value, Common.Wallet.sidLevelPack1.value, Common.Wallet.sidCashCoins.value));

            // Cutting the internet and running 30 more frames lets the next poll see it. The open
            // shop must close, and the dialog reports the failed status with the shop warning
            // icon.
            Game.Do("internet off", "frames 30");
            Assert.False(shop.activeCurrent);
            Assert.Equal(Localization.Get("DialogBox_Header_InternetStatusFail"), Dialog().labelHeader.text);
            Assert.Equal("Button_ShopWarning", Dialog().spriteIcon.spriteName);
        }

        // Also issue 3's rule: Model_Options' values survive a save and reload of the prefs.
        [Fact]
        public void OptionsSlidersAndBloodToggleChangeTheOptionsWhichSurviveASaveAndReloadOfThePrefs()
        {
            Launch();
            // Sound goes to 0.25 and music to 0.5, and a single click on the blood toggle, which
            // the assert below expects to read 0 afterwards.
            Game.Do("click buttonOptions", "frames 1", "set sliderSound 0.25", "set sliderMusic 0.5", "click toggleBlood");

            Assert.Equal(new object[] { 0.25f, 0.5f, 0 }, Options());
            Assert.Equal(0.25f, AudioListener.volume);          // the navigator applies them

            // Save must come before the reload, because the reload drops the prefs held in memory
            // and only what was written out can come back.
            Util_PlayerPrefs.Save();
            ReloadPrefsFromFile();
            Game.Forget();
            Game.Start("Campaign");

            Assert.Equal(new object[] { 0.25f, 0.5f, 0 }, Options());
        }

        [Fact]
        public void ProfileRestoreSignsInAndShowsThePlayerIdAndResetAsksThenRestoresTheDefaults()
        {
            Launch();
            Game.Do("click buttonProfile", "frames 1");
            ViewPanel_Profile profile = Game.Find<ViewPanel_Profile>();
            // Reset stays disabled until Restore has signed the player in.
            Assert.False(profile.buttonReset.isEnabled);

            Game.Do("click buttonRestore", "frames 2");
            Assert.True(GS.Authenticated);
            Assert.Equal(GS.GSPlatform.UserId, profile.labelPlayerID.text);
            Assert.True(profile.buttonReset.isEnabled);

            Common.Heroes.currentHero.sidCurrentSkill.value = 3;
            // Reset only opens a confirmation, so the skill value of 3 set just above must still
            // be there after the click.
            Game.Do("click buttonReset", "frames 1");
            Assert.Equal(Localization.Get("DialogBox_Header_GameProgressReset"), Dialog().labelHeader.text);
            Assert.Equal(3, Common.Heroes.currentHero.sidCurrentSkill.value);

            Game.Do("click buttonAccept", "frames 1");
            // A Unity Object reads as false once it is destroyed, so the panel reference taken
            // before Accept shows that the scene was built again. The skill back at 0 shows that
            // the defaults were restored.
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

            // 60 more frames (2 s, 3 s in all) finish the fade-in, and alpha stays at 1 while the
            // credits scroll.
            Game.Frames(60);
            Assert.Equal(1f, credits.alpha);                     // scrolling

            // Leaving through the map button and running 2 s more brings alpha to 0, so the
            // credits stop once their panel is hidden.
            Game.Do("click buttonMap", "frames 60");
            Assert.Equal(0f, credits.alpha);
        }

        [Fact]
        public void NotesListShowsOnItsLayout()
        {
            Launch();
            Game.Do("click buttonInfo", "frames 1");

            Item_Note[] items = Game.Find<ViewPanel_Notes>().itemList.GetComponentsInChildren<Item_Note>();
            // The order matters: the three note texts must appear in exactly this sequence, and
            // the third item, the war energy note, carries the marauder icon.
            Assert.Equal(new[] { Localization.Get("NoteText_SkillArmyArmor"), Localization.Get("NoteText_SkillBuildingArmor"), Localization.Get("NoteText_SkillWarEnergy") }, items.Select(i => i.labelText1.text));
            Assert.Equal("Icon_HeroSkill_Marauder", items[2].spriteIcon2.spriteName);
        }

        // The level pack dialog of the navigator's Play on mission 22: Accept and Reject, a handler.
        [Theory]
        [InlineData("buttonAccept", Layout_Name.Campaign_Products)]   // the handler's layout wins
        [InlineData("buttonReject", Layout_Name.Campaign_Map)]        // the dialog's next layout
        public void DialogBoxShowsWhatWasSetAndItsButtonLeadsToItsNextLayoutThenItsHandler(string button, Layout_Name shown)
        {
            Launch();
            // Mission 22 is played without the level pack, so Play opens the level pack dialog
            // instead of loading the mission.
            Common.Missions.currMissionNum = 22;
            Game.Do("click buttonPlay", "frames 1");

            ViewPanel_DialogBox dialog = Dialog();
            Assert.Equal((Localization.Get("DialogBox_Header_LevelPack_1"), Localization.Get("DialogBox_Message_LevelPack_1"), "Button_CoinsPack_4"), (dialog.labelHeader.text, dialog.labelMessage.text, dialog.spriteIcon.spriteName));
            // Only Accept and Reject are active; Verify is hidden.
            Assert.Equal(new[] { true, true, false }, new[] { dialog.buttonAccept, dialog.buttonReject, dialog.buttonVerify }.Select(b => b.gameObject.activeInHierarchy));

            Game.Do("click " + button, "frames 1");
            // Either button closes the dialog. Accept ends on the shop because its handler runs
            // after the dialog has moved to its own next layout, the map, which is where Reject
            // stays.
            Assert.False(dialog.activeCurrent);
            Assert.Equal(shown, Common.SwitchLayout.currLayout);
            Assert.Equal(shown == Layout_Name.Campaign_Products, Game.Find<ViewPanel_Products>().activeCurrent);
        }

        // ---- rules ----

        [Theory]
        [InlineData(false, true)]    // offline, store initialized
        [InlineData(true, false)]    // online, store not yet initialized
        public void BuyDoesNotReachTheStoreUnlessOnlineWithAnInitializedStore(bool online, bool initialized)
        {
            // Reachability is set before the scene starts, and the 31 frames that follow let the
            // first poll read it.
            Launch(online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
            Game.Frames(31);
            // The shop is shown directly, because offline the navigator's shop button is switched
            // off.
            Common.SwitchLayout.Show(Layout_Name.Campaign_Products);    // offline the shop is reached through dialogs
            if (initialized) Game.Frames(2);
            // Each precondition is checked before the click: online as set, GS.Available true in
            // both rows, and the store initialized only when the two extra frames ran.
            Assert.Equal((online, true, initialized), (global::MiroLor.MiroLor.internetPossiblyAvailable, GS.Available, global::MiroLor.MiroLor.Store.isInitialized));

            string log = Logged(() => Game.Do("click buttonBuy", "frames 2"));
            // No OnPurchaseFailed in the log means the buy never reached the store, unlike the
            // online, initialized shop in the first test.
            Assert.DoesNotContain("OnPurchaseFailed", log);
        }

        [Theory]
        [InlineData(690, 0.45f, 0.55f)]    // 23 s: 1 s into the 2 s fade-out
        [InlineData(735, 0.2f, 0.3f)]      // 24.5 s: looped, fading in again
        public void AuthorsFadeOutAfterScrollingThenLoop(int frames, float low, float high)
        {
            Launch();
            Game.Do("click buttonAuthors", "frames " + frames);
            // At 30 frames a second, 690 frames are 23 s and 735 frames are 24.5 s; the range
            // allows 0.05 either side of the expected alpha.
            Assert.InRange(Game.Find<ViewPanel_Authors>().panelScrollView.panel.alpha, low, high);
        }

        [Fact]
        public void SwitchLayoutKeepsOneStepOfBackAndForwardHistory()
        {
            Launch();
            Command_SwitchLayout layouts = Common.SwitchLayout;
            // The test starts from the map, so Map becomes the previous layout.
            layouts.Show(Layout_Name.Campaign_Heroes);

            layouts.ShowPrev();
            Assert.Equal((Layout_Name.Campaign_Map, Layout_Name.Campaign_Heroes), (layouts.currLayout, layouts.nextLayout));
            // A second ShowPrev has no earlier step to go back to, so it stays on the map.
            layouts.ShowPrev();                                  // only one step back
            Assert.Equal(Layout_Name.Campaign_Map, layouts.currLayout);

            layouts.ShowNext();
            Assert.Equal((Layout_Name.Campaign_Heroes, Layout_Name.Campaign_Map), (layouts.currLayout, layouts.prevLayout));
            Assert.True(Game.Find<ViewPanel_Heroes>().activeCurrent);

            layouts.ShowPrev();
            // ShowPrev returns to Map with Heroes as the next step. Show(Awards) then clears that
            // step, so the ShowNext that follows leaves Awards in place.
            layouts.Show(Layout_Name.Campaign_Awards);           // a new layout drops the forward step
            layouts.ShowNext();
            Assert.Equal(Layout_Name.Campaign_Awards, layouts.currLayout);
        }

        [Fact]
        public void TamperedCounterReadsAsItsDefault()
        {
            Launch();
            Product("LevelPack_1").sidCounter.value = 1;
            Restart();
            Assert.Equal(1, Product("LevelPack_1").sidCounter.value);    // signed by the game: kept

            // The value is written straight to PlayerPrefs, so it no longer matches what the game
            // signed. On the next start the check fails and the counter falls back to its default
            // of 0.
            PlayerPrefs.SetInt("Product_LevelPack_1.Counter", 5);        // changed behind Util_PlayerPrefsMD5
            Restart();
            Assert.Equal(0, Product("LevelPack_1").sidCounter.value);
        }

        [Fact]
        public void MaxValueNeverLowersAValue()
        {
            Launch();
            ServerIData pack = Common.Wallet.sidLevelPack1;
            pack.value = 2;
            int changes = 0;
            // Counts the wallet's change events, to show that MaxValue raises one only when the
            // value actually rises.
            Common.Wallet.onChange += () => changes++;

            // 1 is below 2, so the value is kept and no event fires; 3 is above 2, so the value
            // becomes 3 and exactly one event fires.
            pack.MaxValue(1);
            Assert.Equal((2, 0), (pack.value, changes));
            pack.MaxValue(3);
            Assert.Equal((3, 1), (pack.value, changes));
        }

        // The panels of a scene loaded again remove their listeners from MiroLor.internetStatus as
        // they free themselves, so the old ones are no longer called.
        [Fact]
        public void RemovedSignalListenerIsNoLongerCalled()
        {
            Launch();
            // GetInvocationList needs a delegate that is not null, so the launch must already have
            // added at least one listener.
            int listeners = global::MiroLor.MiroLor.internetStatus.Listener.GetInvocationList().Length;
            Game.Start("Campaign");
            // Equal counts mean the panels freed by the reload removed as many listeners as the
            // new panels added.
            Assert.Equal(listeners, global::MiroLor.MiroLor.internetStatus.Listener.GetInvocationList().Length);
        }

        // ---- helpers ----

        // A first start of the Campaign with the launch gift dialog closed (the map shows).
        static void Launch(NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            Game.Fresh();
            // Reachability is set before Start, so the scene's first internet poll reads it.
            Application.internetReachability = reachability;
            Game.Start("Campaign");
            // One frame lets the gift dialog appear before Verify closes it.
            Game.Do("frames 1", "click buttonVerify", "frames 1");
        }

        static void Restart()
        {
            // Saving comes before Forget, so the next start reads the values the test set.
            Util_PlayerPrefs.Save();
            Game.Forget();
            Game.Start("Campaign");
        }

        static ModelItem_Product Product(string name)
        {
            // An ID is the bundle identifier, a dot and the lower-cased name. For example,
            // LevelPack_1 looks up the bundle identifier followed by .levelpack_1.
            return global::MiroLor.MiroLor.Products.GetItem(Application.bundleIdentifier + "." + name.ToLower());
        }

        static object[] Options()
        {
            // The values are boxed as objects, so Assert.Equal also compares their types: the
            // blood switch must be an int 0, and the volumes must be floats.
            return new object[] { Common.Options.soundVolume.value, Common.Options.musicVolume.value, Common.Options.bloodSwitch.value };
        }

        static ViewPanel_DialogBox Dialog() { return Game.Find<ViewPanel_DialogBox>(); }

        // What the game logs while running.
        static string Logged(Action run)
        {
            // The finally restores the previous writer even if run throws, so output from later
            // tests is not swallowed into this log.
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
            // If the field is missing or renamed, GetField returns null and SetValue throws a
            // NullReferenceException.
            typeof(PlayerPrefs).GetField("values", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }
}
