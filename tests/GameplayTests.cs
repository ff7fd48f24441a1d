/*
 * Plays battles in the Gameplay scene through the Game helper and checks the level model and
 * panels after each step. Each test starts with StartMission, which resets the game, seeds Unity's
 * random generator and sets the current mission before loading the scene. After that, host
 * commands (clicks, taps, key presses, frame steps) drive the game. Small helpers read or change
 * the level model directly, so a test can arrange a board or read a counter without playing it
 * out. The first group checks the screens and flows a player sees; the second checks the rules
 * behind them: tutorials, AI choices, turrets, boost timers and rewards.
 */
using System;
using System.Globalization;
using System.Linq;
using AnimationOrTween;
using MiroLor.JalreRa;
using MiroLor.JalreRa.Gameplay;
using Xunit;

namespace JalreRa.Tests
{
    /// <summary>
    /// Issue 7: a battle in the Gameplay scene, from level start to level end, driven by the
    /// host's commands.
    /// </summary>
    public class GameplayTests
    {
        /// <summary>
        /// Each access reads Gameplay.Level again, so after a restart, a replay or a second
        /// StartMission it refers to the level that was loaded last.
        /// </summary>
        static Model_Level Level { get { return Gameplay.Level; } }

        // The Gameplay scene on that mission, as a click on the campaign map starts it.
        static void StartMission(int mission, bool tutorialsSeen = false)
        {
            // Fresh runs first because it clears the prefs and the singletons' instance fields. A
            // mission number or tutorial flag set before it would be wiped.
            Game.Fresh();
            // A fixed seed gives the same random draws on every run, so the frame counts and AI
            // outcomes asserted below stay repeatable.
            UnityEngine.Random.InitState(1);
            ModelHost_Missions.instance.currMissionNum = mission;
            // With tutorialsSeen, every tutorial is marked completed, so none opens and pauses the
            // battle. The army, AI and boost tests depend on this.
            if (tutorialsSeen)
                foreach (ModelItem_Tutorial tutorial in ModelHost_Tutorials.instance.valueCollection)
                    tutorial.sidCompleted.SetValue(1);
            Game.Start("Gameplay");
        }

        /// <summary>
        /// Single throws when no building, or more than one, has that node id, so a wrong node
        /// number fails the test at once.
        /// </summary>
        static LevelVO_Building AtNode(int node) { return Level.listOfBuildings.Single(b => b.nodeID == node); }

        // A touch on the battlefield at the building (the camera maps screen to world 1:1).
        static string Tap(LevelVO_Building building)
        {
            // Invariant culture writes the coordinates with a '.' decimal point. A comma would be
            // mistaken for part of the argument text on some locales.
            return string.Format(CultureInfo.InvariantCulture, "tap rootInput {0} {1}", building.position.x, building.position.y);
        }

        /// <summary>
        /// Checks done before each single frame, so it stops as soon as the condition holds and
        /// never runs more than frames frames. It returns quietly at the limit; the assertions that
        /// follow report the failure.
        /// </summary>
        static void RunUntil(Func<bool> done, int frames)
        {
            for (int i = 0; i < frames && !done(); i++) Game.Frames(1);
        }

        /// <summary>
        /// Sets the owner on the model and refreshes the sprites without any battle. The level
        /// notices on the next frame, as the victory and defeat tests rely on.
        /// </summary>
        static void Own(LevelVO_Building building, int playerID)
        {
            building.playerID = playerID;
            building.UpdateSpriteset();
        }

        /// <summary>
        /// The award key is the bundle identifier, a dot and the lower-cased name, so "LevelPassed"
        /// looks up "&lt;bundle&gt;.levelpassed". The method returns that award's counter value.
        /// </summary>
        static int Award(string name)
        {
            return MiroLor.MiroLor.Awards.GetItem(UnityEngine.Application.bundleIdentifier + "." + name.ToLower()).sidCounter.value;
        }

