/*
 * Tests of the level rules that load real missions into the Gameplay scene and then work on
 * Model_Level directly or by running frames. Play resets the game, seeds the random sequence,
 * picks the mission and presses Play. Small helpers find a building by node, hand a building to a
 * player and run frames until a condition holds. Each test then checks routes, armies, captures,
 * upgrades or the battle's end against numbers read from the loaded level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiroLor.JalreRa;
using MiroLor.JalreRa.Gameplay;
using Xunit;

namespace JalreRa.Tests
{
    /// <summary>
    /// Issue 5's rules through Model_Level, on levels that the Gameplay scene loads.
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// Read through Gameplay.Level on each use, so after Play it is always the level that was
        /// just loaded.
        /// </summary>
        static Model_Level Level { get { return Gameplay.Level; } }

        // The Gameplay scene on that mission, its tutorials already seen, the battle started at
        // Simple (no frame has run yet).
        static void Play(int mission)
        {
            Game.Fresh();
            // Seeding before the scene loads gives every run of a test the same random draws.
            UnityEngine.Random.InitState(1);
            // This is set only after Fresh, because Fresh clears the singletons' _instance fields
            // and would drop an earlier choice.
            ModelHost_Missions.instance.currMissionNum = mission;
            foreach (ModelItem_Tutorial tutorial in ModelHost_Tutorials.instance.valueCollection)
                tutorial.sidCompleted.SetValue(1);
            Game.Start("Gameplay");
            Game.Do("click buttonPlay");
        }

        /// <summary>
        /// Single throws unless exactly one building stands on that node, so a level with a missing
        /// or repeated node fails here.
        /// </summary>
        static LevelVO_Building AtNode(int node) { return Level.listOfBuildings.Single(b => b.nodeID == node); }

        /// <summary>
        /// The trajectory lists nodes from the target back to home, so the first ID is the target
        /// and the last is home.
        /// </summary>
        static int[] Nodes(LevelVO_Building.Route route) { return route.trajectory.Select(n => n.ID).ToArray(); }

        static void Own(LevelVO_Building building, int playerID)
        {
            // Ownership is set directly, with no combat, and the sprites are then refreshed for
            // the new owner.
            building.playerID = playerID;
            building.UpdateSpriteset();
        }

        static void RunUntil(Func<bool> done, int frames)
        {
            // The condition is checked before each frame, so no frame runs if it already holds and
            // at most frames run in all; running out does not fail on its own, so callers assert
            // afterwards.
            for (int i = 0; i < frames && !done(); i++) Game.Frames(1);
        }

        [Fact]
        public void LoadedLevelLinksEachBuildingToItsNeighboursAndRoutes()
        {
            Play(2);

            // Node 3 reaches 0, 2 and 4 through the junction 1, and 6 through the junction 5.
            Assert.Equal(new[] { 0, 2, 4, 6 }, AtNode(3).listOfNeighbors.Select(n => n.self.nodeID).OrderBy(id => id));

            // Two ways from node 0 to node 6, through one or the other building in the middle;
            // a route runs from the target back to home.
            List<LevelVO_Building.Route> routes = AtNode(0).listOfRoutes[AtNode(6).ID];
            Assert.Equal(2, routes.Count);
            LevelVO_Building.Route via3 = routes.Single(r => r.way.Contains(AtNode(3)));
            Assert.Equal(new[] { 6, 5, 3, 1, 0 }, Nodes(via3));
            Assert.Equal(new[] { 6, 3 }, via3.way.Select(b => b.nodeID));
            float legs = 0;
            for (int i = 1; i < via3.trajectory.Count; i++)
                legs += (via3.trajectory[i].position - via3.trajectory[i - 1].position).magnitude;
            // The route's length must equal the sum of straight legs between consecutive
            // trajectory nodes, to two decimal places.
            Assert.Equal(legs, via3.length, 2);
            Assert.Equal(new[] { 6, 5, 4, 1, 0 }, Nodes(routes.Single(r => r != via3)));
        }

        [Fact]
        public void AttackSendsHalfTheGarrisonAlongTheShortestRouteThroughOwnBuildings()
        {
            Play(2);
            LevelVO_Building home = AtNode(0), target = AtNode(6);
            Own(home, 1);
            // Worked case: a garrison of 13 leaves 6 at home and sends 7, so the odd unit goes
            // with the army.
            home.currentPopulation = 13;

            Assert.Equal(new[] { 6, 5, 3, 1, 0 }, Nodes(home.GetRoute(target)));

            // The shorter way now crosses an enemy building, so the longer one is taken.
            Own(AtNode(3), 2);
            Assert.True(Level.Attack(home, target));

            LevelVO_Army army = Assert.Single(Level.listOfArmies);
            Assert.Equal(new[] { 6, 5, 4, 1, 0 }, Nodes(army._route));
            Assert.Equal(6, home.currentPopulation);
            Assert.Equal(7, army.reserved + army.population);
            Assert.Equal(7, target.stupFactor[1]);

            // A second army before the first has left adds its troops to those still waiting.
            Assert.True(Level.Attack(home, target));
            // Troops still waiting in either army are counted in the home building's
            // reservePopulation.
            Assert.Equal(Level.listOfArmies.Sum(a => a.reserved), home.reservePopulation);

            // No people, no army; and no way at all once both middle buildings are the enemy's.
            home.currentPopulation = 1;
            // A garrison of one is too small to send anyone.
            Assert.False(Level.Attack(home, target));
            home.currentPopulation = 13;
            Own(AtNode(4), 2);
            Assert.Null(home.GetRoute(target));
            Assert.False(Level.Attack(home, target));
        }

        [Fact]
        public void AttackPastATurretExpectsLossesOnTheWay()
        {
            Play(4);
            LevelVO_Building home = AtNode(0), cannon = AtNode(6);
            // Read before Attack, since Attack takes troops out of home and would change this
            // size.
            int armySize = home.ProjectedArmySize;
            LevelVO_Building.Route route = home.GetRoute(cannon);
            Assert.True(route.casualties > 0);

            Level.Attack(home, cannon);

            // Expected survival is 1 minus casualties over army size; for example, 3 casualties in
            // an army of 12 give 0.75, checked to four places.
            Assert.Equal(1f - (float)route.casualties / armySize, Level.listOfArmies.Single().survivalRate, 4);
        }

        [Fact]
        public void ArrivingUnitsCaptureAWeakerBuildingAndTheSurplusIsItsGarrison()
        {
            Play(1);
            // With players[2]'s AI off, that player sends no armies that could disturb the counts.
            Level.players[2].AI = false;
            // The other players' buildings stop growing, so only the arriving units change them.
            LevelVO_Player.Enemy0CurrSkillValue[(int)Enum_Skills.BuildingSpeed] = 0;
            Game.Frames(1);
            LevelVO_Building home = AtNode(0), neutral = AtNode(2);
            // An overfull garrison drains into a charge toward the next level, which the captor
            // does not get.
            neutral.level = 3;
            neutral.currentPopulation = neutral.maxPopulation + 30;
            // Runs up to 300 frames until the overfull garrison has drained to within one unit of
            // its maximum.
            RunUntil(() => neutral.currentPopulation <= neutral.maxPopulation + 1, 300);
            neutral.currentPopulation = 6.5f;
            float hit = home.curArmyPower / neutral.curBuildingArmor;
            // Worked case: if each hit removes 2, then 6.5 / 2 = 3.25 rounds up to 4 hits, and 4 ×
            // 2 − 6.5 leaves 1.5 as the new garrison.
            int hits = (int)Math.Ceiling(6.5f / hit);
            // Exactly the units needed: the last one takes the building.
            home.currentPopulation = 2 * hits;
            Assert.True(Level.Attack(home, neutral));

            RunUntil(() => neutral.playerID == 1, 900);

            Assert.Equal(1, neutral.playerID);
            Assert.Equal(hits * hit - 6.5f, neutral.currentPopulation, 3);
            Assert.Equal(0f, neutral.reservePopulation);
            // The building falls back to level 1 when it is captured, and it stays there after the
            // 15 frames that follow.
            Assert.Equal(1, neutral.level);
            Assert.Equal(1, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_All));
            Assert.Equal(1, Level.Player(0).GetCounter(LevelVO_Player.Counters.LostBuildings_All));
            Game.Frames(15);
            Assert.Equal(1, neutral.level);
        }

        [Fact]
        public void AFullBuildingPaysItsUpgradeAndLevelsUp()
        {
            Play(1);
            Level.players[2].AI = false;
            Game.Frames(1);
            LevelVO_Building home = AtNode(0), neutral = AtNode(2);
            neutral.currentPopulation = neutral.maxPopulation;
            // Expected time is cost divided by speed; for example, 60 at 2 per second is 30
            // seconds, and the level timer must land within two seconds after that.
            float seconds = home.curCostUpgrade / home.curBuildingSpeed;
            int changes = 0;
            // Counting the events shows that the level changes exactly once and is not repeated.
            home.changedLevel.Listener += b => changes++;

            RunUntil(() => home.level == 2, 2000);

            Assert.Equal(2, home.level);
            Assert.Equal(1, changes);
            Assert.InRange(Level.levelTimer, seconds, seconds + 2);
            Assert.True(home.progressUpgradeValue < 0.1f);
            // The second index is the level minus one, so index 1 holds the level-2 maximum.
            Assert.Equal(LevelVO_Building.initialPopulation[(int)home.type][1], home.maxPopulation);
            Assert.Same(LevelVO_Building.spritesetTown[1].sprites[1], home.sprite);
            Assert.Equal(1, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.DoneUpgrades_Level2));
            // A sleeping owner's building never charges.
            Assert.Equal(1, neutral.level);
            Assert.Equal(0f, neutral.progressUpgradeValue);
        }

        [Theory]
        [InlineData("human holds all", true, false)]
        [InlineData("only the neutral left", true, false)]
        [InlineData("human lost all", false, true)]
        [InlineData("human lost all but an army is on the road", false, false)]
        [InlineData("enemy still there", false, false)]
        public void BattleIsWonWhenOnlyTheHumanIsAwakeAndLostWhenTheHumanHasNothing(string state, bool won, bool lost)
        {
            Play(1);
            LevelVO_Building home = AtNode(0), neutral = AtNode(2), enemy = AtNode(4);
            // The counted events are checked against the battleIsWon and battleIsLost flags, so
            // each outcome must fire exactly once.
            int passed = 0, failed = 0;
            Level.levelPassed.Listener += () => passed++;
            Level.levelFailed.Listener += () => failed++;
            switch (state)
            {
                case "human holds all": Own(neutral, 1); Own(enemy, 1); break;
                case "only the neutral left": Own(enemy, 1); break;
                case "human lost all": Own(home, 2); break;
                // Attacking before home is lost puts a human army on the road while the human owns
                // no building.
                case "human lost all but an army is on the road": Level.Attack(home, neutral); Own(home, 2); break;
            }

            // At the fixed step of 1/30 s, 30 frames make one second of play.
            Game.Frames(30);

            Assert.Equal(won ? 1 : 0, passed);
            Assert.Equal(lost ? 1 : 0, failed);
            Assert.Equal(won, Level.battleIsWon);
            Assert.Equal(lost, Level.battleIsLost);
        }
    }
}
