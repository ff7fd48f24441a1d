/*
 * Award model with up to five levels, each holding a counter target and coin and star rewards,
 * read from repeated Level arrays in JSON. A server-backed counter drives the reached level, the
 * percentage properties and the display text. IncCounter raises the counter, reports the coin and
 * star rewards of every level crossed through onRewardProgressComplete, and calls the social
 * service's Report whenever overall progress rises. LoadAchievement sends the same report when the
 * platform's stored percentage is behind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace MiroLor
{
    public class ModelItem_Award : ModelItem<ModelItem_Award>
    {
        /// <summary>
        /// One Level entry: num is its index, and target is the counter value that reaches it.
        /// </summary>
        public class Level
        {
            public int num;
            public int target;
            public int rewardCoins;
            public int rewardStars;
        }
        public enum Counters
        {
            PlayerGotCoins,
            PlayerGotStars,

            PlayerGotSkillUps_All,
            PlayerGotSkillUps_AA,
            PlayerGotSkillUps_AP,
            PlayerGotSkillUps_AS,
            PlayerGotSkillUps_BA,
            PlayerGotSkillUps_BP,
            PlayerGotSkillUps_BS,

            PlayerGotBoostUps_All,
            PlayerGotBoostUps_AA,
            PlayerGotBoostUps_AP,
            PlayerGotBoostUps_AS,
            PlayerGotBoostUps_BA,
            PlayerGotBoostUps_BP,
            PlayerGotBoostUps_BS,

            PlayerPassedMissions_All,
            PlayerPassedMissions_Simple,
            PlayerPassedMissions_Normal,
            PlayerPassedMissions_Expert,
            PlayerPassedMissions_Brutal,
            PlayerPassedMissions_Unreal,
            
            PlayerKilledUnits_All,
            PlayerKilledUnits_Defense,
            PlayerKilledUnits_Capture,
            PlayerKilledUnits_Crusade,
            PlayerKilledUnits_Normal,
            PlayerKilledUnits_Speedy,
            PlayerKilledUnits_Strong,

            PlayerLostUnits_All,
            PlayerLostUnits_Defense,
            PlayerLostUnits_Capture,
            PlayerLostUnits_Crusade,
            PlayerLostUnits_Normal,
            PlayerLostUnits_Speedy,
            PlayerLostUnits_Strong,

            PlayerDoneUpgrades_All,
            PlayerDoneUpgrades_Level2,
            PlayerDoneUpgrades_Level3,
            PlayerDoneUpgrades_Level4,
            PlayerDoneUpgrades_Level5,

            PlayerLostBuildings_All,
            PlayerLostBuildings_Casarm,
            PlayerLostBuildings_Castle,
            PlayerLostBuildings_Cannon,
            PlayerLostBuildings_Smithy,
            PlayerLostBuildings_Stable,
            PlayerLostBuildings_Level1,
            PlayerLostBuildings_Level2,
            PlayerLostBuildings_Level3,
            PlayerLostBuildings_Level4,
            PlayerLostBuildings_Level5,

            PlayerCapturedBuildings_All,
            PlayerCapturedBuildings_Casarm,
            PlayerCapturedBuildings_Castle,
            PlayerCapturedBuildings_Cannon,
            PlayerCapturedBuildings_Smithy,
            PlayerCapturedBuildings_Stable,
            PlayerCapturedBuildings_Level1,
            PlayerCapturedBuildings_Level2,
            PlayerCapturedBuildings_Level3,
            PlayerCapturedBuildings_Level4,
            PlayerCapturedBuildings_Level5,

            PlayerDoneAttacks_Success,
            PlayerDoneAttacks_Failure,

            LevelPlayed,
            LevelPassed,
            LevelFailed,
        }
        public enum Prefs
        {
            Counter,
        }

        public ServerIData sidCounter;
        public static string AwardStatusPassed;
        /// <summary>
        /// Every level from MinLevel through MaxLevel must be in the JSON, because level and
        /// backLevel index them directly and throw on a gap.
        /// </summary>
        public static int MaxLevel = 5;
        public static int MinLevel = 1;
        /// <summary>
        /// After the top level there is no next level, so target falls back to 1 and
        /// levelPercentCompleted clamps to 100.
        /// </summary>
        public int target { get { return nextLevel != null ? nextLevel.target : 1; } }
        public int finish { get { return backLevel != null ? backLevel.target : 1; } }
        /// <summary>
        /// The ID is the bundle identifier plus the lowercased name, the same form ModelHost_Awards
        /// builds from a counter.
        /// </summary>
        public override string ID { get { return commonSocialID; } }
        public string commonSocialID { get; protected set; }
        public string iconName { get; protected set; }
        public string headerKey { get; protected set; }
        public string descriptionKey { get; protected set; }
        public string headerText { get { return Localization.Get(headerKey); } }
        /// <summary>
        /// Integer percentages. With targets 10, 50, 100, 250, 500 and a counter of 60, the level
        /// is 2, so target 100 gives 60 and finish 500 gives 12. Targets must be non-zero because
        /// they divide.
        /// </summary>
        public int levelPercentCompleted { get { return Mathf.Clamp((sidCounter.value * 100) / target, 0, 100); } }
        public int awardPercentCompleted { get { return Mathf.Clamp((sidCounter.value * 100) / finish, 0, 100); } }
        /// <summary>
        /// The last percentage reported. It only increases, because it is changed only when the new
        /// value is larger.
        /// </summary>
        public double percentCompleted { get; private set; }
        public bool completed { get; private set; }
        /// <summary>
        /// Once every level is passed, the accept icon replaces the difficulty icon.
        /// </summary>
        public string iconDifficulty { get { return nextLevel != null ? "Icon_Difficulty_" + nextLevel.num : "Button_Accept"; } }
        public string descriptionText
        {
            get
            {
                // The format string takes the counter and either the next target or the localized
                // passed status.
                return nextLevel != null
                    ? String.Format(Localization.Get(descriptionKey), sidCounter.value, target)
                    : String.Format(Localization.Get(descriptionKey), sidCounter.value, AwardStatusPassed);
            }
        }

        public int level
        {
            get
            {
                // Walks up the levels and stops at the first unmet target. A counter of 60 with
                // targets 10, 50, 100 stops at 100 and returns 2; 0 means no level has been
                // reached.
                int reachedLevel = 0;
                for (int i = MinLevel; i <= MaxLevel; i++)
                {
                    if (sidCounter.value < _levels[i].target) break;
                    else reachedLevel = i;
                }

                return reachedLevel;
            }
        }
        public Level currLevel { get { return _levels.ContainsKey(level) ? _levels[level] : null; } }
        public Level nextLevel { get { return _levels.ContainsKey(level + 1) ? _levels[level + 1] : null; } }
        /// <summary>
        /// Always the top level, whose target marks the end of the award.
        /// </summary>
        public Level backLevel { get { return _levels[MaxLevel]; } }

        public string stringCurrentReward
        {
            get
            {
                string str = string.Empty;
                // Shows only the next level's reward, as rich-text markup. It is empty once every
                // level is passed, or when that level gives nothing.
                if (nextLevel != null)
                {
                    if (nextLevel.rewardCoins > 0) str = str + "[Currency_Coins][00ff00]+" + nextLevel.rewardCoins + "[-]";
                    if (nextLevel.rewardStars > 0) str = str + " [Currency_Stars][00ff00]+" + nextLevel.rewardStars + "[-]";
                }
                return str;
            }
        }
        public int GetRewardCoins(int level)
        {
            // Clamping keeps the lookup within MinLevel to MaxLevel.
            int clampedLevel = Mathf.Clamp(level, MinLevel, MaxLevel);
            return _levels[clampedLevel].rewardCoins;
        }
        public int GetRewardStars(int level)
        {
            int clampedLevel = Mathf.Clamp(level, MinLevel, MaxLevel);
            return _levels[clampedLevel].rewardStars;
        }

        public Action<int, int> onRewardProgressComplete;

        private Dictionary<int, Level> _levels = new Dictionary<int, Level>();

        public override void FromJSON(JSONObject jo)
        {
            base.FromJSON(jo);
            percentCompleted = 0;

            commonSocialID = Application.bundleIdentifier + "." + name.ToLower();
            iconName = "Award_" + name;
            headerKey = "AwardHeader_" + name;
            descriptionKey = "AwardDescription_" + name;

            if (jo.type == JSONObject.Type.OBJECT)
            {
                for (int i = 0; i < jo.list.Count; i++)
                {
                    string key = jo.keys[i];
                    JSONObject jso = jo.list[i];
                    switch (key)
                    {
                        case "Level":
                            Level level = new Level();
                            // Each Level value is an array of numbers (num, target, coins, stars),
                            // read as floats and truncated to int.
                            level.num = (int)jso[0].f;
                            level.target = (int)jso[1].f;
                            level.rewardCoins = (int)jso[2].f;
                            level.rewardStars = (int)jso[3].f;

                            // Dictionary.Add throws if two Level entries share a num.
                            _levels.Add(level.num, level);
                            break;
                    }
                }
            }

            // The counter is created after the levels and is stored under Award_<name>.Counter.
            sidCounter = new ServerIData(this, "Award_" + name + "." + Prefs.Counter.ToString(), 0);
        }

        public void LoadAchievement(IAchievement achievement)
        {
            //New game player current achievement.percentCompleted == 0, but awardPercentCompleted can be > 0
            if (awardPercentCompleted > (int)achievement.percentCompleted)
            {
                completed = awardPercentCompleted >= 100 ? true : false;
                percentCompleted = awardPercentCompleted;

                MiroLor.Social.Report(this);
            }
        }
        public void IncCounter(int value)
        {
            // Zero or negative increments do nothing.
            if (value > 0)
            {
                int levelBefore = level;
                sidCounter.IncValue(value);
                int levelAfter = level;

                if (onRewardProgressComplete != null)
                {
                    int totalCoins = 0;
                    int totalStars = 0;
                    // Sums the rewards of every newly reached level. With targets 10 and 50, going
                    // from 45 to 55 adds level 2's rewards; no crossing gives zero totals.
                    for (int i = levelBefore + 1; i <= levelAfter; i++)
                    {
                        totalCoins += GetRewardCoins(i);
                        totalStars += GetRewardStars(i);
                    }
                    // Both calls happen even when the totals are zero. The first argument is 1 for
                    // coins and 2 for stars.
                    onRewardProgressComplete(1, totalCoins);
                    onRewardProgressComplete(2, totalStars);
                }
                // Reports only when whole-percent progress grows, so increments too small to move
                // a percent send nothing.
                if (awardPercentCompleted > (int)percentCompleted)
                {
                    completed = awardPercentCompleted >= 100 ? true : false;
                    percentCompleted = awardPercentCompleted;

                    MiroLor.Social.Report(this);
                }
            }
        }
    }
}