        // ---- the jobs ----

        [Fact]
        public void BriefingShowsTheLoadedLevelAndPlayStartsItAtTheChosenDifficulty()
        {
            StartMission(5);

            // The true argument counts inactive Item_Building children too, so every building in
            // the model must have a view, shown or not.
            Assert.Equal(8, Level.listOfBuildings.Count);
            Assert.Equal(8, Game.Find<ViewPanel_LevelField>().itemBuildingList.GetComponentsInChildren<Item_Building>(true).Length);
            Assert.Equal(Localization.Get("Label_Briefing") + " #5", Game.Find<ViewPanel_LevelStart>().labelHeader.text);
            // The briefing holds the battle paused until Play is clicked.
            Assert.True(Level.battleIsPaused);

            // Simple is preselected; the difficulty toggles are one group, and a second click leaves Expert on.
            Game.Do("click toggleExpert", "click toggleExpert");
            // Simple is off after two clicks on Expert, so the toggles act as a group rather than
            // switching Expert back off.
            Assert.False(Game.Find<ViewPanel_LevelStart>().toggleSimple.value);
            // The briefing states the Expert reward; VictoryPaysAndRecordsTheDifficultyPlayed
            // checks that the same 1500 coins are paid.
            Assert.Contains("reward 1500", Game.Find<ViewPanel_LevelStart>().labelStatus.text);
            Game.Do("click buttonPlay", "frames 1");

            Assert.Equal(ModelItem_Mission.Difficulty.Expert, Level.currDifficulty);
            Assert.False(Level.battleIsPaused);
            // One frame after Play the level timer has already moved past zero.
            Assert.True(Level.levelTimer > 0);
        }

        [Fact]
        public void BriefingBackReturnsToCampaign()
        {
            StartMission(5);

            Game.Do("click buttonBack", "frames 1");

            Assert.Equal("Campaign", Game.Scene);
        }

        [Fact]
        public void TapsSelectOwnBuildingsAttackOthersAndDoubleTapSendsSupport()
        {
            // Tutorials are marked seen so no tutorial panel catches these taps.
            StartMission(1, true);
            Game.Do("click buttonPlay");
            LevelVO_Building home = AtNode(0), neutral = AtNode(2);

            Game.Do(Tap(home));
            Assert.True(home.Selected);
            // A tap on a building the player does not own, while home is selected, sends one army
            // from home and clears the selection.
            Game.Do(Tap(neutral));

            LevelVO_Army army = Assert.Single(Level.listOfArmies);
            Assert.Same(home, army.home);
            Assert.Same(neutral, army.target);
            Assert.False(home.Selected);

            // The wait is bounded at 600 frames. The army is gone once it arrives, and the town
            // then belongs to player 1, the human.
            RunUntil(() => Level.listOfArmies.Count == 0, 600);
            Assert.Equal(1, neutral.playerID);

            // The second tap on the now-owned neutral town is the double tap. Still one army is
            // expected, from home to neutral, and nothing stays selected.
            Game.Do(Tap(home), Tap(neutral), Tap(neutral));
            army = Assert.Single(Level.listOfArmies);
            Assert.Same(home, army.home);
            Assert.Same(neutral, army.target);
            Assert.Empty(Level.listOfSelectedBuildings);
        }

        [Fact]
        public void BoostButtonsOpenAndABoostTakesTheFreeChargeOrAStarForItsDuration()
        {
            StartMission(1, true);
            // After 300 frames the renewal timer reads 1f, which these assertions treat as a full
            // free charge.
            Game.Do("click buttonPlay", "frames 300");
            LevelVO_Player human = Level.humanPlayer;
            Widget_WarEnergy energy = Game.Find<Widget_WarEnergy>();
            Item_Building home = Game.Find<Item_Building>();
            int power = (int)Enum_Boosts.ArmyPower, renewal = (int)Enum_Boosts.Renewal;
            Assert.Equal(1f, human.boostTimers[renewal]);

            // The tweener runs Forward while the boost buttons slide open and Reverse once a boost
            // is chosen.
            Game.Do("click widgetWarEnergy/buttonUse");
            Assert.Equal(Direction.Forward, energy.buttonBoostArmyPower.tweener.direction);
            Game.Do("click buttonBoostArmyPower/buttonUse", "frames 1");

            Assert.Equal(Direction.Reverse, energy.buttonBoostArmyPower.tweener.direction);
            // Taking the boost spends the free charge, so the renewal timer falls back near zero.
            Assert.True(human.boostTimers[renewal] < 0.1f);
            // While the boost runs, army power is skill times boost value. When it ends, it
            // returns to the skill value alone.
            Assert.Equal(LevelVO_Player.PlayerCurrSkillValue[power] * LevelVO_Player.PlayerCurrBoostValue[power], human.armyPower);
            Assert.True(home.fxArmyPowerInc.isPlaying);

            // No charge left: the next boost costs a star.
            Common.Wallet.sidCashStars.SetValue(1);
            Game.Do("frames 1", "click widgetWarEnergy/buttonUse", "click buttonBoostArmySpeed/buttonUse");
            Assert.Equal(0, Common.Wallet.sidCashStars.value);
            Assert.Equal(Common.Heroes.GetBoostDuration(Enum_Boosts.ArmySpeed), human.boostTimers[(int)Enum_Boosts.ArmySpeed]);

            // The building boosts: with the charge spent and no star the button greys out, and a
            // star brings it back.
            UIButton trophy = Game.Find<Widget_WarTrophy>().buttonUse;
            // Building boosts draw on the trophy charge. With that charge spent and no star, the
            // trophy button disables, and setting one star enables it again within one frame.
            Game.Do("click widgetWarTrophy/buttonUse", "click buttonBoostBuildingArmor/buttonUse", "frames 1");
            Assert.False(trophy.isEnabled);
            Common.Wallet.sidCashStars.SetValue(1);
            Game.Frames(1);
            Assert.True(trophy.isEnabled);

            // Duration × 30 frames is taken as long enough for the army power boost to run out,
            // which also stops its effect on the home building.
            Game.Frames((int)(Common.Heroes.GetBoostDuration(Enum_Boosts.ArmyPower) * 30));
            Assert.Equal(LevelVO_Player.PlayerCurrSkillValue[power], human.armyPower);
            Assert.False(home.fxArmyPowerInc.isPlaying);
        }

        [Fact]
        public void PauseOffersNotesRestartAndCampaignWithTheirDialogsAndPlayResumes()
        {
            StartMission(5);
            // Pause stops the battle and opens the options panel.
            Game.Do("click buttonPlay", "frames 1", "click buttonPause");
            Assert.True(Level.battleIsPaused);
            Assert.True(Game.Find<ViewPanel_Options>().activeCurrent);

            Game.Do("click buttonManual");
            Assert.True(Game.Find<ViewPanel_Notes>().activeCurrent);
            // Restart asks for confirmation first. Reject returns to the options panel, and the
            // battle stays paused.
            Game.Do("click buttonRestart");
            Assert.Equal(Localization.Get("DialogBox_Header_LevelRestart"), Game.Find<ViewPanel_DialogBox>().labelHeader.text);
            Game.Do("click buttonReject");
            Assert.True(Game.Find<ViewPanel_Options>().activeCurrent);
            Assert.True(Level.battleIsPaused);

            Game.Do("click buttonPlay", "frames 1");
            Assert.False(Level.battleIsPaused);

            // An accepted restart reloads Gameplay with the timer at zero. From a fresh start,
            // this one restart leaves sidEventSpecialPackHelp at 1.
            Game.Do("click buttonPause", "click buttonRestart", "click buttonAccept", "frames 1");
            Assert.Equal("Gameplay", Game.Scene);
            Assert.Equal(0f, Level.levelTimer);
            Assert.Equal(1, Common.Player.sidEventSpecialPackHelp.value);

            // Leaving for the campaign also asks for confirmation, and Accept loads the Campaign
            // scene.
            Game.Do("click buttonPlay", "click buttonPause", "click buttonCampaign", "click buttonAccept", "frames 1");
            Assert.Equal("Campaign", Game.Scene);
        }

        [Fact]
        public void VictoryPaysTheRewardOpensTheNextMissionAndShowsTheStandings()
        {
            StartMission(1, true);
            Game.Do("click buttonPlay");
            // On mission 1, node 0 is the player's home, node 2 the neutral town and node 4 the
            // enemy. The wallet is read before the battle, so the reward can be checked as a
            // difference.
            LevelVO_Building home = AtNode(0), neutral = AtNode(2), enemy = AtNode(4);
            ModelItem_Mission mission = Level.mission;
            int coins = Common.Wallet.sidCashCoins.value, stars = Common.Wallet.sidCashStars.value;

            // Take the neutral town, let it fill, then strike the enemy under the army power boost.
            Game.Do(Tap(home), Tap(neutral));
            RunUntil(() => Level.listOfArmies.Count == 0, 600);
            // The 500 extra frames let the captured town grow its population before it attacks.
            Game.Frames(500);
            Game.Do("click widgetWarEnergy/buttonUse", "click buttonBoostArmyPower/buttonUse", Tap(neutral), Tap(enemy));
            // The wait for victory is capped at 900 frames. The assertion that follows fails if
            // the strike did not win.
            RunUntil(() => Level.battleIsWon, 900);

            Assert.True(Level.battleIsWon);
            Assert.Equal(coins + 500, Common.Wallet.sidCashCoins.value);
            Assert.Equal(stars + 1, Common.Wallet.sidCashStars.value);
            // Simple was never changed from its preselection, so Simple is the difficulty recorded
            // for the mission.
            Assert.Equal((int)ModelItem_Mission.Difficulty.Simple, mission.sidDifficulty.value);
            // Winning mission 1 opens mission 2 and makes it the current mission.
            Assert.True(Common.Missions.GetMission(2).availability);
            Assert.Equal(2, Common.Missions.currMissionNum);
            Assert.Equal(1, Award("LevelPassed"));
            // The award counter for killed units must equal the human player's own in-battle
            // counter.
            Assert.Equal(Level.humanPlayer.GetCounter(LevelVO_Player.Counters.KilledUnits_All), Award("PlayerKilledUnits_All"));

            ViewPanel_LevelEnd end = Game.Find<ViewPanel_LevelEnd>();
            Assert.Equal(Localization.Get("Label_Victory") + " #1", end.labelHeader.text);
            // 70 frames give the standings time to appear before their label is read.
            Game.Frames(70);
            Assert.Equal("Player 1 wins!", end.itemCapturedBuildings.labelResult.text);

            Game.Do("click buttonNext", "frames 1");
            Assert.Equal("Campaign", Game.Scene);
        }

        [Theory]
        [InlineData(1, "Tutorial_M001_SingleAttack")]
        [InlineData(2, "Tutorial_M002_DoubleAttack")]
        [InlineData(3, "Tutorial_M003_ForgeShow")]
        [InlineData(4, "Tutorial_M004_StableShow")]
        public void FirstMissionsOpenWithTheirTutorialWhichPausesAndCountsAsSeen(int mission, string tutorial)
        {
            // Without tutorialsSeen, the mission's tutorial opens at once. It is marked completed
            // when it is shown, not when it is closed.
            StartMission(mission);

            Assert.Equal(Localization.Get("TutorialText_" + tutorial), Game.Find<ViewPanel_LevelTutorial>().text.text);
            Assert.True(Game.Find<ViewPanel_LevelTutorial>().activeCurrent);
            Assert.Equal(1, Common.Tutorials.GetItem(tutorial).sidCompleted.value);
            // The level timer stays at zero over two frames, so the tutorial keeps the battle
            // paused.
            Game.Frames(2);
            Assert.Equal(0f, Level.levelTimer);

            Game.Do("click buttonClose", "frames 1");
            Assert.False(Game.Find<ViewPanel_LevelTutorial>().activeCurrent);
            Assert.False(Level.battleIsPaused);
        }

        // ---- the rules they rest on ----

        [Fact]
        public void TutorialsShowWhenTheirBuildingIsAttackedOrTaken()
        {
            StartMission(3);
            // Attacking node 2 from node 0 on mission 3 brings up the fort tutorial and pauses the
            // battle again.
            Game.Do("click buttonClose", Tap(AtNode(0)), Tap(AtNode(2)));
            Assert.Equal(Localization.Get("TutorialText_Tutorial_M003_FortShow"), Game.Find<ViewPanel_LevelTutorial>().text.text);
            Assert.True(Level.battleIsPaused);

            // Mission 2: taking node 0 shows tutorial A and counts B as seen, so B never shows.
            StartMission(2);
            Game.Do("click buttonClose", Tap(AtNode(3)), Tap(AtNode(4)), Tap(AtNode(0)));
            // The battle pausing again is the sign that a tutorial has opened.
            RunUntil(() => Level.battleIsPaused, 600);
            Assert.Equal(Localization.Get("TutorialText_Tutorial_M002_MassiveAttack_A"), Game.Find<ViewPanel_LevelTutorial>().text.text);
            Assert.Equal(1, Common.Tutorials.GetItem("Tutorial_M002_MassiveAttack_B").sidCompleted.value);
        }

        [Fact]
        public void AIAttacksTheNeighbourItCanTakeAndLeavesTheStrongOne()
        {
            StartMission(5, true);
            Game.Do("click buttonPlay");
            // Node 8 is player 2's building. Filling it while its neighbour node 5 holds 1 and
            // node 6 is full makes node 5 the only target it can take.
            LevelVO_Building ai = AtNode(8), weak = AtNode(5), strong = AtNode(6);
            ai.currentPopulation = ai.maxPopulation;
            weak.currentPopulation = 1;
            strong.currentPopulation = strong.maxPopulation;

            RunUntil(() => Level.listOfArmies.Any(a => a.playerID == 2), 150);

            // Single also proves the AI sent just one army within the 150 frames.
            LevelVO_Army army = Assert.Single(Level.listOfArmies);
            Assert.Same(ai, army.home);
            Assert.Same(weak, army.target);
        }

        [Fact]
        public void AIThatCanTakeNothingGathersItsSurplusInOneBuilding()
        {
            StartMission(5, true);
            Game.Do("click buttonPlay");
            LevelVO_Building ai = AtNode(8), second = AtNode(6);
            // Node 6 is raised and given to the AI. Nodes 4 and 5 go to the human with five times
            // their limit, so the AI can take nothing and moves its surplus from node 8 into node
            // 6.
            second.level = 2;
            Own(second, 2);
            ai.currentPopulation = ai.limPopulation;
            second.currentPopulation = second.limPopulation;
            foreach (LevelVO_Building strong in new[] { AtNode(4), AtNode(5) })
            {
                Own(strong, 1);
                strong.currentPopulation = strong.limPopulation * 5;
            }

            RunUntil(() => Level.listOfArmies.Any(a => a.playerID == 2), 150);

            LevelVO_Army army = Assert.Single(Level.listOfArmies);
            Assert.Same(ai, army.home);
            Assert.Same(second, army.target);
        }

        [Fact]
        public void AIKeepsAGarrisonAndDoesNotAttackFromAWeakBuilding()
        {
            StartMission(5, true);
            Game.Do("click buttonPlay");
            // With only 10 units at node 8, no army should leave it within 150 frames, even though
            // node 5 holds just 1.
            AtNode(8).currentPopulation = 10;
            AtNode(5).currentPopulation = 1;

            Game.Frames(150);

            Assert.Empty(Level.listOfArmies);
        }

        [Fact]
        public void TurretShootsEnemyUnitsInRangeButNotItsOwn()
        {
            StartMission(4, true);
            Game.Do("click buttonPlay");
            LevelVO_Building home = AtNode(0), cannon = AtNode(6);
            LevelVO_Player human = Level.humanPlayer, enemy = Level.Player(2);
            int decors = Level.listOfDecors.Count;

            // Attack returns true and puts exactly one unit, the army's leader, on the field.
            Assert.True(Level.Attack(home, cannon));
            LevelVO_Unit leader = Level.listOfUnits.Single();
            // At first the leader is outside the cannon's current radius. Node 2 finds nothing
            // even at range 1000, while the cannon does, so the choice of target depends on the
            // shooter and not only on distance.
            Assert.Null(Level.KillNearestUnit(cannon, cannon.CurrentRadiusEffect));
            Assert.Null(Level.KillNearestUnit(AtNode(2), 1000));

            // A kill removes the unit, takes it off its army's population, adds one decor and
            // counts a kill for player 2 and a loss for the human.
            Assert.Same(leader, Level.KillNearestUnit(cannon, 1000));
            Assert.Empty(Level.listOfUnits);
            Assert.Equal(0, leader.army.population);
            Assert.Equal(decors + 1, Level.listOfDecors.Count);
            Assert.Equal(1, enemy.GetCounter(LevelVO_Player.Counters.KilledUnits_Crusade));
            Assert.Equal(1, human.GetCounter(LevelVO_Player.Counters.LostUnits_Crusade));

            // In battle the cannon charges and fires at the rest of the army as it comes near.
            Game.Frames(300);
            Assert.True(human.GetCounter(LevelVO_Player.Counters.LostUnits_Crusade) > 1);
            // Each loss of the human matches one kill counted for player 2.
            Assert.Equal(human.GetCounter(LevelVO_Player.Counters.LostUnits_Crusade), enemy.GetCounter(LevelVO_Player.Counters.KilledUnits_Crusade));
        }

        [Fact]
        public void BoostTimersCountDownByTheStepAndChargesRefillOverTheirDuration()
        {
            StartMission(1, true);
            Game.Do("click buttonPlay", "frames 1");
            LevelVO_Player human = Level.humanPlayer;
            int armor = (int)Enum_Boosts.BuildingArmor, trophy = (int)Enum_Boosts.Trophy;
            // The trophy charge is set full so it can pay for the armor boost.
            human.boostTimers[trophy] = 1f;

            Game.Do("frames 1", "click widgetWarTrophy/buttonUse", "click buttonBoostBuildingArmor/buttonUse");
            float duration = Common.Heroes.GetBoostDuration(Enum_Boosts.BuildingArmor);
            Assert.Equal(duration, human.boostTimers[armor]);
            Assert.Equal(0f, human.boostTimers[trophy]);

            Game.Frames(15);
            // After 15 frames, the armor timer has dropped by one DeltaFrameTime. The trophy
            // charge has regained DeltaFrameTime × skill value ÷ boost duration, compared to four
            // decimal places.
            Assert.Equal(duration - Model_Level.DeltaFrameTime, human.boostTimers[armor]);
            Assert.Equal(Model_Level.DeltaFrameTime * LevelVO_Player.PlayerCurrSkillValue[trophy] / LevelVO_Player.PlayerCurrBoostDuration[trophy], human.boostTimers[trophy], 4);

            // With neither a charge nor a star nothing happens.
            Game.Do("click buttonBoostBuildingPower/buttonUse");
            // With no charge and no star the click is ignored, and the power timer stays at zero.
            Assert.Equal(0f, human.boostTimers[(int)Enum_Boosts.BuildingPower]);

            Game.Frames((int)(duration * 30));
            Assert.Equal(0f, human.boostTimers[armor]);
            Assert.Equal(LevelVO_Player.PlayerCurrSkillValue[armor], human.buildingArmor);
            // Once the armor boost has run out, the trophy charge reads 1f again, so it has filled
            // over its duration.
            Assert.Equal(1f, human.boostTimers[trophy]);
        }

        // Simple is the level end test's victory.
        [Fact]
        public void VictoryPaysAndRecordsTheDifficultyPlayed()
        {
            StartMission(5);
            Game.Do("click toggleExpert", "click buttonPlay");
            int coins = Common.Wallet.sidCashCoins.value, stars = Common.Wallet.sidCashStars.value;

            // Giving player 2's node 8 to player 1 is enough for the next frame to count the
            // battle as won.
            Own(AtNode(8), 1);
            Game.Frames(1);

            Assert.True(Level.battleIsWon);
            // Expert pays 1500 coins and three stars, against 500 coins and one star on Simple in
            // the campaign victory test.
            Assert.Equal(coins + 1500, Common.Wallet.sidCashCoins.value);
            Assert.Equal(stars + 3, Common.Wallet.sidCashStars.value);
            Assert.Equal((int)ModelItem_Mission.Difficulty.Expert, Level.mission.sidDifficulty.value);
            Assert.Equal(1, Award("PlayerPassedMissions_Expert"));
            Assert.Equal(1, Award("PlayerPassedMissions_All"));

            // Back, then staying, offers the restart: it plays this mission again, not the next.
            Game.Do("key Escape", "frames 1", "click buttonReject", "frames 1", "click buttonRestart", "click buttonAccept", "frames 1");
            Assert.Equal(5, Level.mission.num);
        }

        [Fact]
        public void ReplayingAnEasierDifficultyKeepsTheRecordAndTheCurrentMission()
        {
            StartMission(5);
            // The mission already holds an Expert record, so the Simple win below should neither
            // lower it nor move the current mission on from 5.
            Level.mission.sidDifficulty.SetValue((int)ModelItem_Mission.Difficulty.Expert);
            Game.Do("click buttonPlay");

            Own(AtNode(8), 1);
            Game.Frames(1);

            Assert.Equal((int)ModelItem_Mission.Difficulty.Expert, Level.mission.sidDifficulty.value);
            Assert.Equal(5, Common.Missions.currMissionNum);
        }

        [Fact]
        public void DefeatCountsTheLossAndReplayRestartsTheMission()
        {
            StartMission(5);
            Game.Do("click buttonPlay");
            int coins = Common.Wallet.sidCashCoins.value;

            // Giving the player's home, node 0, to player 2 loses the battle on the next frame.
            Own(AtNode(0), 2);
            Game.Frames(1);

            Assert.True(Level.battleIsLost);
            Assert.Equal(Localization.Get("Label_Defeat") + " #5", Game.Find<ViewPanel_LevelEnd>().labelHeader.text);
            Assert.Equal(1, Award("LevelFailed"));
            Assert.Equal(0, Award("LevelPassed"));
            Assert.Equal(coins, Common.Wallet.sidCashCoins.value);
            // No difficulty is recorded for a loss, so the mission keeps the value -1. From a
            // fresh start, the single loss leaves sidEventSpecialPackHelp at 2.
            Assert.Equal(-1, Level.mission.sidDifficulty.value);
            Assert.Equal(2, Common.Player.sidEventSpecialPackHelp.value);

            // Replay loads Gameplay again on mission 5, with the loss flag cleared.
            Game.Do("click buttonReplay", "frames 1");
            Assert.Equal("Gameplay", Game.Scene);
            Assert.Equal(5, Level.mission.num);
            Assert.False(Level.battleIsLost);
        }
    }
}
