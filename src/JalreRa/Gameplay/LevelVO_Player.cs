/*
 * Runs one player's state and computer opponent in a building-capture game: it holds the player's
 * skill values, boost timers and statistics counters, and on each update picks and sends armies
 * between buildings. SyncUpdate first advances the boost timers, then, for a living, awake AI
 * player, calls AIDoThink. AIDoThink picks a policy from the shared static standings and, once its
 * countdown runs out, runs the policy's move. Each move tries CheckAssault, CheckSupport and
 * CheckUpgrade in a dice-chosen order and keeps the first non-zero timeout; CheckAssault may hand
 * over to CheckRegroup through the bestTarget field. ReadSave builds the preference fields that
 * WriteSave and ClearSave later use.
 */
namespace MiroLor.JalreRa.Gameplay
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// One instance per player, driven each frame through SyncUpdate and saved through the
    /// ReadSave, WriteSave and ClearSave overrides.
    /// </summary>
    public class LevelVO_Player : VOLevel
    {
        /// <summary>
        /// Names of the preference keys for the saved player flags; ReadSave uses IsDead, IsSleep,
        /// IsAI and TimeOut, while the counters are saved under the Counters names.
        /// </summary>
        private enum Prefs
        {
            IsDead,
            IsSleep,
            IsAI,
            TimeOut,
            CounterLostUnitsInDefence,
            CounterLostUnitsInCapture,
            CounterLostUnitsInUpgrade,
            CounterLostUnitsInCrusade,
            CounterDoneUpgradesLevel2,
            CounterDoneUpgradesLevel3,
            CounterDoneUpgradesLevel4,
            CounterDoneUpgradesLevel5,
            CounterDoneAttacksLose,
            CounterDoneAttacksLuck,
            CounterBuildingsLost,
            CounterBuildingsGrab
        }

        /// <summary>
        /// The order of these entries matches the rows of Color32Values, ColorValues and
        /// ColorNames, so a player index picks the same colour from each array.
        /// </summary>
        public enum Players : int
        {
            Gray,
            Red,
            Blue,
            Green,
            Yellow
        }

        /// <summary>
        /// Each value indexes _counters and, through ReadSave, _pfCounters, so a new counter must
        /// go before Count to be stored and saved.
        /// </summary>
        public enum Counters : int
        {
            /// <summary>
            /// Всего убито юнитов.
            /// </summary>
            KilledUnits_All,

            /// <summary>
            /// Убито в защите.
            /// </summary>
            KilledUnits_Defense,

            /// <summary>
            /// Убито в нападении.
            /// </summary>
            KilledUnits_Capture,

            /// <summary>
            /// Убито в прочих случаях.
            /// </summary>
            KilledUnits_Crusade,

            /// <summary>
            /// Убито обычных.
            /// </summary>
            KilledUnits_Normal,

            /// <summary>
            /// Убито скоростных
            /// </summary>
            KilledUnits_Speedy,

            /// <summary>
            /// Убито сильных.
            /// </summary>
            KilledUnits_Strong,

            /// <summary>
            /// Всего потеряно юнитов.
            /// </summary>
            LostUnits_All,

            /// <summary>
            /// Потеряно в защите.
            /// </summary>
            LostUnits_Defense,

            /// <summary>
            /// Потеряно в нападении.
            /// </summary>
            LostUnits_Capture,

            /// <summary>
            /// Потеряно при прочих случаях.
            /// </summary>
            LostUnits_Crusade,

            /// <summary>
            /// Потеряно обычных.
            /// </summary>
            LostUnits_Normal,

            /// <summary>
            /// Потеряно скоростных.
            /// </summary>
            LostUnits_Speedy,

            /// <summary>
            /// Потеряно сильных.
            /// </summary>
            LostUnits_Strong,

            /// <summary>
            /// Произведено улучшений.
            /// </summary>
            DoneUpgrades_All,

            /// <summary>
            /// Улучшено до 2-го уровня.
            /// </summary>
            DoneUpgrades_Level2,

            /// <summary>
            /// Улучшено до 3-го уровня.
            /// </summary>
            DoneUpgrades_Level3,

            /// <summary>
            /// Улучшено до 4-го уровня.
            /// </summary>
            DoneUpgrades_Level4,

            /// <summary>
            /// Улучшено до 5-го уровня.
            /// </summary>
            DoneUpgrades_Level5,

            /// <summary>
            /// Всего потеряно зданий.
            /// </summary>
            LostBuildings_All,

            /// <summary>
            /// Потеряно казарм.
            /// </summary>
            LostBuildings_Casarm,

            /// <summary>
            /// Потеряно замков.
            /// </summary>
            LostBuildings_Castle,

            /// <summary>
            /// Потеряно пушек.
            /// </summary>
            LostBuildings_Cannon,

            /// <summary>
            /// Потеряно кузниц.
            /// </summary>
            LostBuildings_Smithy,

            /// <summary>
            /// Потеряно конюшен.
            /// </summary>
            LostBuildings_Stable,

            /// <summary>
            /// Потеряно зданий 1-го уровня.
            /// </summary>
            LostBuildings_Level1,

            /// <summary>
            /// Потеряно зданий 2-го уровня.
            /// </summary>
            LostBuildings_Level2,

            /// <summary>
            /// Потеряно зданий 3-го уровня.
            /// </summary>
            LostBuildings_Level3,

            /// <summary>
            /// Потеряно зданий 4-го уровня.
            /// </summary>
            LostBuildings_Level4,

            /// <summary>
            /// Потеряно зданий 5-го уровня.
            /// </summary>
            LostBuildings_Level5,

            /// <summary>
            /// Всего захвачено зданий.
            /// </summary>
            CapturedBuildings_All,

            /// <summary>
            /// Захвачено казарм.
            /// </summary>
            CapturedBuildings_Casarm,

            /// <summary>
            /// Захвачено замков.
            /// </summary>
            CapturedBuildings_Castle,

            /// <summary>
            /// Захвачено пушек.
            /// </summary>
            CapturedBuildings_Cannon,

            /// <summary>
            /// Захвачено кузниц.
            /// </summary>
            CapturedBuildings_Smithy,

            /// <summary>
            /// Захвачено конюшен.
            /// </summary>
            CapturedBuildings_Stable,

            /// <summary>
            /// Захвачено зданий 1-го уровня.
            /// </summary>
            CapturedBuildings_Level1,

            /// <summary>
            /// Захвачено зданий 2-го уровня.
            /// </summary>
            CapturedBuildings_Level2,

            /// <summary>
            /// Захвачено зданий 3-го уровня.
            /// </summary>
            CapturedBuildings_Level3,

            /// <summary>
            /// Захвачено зданий 4-го уровня.
            /// </summary>
            CapturedBuildings_Level4,

            /// <summary>
            /// Захвачено зданий 5-го уровня.
            /// </summary>
            CapturedBuildings_Level5,

            /// <summary>
            /// Удачных атак.
            /// </summary>
            DoneAttacks_Success,

            /// <summary>
            /// Проигранных атак.
            /// </summary>
            DoneAttacks_Failure,

            /// <summary>
            /// Sentinel, not a statistic: it sizes _counters and ends the save loops.
            /// </summary>
            Count
        }

        /// <summary>
        /// Chosen by AIDoThink on each think; it selects which move runs and so which attack
        /// thresholds and check order apply.
        /// </summary>
        public enum Policy
        {
            Aggressive,
            Expansive,
            Defensive,
        }

        /// <summary>
        /// Pause in seconds after a launched assault, indexed by _level.currDifficulty, so the
        /// difficulty must fall in 0 to 4; from index 0 to 4 the pause falls from 21 to 9 seconds.
        /// </summary>
        public static float[] AssaultTimeouts =
        {
            21.0f,
            18.0f,
            15.0f,
            12.0f,
            9.0f
        };

        /// <summary>
        /// Pause in seconds after CheckSupport sends an army, indexed by _level.currDifficulty like
        /// AssaultTimeouts.
        /// </summary>
        public static float[] SupportTimeouts =
        {
            11.5f,
            9.0f,
            6.5f,
            14.0f,
            1.5f
        };

        /// <summary>
        /// Pause in seconds after CheckUpgrade sends an army, indexed by _level.currDifficulty.
        /// </summary>
        public static float[] UpgradeTimeouts =
        {
            11.5f,
            9.0f,
            6.5f,
            14.0f,
            1.5f
        };

        /// <summary>
        /// Pause in seconds after CheckRegroup sends an army, indexed by _level.currDifficulty.
        /// </summary>
        public static float[] RegroupTimeouts =
        {
            11.5f,
            9.0f,
            6.5f,
            14.0f,
            1.5f
        };

        /// <summary>
        /// Base skill values indexed by Enum_Skills, read when ID is 1; there must be an entry for
        /// every skill below Enum_Skills.Count.
        /// </summary>
        public static float[] PlayerCurrSkillValue =
        {
            1.0f,
            1.0f,
            1.0f,
            1.0f,
            1.0f,
            1.0f,
            1.0f,
            1.0f,
        };

        /// <summary>
        /// Multiplier applied to the base skill while a boost timer runs, read when ID is 1; with
        /// these defaults a boosted skill is 1.0 * 2.0 = 2.0.
        /// </summary>
        public static float[] PlayerCurrBoostValue =
        {
            2.0f,
            2.0f,
            2.0f,
            2.0f,
            2.0f,
            2.0f,
            2.0f,
            2.0f,
        };

        /// <summary>
        /// Per-skill duration for ID 1; SyncUpdate uses it only for WarEnergy and WarTrophy, as the
        /// seconds a charge takes to fill at skill 1.0.
        /// </summary>
        public static float[] PlayerCurrBoostDuration =
        {
            10.0f,
            10.0f,
            10.0f,
            10.0f,
            10.0f,
            10.0f,
            10.0f,
            10.0f,
        };

        /// <summary>
        /// Base skill values used for every ID other than 1, indexed by Enum_Skills.
        /// </summary>
        public static float[] Enemy0CurrSkillValue =
        {
            1.0f,
            1.0f,
            1.0f,
            1.0f,
            1.0f,
            1.0f,
            1.0f,
            1.0f,
        };

        /// <summary>
        /// Boost multipliers used for every ID other than 1.
        /// </summary>
        public static float[] Enemy0CurrBoostValue =
        {
            2.0f,
            2.0f,
            2.0f,
            2.0f,
            2.0f,
            2.0f,
            2.0f,
            2.0f,
        };

        /// <summary>
        /// Charge durations used for every ID other than 1.
        /// </summary>
        public static float[] Enemy0CurrBoostDuration =
        {
            10.0f,
            10.0f,
            10.0f,
            10.0f,
            10.0f,
            10.0f,
            10.0f,
            10.0f,
        };

        /// <summary>
        /// Byte colours per player in Players order, all fully opaque.
        /// </summary>
        public static Color32[] Color32Values =
        {
            new Color32(192, 192, 192, 255),
            new Color32(255, 64, 64, 255),
            new Color32(64, 255, 255, 255),
            new Color32(64, 255, 64, 255),
            new Color32(255, 255, 64, 255),
        };

        /// <summary>
        /// Float colours per player in Players order, each with alpha 0.75.
        /// </summary>
        public static Color[] ColorValues =
        {
            new Color(0.75f, 0.75f, 0.75f, 0.75f),
            new Color(1.00f, 0.40f, 0.40f, 0.75f),
            new Color(0.00f, 1.00f, 1.00f, 0.75f),
            new Color(0.30f, 1.00f, 0.30f, 0.75f),
            new Color(1.00f, 1.00f, 0.00f, 0.75f),
        };

        /// <summary>
        /// Display names per player in the same order as Players.
        /// </summary>
        public static string[] ColorNames =
        {
            "Gray",
            "Red",
            "Blue",
            "Green",
            "Yellow",
        };

        /// <summary>
        /// Matches the five entries of Players and of the colour arrays.
        /// </summary>
        public static int maxPlayers = 5;
        /// <summary>
        /// Shared by all players and set outside this class; AIDoThink divides allResources by
        /// activePlayers + 1 to get the fair resource share.
        /// </summary>
        public static int activePlayers = 0;

        /// <summary>
        /// Shared standings, set outside this class and compared with ID in AIDoThink to choose the
        /// policy.
        /// </summary>
        public static int strongestID = 0;
        public static int weakestID = 0;
        /// <summary>
        /// Upper bound on how many of this player's buildings CheckAssault pools against one
        /// target; static, so AIDoThink rerolls it before each player's own decision.
        /// </summary>
        public static int maxArmiesAttack = 3;

        /// <summary>
        /// Totals across all players, set outside this class; only allResources is read here, to
        /// compute the fair resource share.
        /// </summary>
        public static float allResources = 0;
        public static float allPopulation = 0;

        /// <summary>
        /// Score of one hostile building as an assault target, built by CheckAssault from the
        /// best-ranked sources that can reach it.
        /// </summary>
        public class IndexTargetRaiting
        {
            public bool viableTarget;
            /// <summary>
            /// Number of sources added to sources before the target became viable or the source
            /// limit was reached.
            /// </summary>
            public int armiesNeededToCapture;
            public float finalProfit;
            public float sumProjDamage;
            public float sumCasualites;
            public float sumArmiesTime;
            public float profitDamage;
            public LevelVO_Building target;
            public List<IndexSourceRaiting> sources;

            public IndexTargetRaiting()
            {
            }

            /// <summary>
            /// Sort key for SortByIndexForTarget: the combined finalProfit, not profitDamage.
            /// </summary>
            public float Index
            {
                get { return finalProfit; }
            }
        }

        /// <summary>
        /// Score of one own building as an army source against a given target or, in CheckRegroup,
        /// as a gathering point.
        /// </summary>
        public class IndexSourceRaiting
        {
            public float survivalRate;
            public float localProjDamage;
            public float localCasualties;
            /// <summary>
            /// In CheckAssault this is expected damage minus route losses minus the target's growth
            /// during travel; in CheckRegroup it is army strength per casualty per unit time.
            /// </summary>
            public float index;
            public LevelVO_Building source;
            public LevelVO_Building.Route route;

            public IndexSourceRaiting()
            {
            }

            public float Index
            {
                get { return index; }
            }
        }

        /// <summary>
        /// Candidate route for sending an army to an own building, used by support, upgrade and
        /// regroup; only the top-rated route is launched.
        /// </summary>
        public class IndexSupportRating
        {
            public float survivalRate;
            public float profitSupport;
            public LevelVO_Building.Route route;

            public IndexSupportRating()
            {
            }

            public float Index
            {
                get { return profitSupport; }
            }
        }

        /// <summary>
        /// Assault target chosen in the current decision; AIDoThink clears it before each move, so
        /// CheckRegroup only acts after CheckAssault in the same move has set it.
        /// </summary>
        private IndexTargetRaiting bestTarget = null;

        /// <summary>
        /// Sorts in place: viable targets first, then by descending finalProfit.
        /// b.viableTarget.CompareTo(a.viableTarget) is positive when only b is viable, which places
        /// b ahead.
        /// </summary>
        public static void SortByIndexForTarget(List<IndexTargetRaiting> list)
        {
            list.Sort(delegate(IndexTargetRaiting a, IndexTargetRaiting b)
            {
                if (a.viableTarget != b.viableTarget)
                    return b.viableTarget.CompareTo(a.viableTarget);

                return b.Index.CompareTo(a.Index);
            }
            );
        }

        /// <summary>
        /// Sorts source ratings in place by descending index, so element 0 is the best source.
        /// </summary>
        public static void SortByIndexForSource(List<IndexSourceRaiting> list)
        {
            list.Sort(delegate(IndexSourceRaiting a, IndexSourceRaiting b)
            {
                return b.Index.CompareTo(a.Index);
            }
            );
        }


        /// <summary>
        /// Sorts support ratings in place by descending profitSupport; callers launch only element
        /// 0.
        /// </summary>
        public static void SortByIndexForSupport(List<IndexSupportRating> list)
        {
            list.Sort(delegate(IndexSupportRating a, IndexSupportRating b)
            {
                return b.Index.CompareTo(a.Index);
            }
            );
        }

        /// <summary>
        /// Only when this is true does SyncUpdate run AIDoThink; boost timers advance either way.
        /// </summary>
        public bool AI = true;
        public bool dead;
        public bool sleep;
        public bool isUnderAttack;
        /// <summary>
        /// Countdown in seconds to this player's next AI decision; a value of zero or less triggers
        /// a move in AIDoThink.
        /// </summary>
        public float timeOut = -1.0f;
        /// <summary>
        /// Starting policy until AIDoThink's standings checks replace it; it keeps its last value
        /// when none of those checks match.
        /// </summary>
        public Policy currentPolicy = Policy.Expansive;
        /// <summary>
        /// Building level bounds for the player, set outside this class; midBuildingLevel splits
        /// donors from receivers in CheckUpgrade.
        /// </summary>
        public float minBuildingLevel = 1.0f;
        public float midBuildingLevel = 1.0f;
        public float maxBuildingLevel = 1.0f;
        /// <summary>
        /// Effective skill values per Enum_Skills, rewritten by SyncUpdate from the base tables
        /// plus any running boost.
        /// </summary>
        public float[] skillPoints = new float[(int) Enum_Skills.Count];
        /// <summary>
        /// For the six army and building skills, the seconds of boost left; for WarEnergy and
        /// WarTrophy, a charge between 0 and 1.
        /// </summary>
        public float[] boostTimers = new float[(int) Enum_Skills.Count];

        /// <summary>
        /// Statistic values indexed by Counters, zeroed in the constructor.
        /// </summary>
        private int[] _counters;
        /// <summary>
        /// Preference fields per counter in Counters order, created by ReadSave; WriteSave and
        /// ClearSave index it, so ReadSave must run first.
        /// </summary>
        private List<PrefsFieldInt> _pfCounters;

        /// <summary>
        /// Thresholds on factorPopulation, overwritten by each move; CheckAssault compares against
        /// them to set the required profit and to decide on regrouping.
        /// </summary>
        public float factorSuccessfulAttack;
        public float factorUseful;
        public float factorRisky;
        public float factorRegrouping;
        public float factorPopulation;

        /// <summary>
        /// Resources and population of this player, set outside this class and combined by
        /// AIDoThink into factorPopulation.
        /// </summary>
        public float curResources;
        public float curPopulation;
        public float maxPopulation;
        public float limPopulation;

        /// <summary>
        /// Owner id compared with building.playerID; an ID of 1 also selects the Player tables
        /// rather than the Enemy0 ones.
        /// </summary>
        public int ID;

        /// <summary>
        /// Effective skill values including any boost, as last written by SyncUpdate.
        /// </summary>
        public float armyArmor
        {
            get { return skillPoints[(int) Enum_Skills.ArmyArmor]; }
        }

        public float armyPower
        {
            get { return skillPoints[(int) Enum_Skills.ArmyPower]; }
        }

        public float armySpeed
        {
            get { return skillPoints[(int) Enum_Skills.ArmySpeed]; }
        }

        public float buildingArmor
        {
            get { return skillPoints[(int) Enum_Skills.BuildingArmor]; }
        }

        public float buildingPower
        {
            get { return skillPoints[(int) Enum_Skills.BuildingPower]; }
        }

        public float buildingSpeed
        {
            get { return skillPoints[(int) Enum_Skills.BuildingSpeed]; }
        }

        /// <summary>
        /// Reads the pause for the level's current difficulty.
        /// </summary>
        private float assaultTimeout
        {
            get { return AssaultTimeouts[(int) _level.currDifficulty]; }
        }

        private float supportTimeout
        {
            get { return SupportTimeouts[(int) _level.currDifficulty]; }
        }

        private float upgradeTimeout
        {
            get { return UpgradeTimeouts[(int) _level.currDifficulty]; }
        }

        private float regroupTimeout
        {
            get { return RegroupTimeouts[(int) _level.currDifficulty]; }
        }

        /// <summary>
        /// Stores the level, gives the player a random first decision delay from ShadowMath, clears
        /// the counters and sets each skill to its base value with no boost running.
        /// </summary>
        public LevelVO_Player(Model_Level level)
        {
            _level = level;
            timeOut = ShadowMath.RandomValue(1.0f);

            _counters = new int[(int) Counters.Count];
            for (int j = 0; j < (int)Counters.Count; j++)
            {
                _counters[j] = 0;
            }

            // Enum_Skills values are stepped from 0 to Count, so skillPoints and boostTimers get
            // one slot per skill.
            for (Enum_Skills i = 0; i < Enum_Skills.Count; i++)
            {
                // ID == 1 picks the Player base table; any other ID picks the Enemy0 table.
                float value = ID == 1 ? PlayerCurrSkillValue[(int) i] : Enemy0CurrSkillValue[(int) i];
                boostTimers[(int) i] = 0.0f;
                skillPoints[(int) i] = value;
            }
        }

        /// <summary>
        /// Adds value to a counter; killing units and capturing buildings also charge the WarEnergy
        /// and WarTrophy meters.
        /// </summary>
        public void IncCounter(Counters counter, int value = 1)
        {
            _counters[(int) counter] += value;

            // The charge step does not scale with value: each call adds skill / 1800, so at skill
            // 1.0 it takes 1800 calls to fill an empty meter.
            if (counter == Counters.KilledUnits_All)
            {
                float skillValue = ID == 1 ? PlayerCurrSkillValue[(int) Enum_Skills.WarEnergy] : Enemy0CurrSkillValue[(int) Enum_Skills.WarEnergy];
                if (boostTimers[(int) Enum_Skills.WarEnergy] < 1.0f)
                {
                    // The step is added only while the meter is below 1, and the clamp below caps
                    // any overshoot, so the meter stays within 0 to 1.
                    boostTimers[(int) Enum_Skills.WarEnergy] += (skillValue / 1800.0f);
                }

                if (boostTimers[(int) Enum_Skills.WarEnergy] > 1.0f)
                {
                    boostTimers[(int) Enum_Skills.WarEnergy] = 1.0f;
                }
            }

            // Each call adds skill / 30 to the WarTrophy meter; at skill 1.0, 30 calls fill it
            // from empty.
            if (counter == Counters.CapturedBuildings_All)
            {
                float skillValue = ID == 1 ? PlayerCurrSkillValue[(int) Enum_Skills.WarTrophy] : Enemy0CurrSkillValue[(int) Enum_Skills.WarTrophy];
                if (boostTimers[(int) Enum_Skills.WarTrophy] < 1.0f)
                {
                    boostTimers[(int) Enum_Skills.WarTrophy] += (skillValue / 30.0f);
                }

                if (boostTimers[(int) Enum_Skills.WarTrophy] > 1.0f)
                {
                    boostTimers[(int) Enum_Skills.WarTrophy] = 1.0f;
                }
            }
        }

        /// <summary>
        /// Returns the raw count; the counter index must be below Counters.Count.
        /// </summary>
        public int GetCounter(Counters counter)
        {
            return _counters[(int) counter];
        }

        /// <summary>
        /// Per-frame update: every skill's timer is advanced before the early returns, so boosts
        /// run out and meters fill even for dead, sleeping or human players.
        /// </summary>
        public override void SyncUpdate()
        {
            for (Enum_Skills i = 0; i < Enum_Skills.Count; i++)
            {
                // ID == 1 reads the Player tables, any other ID the Enemy0 tables, for the base
                // value, boost multiplier and duration.
                float skillValue = ID == 1 ? PlayerCurrSkillValue[(int) i] : Enemy0CurrSkillValue[(int) i];
                float boostValue = ID == 1 ? PlayerCurrBoostValue[(int) i] : Enemy0CurrBoostValue[(int) i];
                float boostDuration = ID == 1 ? PlayerCurrBoostDuration[(int) i] : Enemy0CurrBoostDuration[(int) i];

                // The six army and building cases share one rule; WarEnergy and WarTrophy charge
                // instead of counting down.
                switch (i)
                {
                    case Enum_Skills.ArmyArmor:
                        {
                            // While boost time remains it is reduced by the frame time and the
                            // skill is base times multiplier, for example 1.0 * 2.0 = 2.0; the
                            // frame that drives the timer below zero is still boosted.
                            if (boostTimers[(int) i] > 0.0f)
                            {
                                boostTimers[(int) i] -= Model_Level.DeltaFrameTime;
                                skillPoints[(int) i] = (skillValue * boostValue);
                            }
                            else
                            {
                                // After the boost ends the timer is pinned at 0 so it cannot drift
                                // negative, and the skill returns to its base value.
                                boostTimers[(int) i] = 0.0f;
                                skillPoints[(int) i] = skillValue;
                            }
                            break;
                        }
                    case Enum_Skills.ArmyPower:
                        {
                            if (boostTimers[(int) i] > 0.0f)
                            {
                                boostTimers[(int) i] -= Model_Level.DeltaFrameTime;
                                skillPoints[(int) i] = (skillValue * boostValue);
                            }
                            else
                            {
                                boostTimers[(int) i] = 0.0f;
                                skillPoints[(int) i] = skillValue;
                            }
                            break;
                        }
                    case Enum_Skills.ArmySpeed:
                        {
                            if (boostTimers[(int) i] > 0.0f)
                            {
                                boostTimers[(int) i] -= Model_Level.DeltaFrameTime;
                                skillPoints[(int) i] = (skillValue * boostValue);
                            }
                            else
                            {
                                boostTimers[(int) i] = 0.0f;
                                skillPoints[(int) i] = skillValue;
                            }
                            break;
                        }
                    case Enum_Skills.BuildingArmor:
                        {
                            if (boostTimers[(int) i] > 0.0f)
                            {
                                boostTimers[(int) i] -= Model_Level.DeltaFrameTime;
                                skillPoints[(int) i] = (skillValue * boostValue);
                            }
                            else
                            {
                                boostTimers[(int) i] = 0.0f;
                                skillPoints[(int) i] = skillValue;
                            }
                            break;
                        }
                    case Enum_Skills.BuildingPower:
                        {
                            if (boostTimers[(int) i] > 0.0f)
                            {
                                boostTimers[(int) i] -= Model_Level.DeltaFrameTime;
                                skillPoints[(int) i] = (skillValue * boostValue);
                            }
                            else
                            {
                                boostTimers[(int) i] = 0.0f;
                                skillPoints[(int) i] = skillValue;
                            }
                            break;
                        }
                    case Enum_Skills.BuildingSpeed:
                        {
                            if (boostTimers[(int) i] > 0.0f)
                            {
                                boostTimers[(int) i] -= Model_Level.DeltaFrameTime;
                                skillPoints[(int) i] = (skillValue * boostValue);
                            }
                            else
                            {
                                boostTimers[(int) i] = 0.0f;
                                skillPoints[(int) i] = skillValue;
                            }
                            break;
                        }
                    case Enum_Skills.WarEnergy:
                        {
                            if (boostTimers[(int) i] < 1.0f)
                            {
                                // For WarEnergy and WarTrophy the timer is a charge from 0 to 1.
                                // It fills over boostDuration seconds scaled by skill, so the defaults of
                                // 1.0 and 10.0 fill it from empty in 10 seconds.
                                boostTimers[(int) i] += ((Model_Level.DeltaFrameTime * skillValue) / boostDuration);
                            }

                            if (boostTimers[(int) i] > 1.0f)
                            {
                                boostTimers[(int) i] = 1.0f;
                            }

                            break;
                        }
                    case Enum_Skills.WarTrophy:
                        {
                            if (boostTimers[(int) i] < 1.0f)
                            {
                                boostTimers[(int) i] += ((Model_Level.DeltaFrameTime * skillValue) / boostDuration);
                            }

                            if (boostTimers[(int) i] > 1.0f)
                            {
                                boostTimers[(int) i] = 1.0f;
                            }

                            break;
                        }
                }
            }

            // AI decisions stop for a dead or sleeping player, and for a player with AI off.
            if (dead || sleep)
                return;

            if (!AI)
                return;

            AIDoThink();
        }

        /// <summary>
        /// Looks for a hostile building this player can take, pools up to maxArmiesAttack of its
        /// own armies against it and launches them; returns the pause before the next decision, or
        /// 0 when nothing was sent.
        /// </summary>
        private float CheckAssault()
        {
            float timeout = 0.0f;

            LogA("=== Start Attack");

            // Own buildings whose surplus clears the reserve can attack; of the other buildings,
            // only those flagged isUnderAttack are considered as targets.
            var listOfMyBuildings = new List<LevelVO_Building>();
            var listOfHostileBuildings = new List<LevelVO_Building>();
            var listOfActiveBuildings = _level.listOfBuildings;

            for (int i = 0; i < listOfActiveBuildings.Count; i++)
            {
                LevelVO_Building building = listOfActiveBuildings[i];

                if (building.playerID == ID)
                {
                    float sumPopulation = GetSumPopulation(building, false);
                    float minPopulation = GetMinPopulation(building);

                    // Both sides are truncated to int before comparing, so a 9.8 reserve against
                    // 9.2 units (9 against 9) still passes.
                    if ((int) minPopulation > (int) sumPopulation)
                        continue;

                    listOfMyBuildings.Add(building);
                }
                else
                {
                    if (!building.isUnderAttack)
                        continue;

                    listOfHostileBuildings.Add(building);
                }
            }

            LogA("   >INFO my=" + listOfMyBuildings.Count + " / enemy=" + listOfHostileBuildings.Count);

            var listOfTargets = new List<IndexTargetRaiting>();
            var listOfAccum = new List<IndexSourceRaiting>();

            // Computed before the empty-list check; with 2 usable buildings and maxArmiesAttack 4
            // at most 2 sources join one target.
            int countSources = Mathf.Min(listOfMyBuildings.Count, maxArmiesAttack);

            // Nothing can be attacked without a usable source and a candidate target, so the check
            // returns 0 and the caller tries the next check.
            if ((listOfMyBuildings.Count == 0) || (listOfHostileBuildings.Count == 0))
                return timeout;

            for (int j = 0; j < listOfHostileBuildings.Count; j++)
            {
                LevelVO_Building lvl_target = listOfHostileBuildings[j];

                LevelVO_Player playerTarget = _level.players[lvl_target.playerID];

                // Damage still needed is the mean of the capture cost and full population times
                // armor, less damage already on its way; for NeedDamageToCapture 40, maxPopulation
                // 20, armor 1.5 and 10 existing, that is 20 + 15 - 10 = 25.
                float needDamage = ((0.5f * lvl_target.NeedDamageToCapture) + (0.5f * lvl_target.maxPopulation * lvl_target.curBuildingArmor));
                float existsDamage = lvl_target.ExistsDamageToCapture;

                needDamage -= existsDamage;

                // A target whose incoming damage already covers the need is skipped.
                if (needDamage <= 0.0f)
                    continue;

                // listOfAccum is reused for every target, so it is cleared before this target's
                // sources are rated.
                listOfAccum.Clear();

                int count_my = listOfMyBuildings.Count;
                for (int k = 0; k < count_my; k++)
                {
                    LevelVO_Building lvl_source = listOfMyBuildings[k];

                    // A source with no route to this target cannot take part.
                    LevelVO_Building.Route route = lvl_source.GetRoute(lvl_target);
                    if (route == null)
                        continue;

                    IndexSourceRaiting indexSourceRaiting = new IndexSourceRaiting();
                    indexSourceRaiting.route = route;
                    indexSourceRaiting.source = lvl_source;
                    // Share of the army expected to arrive: 10 casualties from 40 units gives
                    // 0.75, clamped at 0 when losses exceed the army.
                    indexSourceRaiting.survivalRate = Mathf.Max(0.0f, 1.0f - ((float) route.casualties / lvl_source.ProjectedArmySize));

                    indexSourceRaiting.localProjDamage = lvl_source.ProjectedArmySize * lvl_source.curArmyPower;
                    indexSourceRaiting.localCasualties = route.casualties * lvl_source.curArmyPower;

                    // A source scores its damage less route losses and the damage the target
                    // regrows while the army travels.
                    indexSourceRaiting.index = indexSourceRaiting.localProjDamage - indexSourceRaiting.localCasualties - (lvl_target.ProjectedGrowth(route.armyTime) * lvl_target.curBuildingArmor);

                    listOfAccum.Add(indexSourceRaiting);
                }

                LogA("   >INFO by enemy = " + lvl_target.nodeID + " sources = " + listOfAccum.Count);

                if (listOfAccum.Count == 0)
                    continue;

                // The best sources come first, so the loop below adds them in order until the
                // target becomes viable.
                SortByIndexForSource(listOfAccum);

                IndexTargetRaiting indexTargetRaiting = new IndexTargetRaiting();
                indexTargetRaiting.sources = new List<IndexSourceRaiting>();
                indexTargetRaiting.target = lvl_target;
                // A target starts not viable with zeroed sums, and only becomes viable if the
                // pooled sources push profitDamage above 1.
                indexTargetRaiting.viableTarget = false;
                indexTargetRaiting.profitDamage = 0.0f;
                indexTargetRaiting.sumProjDamage = 0.0f;
                indexTargetRaiting.sumCasualites = 0.0f;
                indexTargetRaiting.sumArmiesTime = 0.0f;

                // Arrival-time bookkeeping for the sync factor, which grows as more lossy armies
                // arrive close together.
                float timeMin = float.MaxValue;
                float timeMax = float.MinValue;
                float timeSum = 0;
                float timeMaxAll = float.MinValue;
                float syncCount = 0;
                float syncFactor = 1.0f;
                
                // Sources are added one at a time up to countSources; the check against
                // listOfAccum.Count handles targets reachable by fewer sources.
                for (int k = 0; k < countSources; k++)
                {
                    if (k >= listOfAccum.Count)
                        break;

                    IndexSourceRaiting iData = listOfAccum[k];

                    indexTargetRaiting.sumProjDamage += iData.localProjDamage;
                    indexTargetRaiting.sumCasualites += iData.localCasualties;

                    // Only sources that lose units on the way affect the sync factor.
                    if (iData.localCasualties > 0)
                    {
                        timeMax = Mathf.Max(timeMax, iData.route.armyTime);
                        timeMin = Mathf.Min(timeMin, iData.route.armyTime);

                        float timeDiff = (timeMax - timeMin);

                        timeSum += (iData.route.armyTime - iData.route.unitTime);

                        // The first lossy source leaves syncFactor at 1 because syncCount is 0.
                        // With armyTime/unitTime of 10/8 and then 12/9, timeSum is 5 and the
                        // spread is 2, so the second gives 1 + 1 * (1 - 2 / 5) = 1.6.
                        syncFactor = 1.0f + (syncCount * Mathf.Max(0.0f, 1.0f - (timeDiff / timeSum)));
                        syncCount += 1;

                    }

                    // timeMaxAll tracks the slowest arrival among all added sources, including those
                    // with no casualties, because the target keeps growing until the last army
                    // lands.
                    timeMaxAll = Mathf.Max(timeMaxAll, iData.route.armyTime);

                    float projDamage = needDamage + (lvl_target.ProjectedGrowth(timeMaxAll) * lvl_target.curBuildingArmor);

                    LogA(" --- INFO sumProjDamage = " + indexTargetRaiting.sumProjDamage + " sumCasualites =" + indexTargetRaiting.sumCasualites);

                    // Only the casualties are divided by syncFactor. For 40 damage, 10 casualties,
                    // factor 1.6 and 31 damage needed: (40 - 6.25) / 31 ≈ 1.09.
                    indexTargetRaiting.profitDamage = Mathf.Max(0.0f, (indexTargetRaiting.sumProjDamage - indexTargetRaiting.sumCasualites / syncFactor) / projDamage);

                    LogA(" --- INFO syncFactor=" + syncFactor + " projDamageNeeded=" + projDamage);

                    // Counts the sources pooled so far, including the one being added now.
                    indexTargetRaiting.armiesNeededToCapture++;

                    indexTargetRaiting.sources.Add(iData);

                    // Adding stops as soon as the pooled damage exceeds the need, so no more
                    // armies than necessary are committed.
                    if (indexTargetRaiting.profitDamage > 1.0f)
                    {
                        indexTargetRaiting.viableTarget = true;
                        break;
                    }
                }

                // A target player with a lower share of its population ceiling rates higher: 20 of
                // 40 gives 1.5, a full population gives 1.
                float factorResources = 2.0f - (playerTarget.curPopulation / playerTarget.maxPopulation);
                float priority = lvl_target.RatingForCapture + (lvl_target.level / 5.0f);
                // hateFactor and stupFactor on the target, indexed by this player's ID, are scaled
                // by this player's maxPopulation and enter the score as the ratio hate / stup.
                float hate = 1.0f + lvl_target.hateFactor[ID] / maxPopulation;
                float stup = 1.0f + lvl_target.stupFactor[ID] / maxPopulation;

                // For profitDamage 1.2, priority 1.1, hate/stup 1.2, factorResources 1.5 and one
                // army already attacking: 1.2 * 1.1 * 1.2 * 2.25 / 2 ≈ 1.78; more attackers divide
                // the score further.
                indexTargetRaiting.finalProfit = (indexTargetRaiting.profitDamage) * priority * (hate / stup) * factorResources * factorResources / (lvl_target._underAttack + 1);

                listOfTargets.Add(indexTargetRaiting);
            }

            LogA("   >INFO targets = " + listOfTargets.Count);

            // Every candidate was already covered or out of reach, so nothing is sent.
            if (listOfTargets.Count == 0)
                return timeout;

            // After sorting, viable targets lead, each group ordered by finalProfit.
            SortByIndexForTarget(listOfTargets);

            float needProfit = 1.0f;

            LogA("   >INFO " + currentPolicy + " factorPopulation = " + factorPopulation);

            // The fuller the player, the less damage ratio it demands: 0.24, 0.49 or 0.99 as
            // factorPopulation passes the risky, useful or successful-attack threshold; below all
            // three it does not attack.
            if (factorPopulation >= factorRisky)
            {
                needProfit = 0.25f - 0.01f;
            }
            else if (factorPopulation >= factorUseful)
            {
                needProfit = 0.50f - 0.01f;
            }
            else if (factorPopulation >= factorSuccessfulAttack)
            {
                needProfit = 1.00f - 0.01f;
            }
            else
            {
                return timeout;
            }

            // Targets are scanned in sorted order and the first that clears the bar is taken.
            for (int k = 0; k < listOfTargets.Count; k++)
            {
                IndexTargetRaiting it = listOfTargets[k];

                LogA("   >INFO target = " + it.target.nodeID + " profitDamage = " + it.profitDamage + " minProfitDamage=" + needProfit);

                // Faster-growing targets demand more: with needProfit 0.49 and curBuildingSpeed
                // 0.5 the bar is 0.49 * 1.5 = 0.735 of the needed damage.
                if (it.profitDamage >= needProfit * (1.0f + it.target.curBuildingSpeed))
                {
                    bestTarget = it;
                    break;
                }
            }

            // When no target clears the bar, a player above its regrouping threshold stores the
            // top-ranked target and lets CheckRegroup gather armies for it.
            if (bestTarget == null)
            {
                LogA("   >EXIT bestTarget = null");

                // The timeout CheckRegroup returns becomes this method's result, so a regroup
                // counts as the move.
                if (factorPopulation >= factorRegrouping)
                {
                    bestTarget = listOfTargets[0];
                    return CheckRegroup();
                }

                return timeout;
            }

            string str = string.Empty;

            // Every pooled source is launched toward the target, each with its own survival rate.
            for (int j = 0; j < bestTarget.sources.Count; j++)
            {
                IndexSourceRaiting it = bestTarget.sources[j];

                _level.Attack(it.route, it.survivalRate);

                str += it.source.nodeID + ", ";
            }

            LogA("   >DONE source = " + str + "bestTarget = " + bestTarget.target.nodeID);

            // A launched assault makes the player wait the difficulty's assault pause.
            timeout = assaultTimeout;

            LogT("Attack, timeout = " + timeout);

            return timeout;
        }

        /// <summary>
        /// Units left in a building once incoming attack is converted to units by dividing by
        /// armor; with support, friendly armies on their way are added. For 30 units, 12 attack
        /// power and armor 1.5: 30 - 8 = 22.
        /// </summary>
        private float GetSumPopulation(LevelVO_Building building, bool withSupport)
        {
            if (withSupport)
            {
                return building.currentPopulation + building.supportPower - building.attackPower / building.curBuildingArmor;
            }

            return building.currentPopulation - building.attackPower / building.curBuildingArmor;
        }

        /// <summary>
        /// Reserve of units a building should keep, as a fraction of maxPopulation that shrinks as
        /// curBuildingSpeed rises.
        /// </summary>
        private float GetMinPopulation(LevelVO_Building building, bool checkUnderAttack = true)
        {
            if (checkUnderAttack)
            {
                // At speed 1 the reserve is 0.8 of maxPopulation under attack and 0.4 otherwise;
                // at speed 0 both formulas give 2.0.
                return building.maxPopulation * (building.isUnderAttack ? (4.0f / (2.0f + building.curBuildingSpeed * 3.0f)) : (1.0f / (0.5f + building.curBuildingSpeed * 2.0f)));
            }

            // With checkUnderAttack false the under-attack formula is always used, which for any
            // positive speed gives a larger reserve than the peaceful one.
            return building.maxPopulation * 4.0f / (2.0f + building.curBuildingSpeed * 3.0f);
        }

        /// <summary>
        /// Sends one army from a building with surplus to an own building under attack whose units,
        /// counting support on the way, fall below half its reserve; returns the support pause, or
        /// 0 when nothing was sent.
        /// </summary>
        private float CheckSupport()
        {
            float timeout = 0.0f;

            var listOfMyDestitutes = new List<LevelVO_Building>();
            var listOfMyBuildings = new List<LevelVO_Building>();
            var listOfActiveBuildings = _level.listOfBuildings;

            Log("SUPPORT");

            for (int i = 0; i < listOfActiveBuildings.Count; i++)
            {
                LevelVO_Building building = listOfActiveBuildings[i];

                if (building.playerID != ID)
                    continue;

                float sumPopulation = GetSumPopulation(building, false);
                float minPopulation = GetMinPopulation(building);

                // Donors need units above the reserve after subtracting incoming attack.
                if ((int) sumPopulation > (int) minPopulation)
                {
                    listOfMyBuildings.Add(building);
                }

                // The endangered test counts support already on its way and uses half the reserve,
                // so a building below the donor reserve can still be left alone.
                sumPopulation = GetSumPopulation(building, true);
                minPopulation = GetMinPopulation(building) * 0.5f;

                if ((int) minPopulation > (int) sumPopulation && building.isUnderAttack)
                {
                    listOfMyDestitutes.Add(building);
                }
            }

            Log("   >INFO protect=" + listOfMyBuildings.Count + " destitute=" + listOfMyDestitutes.Count);

            // Both a donor and a building to help are needed before any route is rated.
            if (listOfMyBuildings.Count == 0)
                return timeout;

            if (listOfMyDestitutes.Count == 0)
                return timeout;

            // These are LevelVO_Building's own sorts over building lists, separate from this
            // class's sorts over rating lists.
            LevelVO_Building.SortByIndexForSupport(listOfMyBuildings);
            LevelVO_Building.SortByIndexForProtect(listOfMyDestitutes);

            float dstSumPopulation = 0.0f;
            float dstMinPopulation = 0.0f;

            var supports = new List<IndexSupportRating>();

            int countI = listOfMyDestitutes.Count;
            for (int i = 0; i < countI; i++)
            {
                LevelVO_Building dstB = listOfMyDestitutes[i];

                dstSumPopulation = GetSumPopulation(dstB, true);
                dstMinPopulation = GetMinPopulation(dstB) * 0.5f;

                LevelVO_Building.Route route;

                int countJ = listOfMyBuildings.Count;
                for (int j = 0; j < countJ; j++)
                {
                    LevelVO_Building srcB = listOfMyBuildings[j];

                    // needSupport depends only on the endangered building, so it is the same for
                    // every donor in this inner loop.
                    float needSupport = (dstMinPopulation - dstSumPopulation);
                    float haveSupport = srcB.ProjectedArmySize;

                    route = srcB.GetRoute(dstB);
                    if (route == null)
                        continue;

                    // Expected share of the donor's army that arrives, for example 6 losses from
                    // 20 units gives 0.7.
                    float survivalRate = Mathf.Max(0.0f, 1.0f - ((float) route.casualties / srcB.ProjectedArmySize));

                    Log("haveSupport=" + haveSupport + " survivalRate=" + survivalRate);

                    // Routes that would lose more than two thirds of the army are not used for
                    // support.
                    if (survivalRate < 0.33f)
                        continue;

                    IndexSupportRating indexSupportRating = new IndexSupportRating();
                    indexSupportRating.route = route;
                    indexSupportRating.survivalRate = survivalRate;
                    // The rating adds the shortfall to the expected arrivals and weights the sum
                    // by the receiver's RatingForProtect.
                    indexSupportRating.profitSupport = (needSupport + haveSupport * survivalRate) * dstB.RatingForProtect;

                    Log("profitSupport=" + indexSupportRating.profitSupport);

                    supports.Add(indexSupportRating);
                }
            }

            if (supports.Count == 0)
            {
                Log("   >EXIT listOfSupports=0");
                return timeout;
            }

            // All donor and receiver pairs compete in one list; only the top-rated pair is used.
            SortByIndexForSupport(supports);

            // Sending reinforcements uses the same _level.Attack call as an assault, with the
            // route's survival rate.
            _level.Attack(supports[0].route, supports[0].survivalRate);

            timeout = supportTimeout;

            LogT("Protect, timeout = " + timeout);

            Log("   >DONE supportTarget=" + supports[0].route.Target.ID);

            return timeout;
        }

        /// <summary>
        /// Gathers armies for bestTarget: finds the best-placed own building as a gathering point
        /// and sends it one army from another building with surplus; returns the regroup pause, or
        /// 0 when nothing was sent.
        /// </summary>
        private float CheckRegroup()
        {
            float timeout = 0.0f;

            Log("REGROUP");

            // Only CheckAssault sets bestTarget, so a regroup without a prior assault search in
            // this move does nothing.
            if (bestTarget == null)
            {
                Log("   >EXIT bestTarget=0");
                return timeout;
            }

            var listOfMyBuildings = new List<LevelVO_Building>();
            var listOfActiveBuildings = _level.listOfBuildings;
            var listOfAccum = new List<IndexSourceRaiting>();

            for (int i = 0; i < listOfActiveBuildings.Count; i++)
            {
                LevelVO_Building building = listOfActiveBuildings[i];

                if (building.playerID != ID)
                    continue;

                // Uses the larger reserve from GetMinPopulation's under-attack formula for every
                // building.
                float sumPopulation = GetSumPopulation(building, false);
                float minPopulation = GetMinPopulation(building, false);

                // Regroup works on own buildings with a surplus over the reserve, leaving out
                // very slow ones (speed below 0.1).
                if ((int) minPopulation >= (int) sumPopulation)
                    continue;

                if (building.curBuildingSpeed < 0.1f)
                    continue;

                listOfMyBuildings.Add(building);

                LevelVO_Building.Route route = building.GetRoute(bestTarget.target);
                if (route == null)
                    continue;

                IndexSourceRaiting indexSourceRaiting = new IndexSourceRaiting();
                indexSourceRaiting.route = route;
                indexSourceRaiting.source = building;
                // A strong, fast army on a cheap, short route to the target makes the best
                // gathering point.
                indexSourceRaiting.index = building.curArmyArmor * building.curArmyPower * building.curArmySpeed / route.casualties / route.unitTime;

                listOfAccum.Add(indexSourceRaiting);

                Log("   >INFO " + indexSourceRaiting.source.ID + " :" + route.casualties + " :" + indexSourceRaiting.index);
            }

            // A regroup needs a gathering point and at least one other building to send from.
            if (listOfMyBuildings.Count < 2)
            {
                Log("   >EXIT my<2");
                return timeout;
            }

            if (listOfAccum.Count == 0)
            {
                Log("   >EXIT listOfAccum=0");
                return timeout;
            }

            SortByIndexForSource(listOfAccum);

            // The top-ranked building becomes the gathering point; the rest may send to it.
            IndexSourceRaiting regroupBuilding = listOfAccum[0];

            var supports = new List<IndexSupportRating>();

            int countI = listOfMyBuildings.Count;
            for (int i = 0; i < countI; i++)
            {
                LevelVO_Building lvl_building = listOfMyBuildings[i];
                // The gathering point does not send armies to itself.
                if (regroupBuilding.source == lvl_building)
                    continue;

                LevelVO_Building.Route route = lvl_building.GetRoute(regroupBuilding.source);
                if (route == null)
                    continue;

                // Surplus is checked again here with the same reserve rule used to fill the list.
                float sumPopulation = GetSumPopulation(lvl_building, false);
                float minPopulation = GetMinPopulation(lvl_building, false);

                if ((int) minPopulation >= (int) sumPopulation)
                    continue;

                IndexSupportRating indexSupportRating = new IndexSupportRating();
                indexSupportRating.route = route;
                indexSupportRating.survivalRate = Mathf.Max(0.0f, 1.0f - ((float) route.casualties / lvl_building.ProjectedArmySize));
                // Favors senders that deliver the most surviving units per unit of travel time: 16
                // survivors over 4 time units gives 4.
                indexSupportRating.profitSupport = (indexSupportRating.survivalRate * lvl_building.ProjectedArmySize) / route.unitTime;

                supports.Add(indexSupportRating);
            }

            if (supports.Count == 0)
            {
                Log("   >EXIT listOfSupport=0");
                return timeout;
            }

            // Only the best sender is used in each decision; further regrouping waits for later
            // decisions.
            SortByIndexForSupport(supports);

            Log("   >DONE regroupTarget=" + supports[0].route.Target.ID);

            // The army goes to the gathering point, not to bestTarget itself.
            _level.Attack(supports[0].route, supports[0].survivalRate);

            timeout = regroupTimeout;

            LogT("Regroup, timeout = " + timeout);

            return timeout;
        }

        /// <summary>
        /// Sends one army from a building above midBuildingLevel to a lower or slow-growing own
        /// building that lacks supplies for its next upgrade; returns the upgrade pause, or 0 when
        /// nothing was sent.
        /// </summary>
        private float CheckUpgrade()
        {
            float timeout = 0.0f;

            var listOfMyDestitutes = new List<LevelVO_Building>();
            var listOfMyBuildings = new List<LevelVO_Building>();
            var listOfActiveBuildings = _level.listOfBuildings;

            Log("UPGRADE - " + midBuildingLevel);

            for (int i = 0; i < listOfActiveBuildings.Count; i++)
            {
                LevelVO_Building building = listOfActiveBuildings[i];

                if (building.playerID != ID)
                    continue;

                float sumPopulation = GetSumPopulation(building, false);
                float minPopulation = GetMinPopulation(building);
                
                // Donors must sit above the middle level and keep units beyond the reserve.
                if ((building.level > midBuildingLevel) && ((int) sumPopulation > (int) minPopulation))
                {
                    listOfMyBuildings.Add(building);
                }

                // For receivers the check counts support on the way and uses the larger reserve
                // formula; buildings already getting their upgrade cost in support are skipped.
                sumPopulation = GetSumPopulation(building, true);
                minPopulation = GetMinPopulation(building, false);

                if ((building.level < midBuildingLevel) && ((int) sumPopulation > (int) minPopulation) && (building.supportPower < building.curCostUpgrade))
                {
                    listOfMyDestitutes.Add(building);
                }

                // A building slower than 0.1 that is not yet at the level's maximum also
                // qualifies; if it also met the test above, it is listed twice and only gets
                // duplicate ratings.
                if ((building.curBuildingSpeed < 0.1f) && (building.level < _level.maximumBuildingLevel) && (building.supportPower < building.curCostUpgrade))
                {
                    listOfMyDestitutes.Add(building);
                }
            }

            Log("   >INFO upgrade=" + listOfMyBuildings.Count + " destitute=" + listOfMyDestitutes.Count);

            // Both a donor and a receiver are needed before any route is rated.
            if (listOfMyBuildings.Count == 0)
                return timeout;

            if (listOfMyDestitutes.Count == 0)
                return timeout;

            LevelVO_Building.SortByIndexForSupport(listOfMyBuildings);
            LevelVO_Building.SortByIndexForUpgrade(listOfMyDestitutes);

            float dstSumPopulation = 0.0f;

            var supports = new List<IndexSupportRating>();

            int countI = listOfMyDestitutes.Count;
            for (int i = 0; i < countI; i++)
            {
                LevelVO_Building lvl_destitutes = listOfMyDestitutes[i];

                dstSumPopulation = GetSumPopulation(lvl_destitutes, true);

                LevelVO_Building.Route route;

                int countJ = listOfMyBuildings.Count;
                for (int j = 0; j < countJ; j++)
                {
                    LevelVO_Building lvl_building = listOfMyBuildings[j];

                    // The shortfall covers the upgrade cost plus a full population beyond what the
                    // building will hold; it does not depend on the donor.
                    float needUpgrade = lvl_destitutes.curCostUpgrade + lvl_destitutes.maxPopulation - dstSumPopulation;
                    float haveUpgrade = lvl_building.ProjectedArmySize;

                    route = lvl_building.GetRoute(lvl_destitutes);
                    if (route == null)
                        continue;

                    float survivalRate = Mathf.Max(0.0f, 1.0f - ((float) route.casualties / lvl_building.ProjectedArmySize));

                    Log("haveUpgrade=" + haveUpgrade + " survivalRate=" + survivalRate);

                    // Upgrade supplies are only sent over routes where at least 67% of the army
                    // survives, stricter than the 33% used for defence.
                    if (survivalRate < 0.67f)
                        continue;

                    IndexSupportRating indexSupportRating = new IndexSupportRating();
                    indexSupportRating.route = route;
                    indexSupportRating.survivalRate = survivalRate;
                    // Weighted by the receiver's RatingForUpgrade, in the same shape as the
                    // support rating.
                    indexSupportRating.profitSupport = (needUpgrade + haveUpgrade * survivalRate) * lvl_destitutes.RatingForUpgrade;

                    Log("profitUpgrade=" + indexSupportRating.profitSupport);

                    supports.Add(indexSupportRating);
                }
            }

            if (supports.Count == 0)
            {
                Log("   >EXIT listOfSupports=0");
                return timeout;
            }

            SortByIndexForSupport(supports);

            // Only the top-rated donor and receiver pair is launched.
            _level.Attack(supports[0].route, supports[0].survivalRate);

            timeout = upgradeTimeout;

            LogT("Upgrade, timeout = " + timeout);

            Log("   >DONE supportTarget=" + supports[0].route.Target.ID);

            return timeout;
        }

        /// <summary>
        /// Sets the most attack-ready thresholds, then rolls the order of the checks; each later
        /// check runs only while the total is still 0, and the move falls back to a 1-second wait.
        /// </summary>
        private float AggressiveMove()
        {
            float timeout = 0.0f;

            // A threshold of 0 means any factorPopulation at least 0 is enough to attack at the
            // 0.99 bar.
            factorSuccessfulAttack = 0.0f;
            factorUseful = 0.5f;
            factorRisky = 0.66f;
            factorRegrouping = 0.75f;

            // A roll below 0.50 tries assault first, below 0.75 upgrade first, otherwise support
            // first.
            float diceRoll = ShadowMath.RandomValue(1.0f);
            if (diceRoll < 0.50f)
            {
                timeout += CheckAssault();

                // Every check returns 0 when it sends nothing, so a zero total means no action was
                // taken yet.
                if (timeout <= 0.0f)
                    timeout += CheckSupport();

                if (timeout <= 0.0f)
                    timeout += CheckUpgrade();

                // Guarantees a positive wait so AIDoThink does not run a fresh decision every
                // frame while nothing is possible.
                if (timeout <= 0.0f)
                    timeout += 1.0f;
            }
            else if (diceRoll < 0.75f)
            {
                timeout += CheckUpgrade();

                if (timeout <= 0.0f)
                    timeout += CheckSupport();

                if (timeout <= 0.0f)
                    timeout += CheckAssault();

                if (timeout <= 0.0f)
                    timeout += 1.0f;
            }
            else
            {
                timeout += CheckSupport();

                if (timeout <= 0.0f)
                    timeout += CheckUpgrade();

                if (timeout <= 0.0f)
                    timeout += CheckAssault();

                if (timeout <= 0.0f)
                    timeout += 1.0f;
            }

            return timeout;
        }

        /// <summary>
        /// Middle setting: attacks need factorPopulation of at least 0.25, and the roll spreads
        /// across the three check orders.
        /// </summary>
        private float ExpansiveMove()
        {
            float timeout = 0.0f;

            // Higher thresholds than the aggressive move, so this player needs more population or
            // resources before lowering its attack bar.
            factorSuccessfulAttack = 0.25f;
            factorUseful = 0.66f;
            factorRisky = 0.75f;
            factorRegrouping = 0.85f;

            float diceRoll = ShadowMath.RandomValue(1.0f);
            // A roll below 0.33 tries assault first, below 0.66 upgrade first, otherwise support
            // first.
            if (diceRoll < 0.33f)
            {
                timeout += CheckAssault();

                if (timeout <= 0.0f)
                    timeout += CheckUpgrade();

                if (timeout <= 0.0f)
                    timeout += CheckSupport();

                if (timeout <= 0.0f)
                    timeout += 1.0f;
            }
            else if (diceRoll < 0.66f)
            {
                timeout += CheckUpgrade();

                if (timeout <= 0.0f)
                    timeout += CheckSupport();

                if (timeout <= 0.0f)
                    timeout += CheckAssault();

                if (timeout <= 0.0f)
                    timeout += 1.0f;
            }
            else
            {
                timeout += CheckSupport();

                if (timeout <= 0.0f)
                    timeout += CheckUpgrade();

                if (timeout <= 0.0f)
                    timeout += CheckAssault();

                if (timeout <= 0.0f)
                    timeout += 1.0f;
            }

            return timeout;
        }

        /// <summary>
        /// Most cautious setting: attacks need factorPopulation of at least 0.5, and support comes
        /// first on the widest range of rolls.
        /// </summary>
        private float DefensiveMove()
        {
            float timeout = 0.0f;

            // Risky and regrouping share 0.95, so a regroup is only considered at the lowest
            // damage bar.
            factorSuccessfulAttack = 0.50f;
            factorUseful = 0.85f;
            factorRisky = 0.95f;
            factorRegrouping = 0.95f;

            // A roll below 0.25 tries assault first, below 0.75 support first, otherwise upgrade
            // first.
            float diceRoll = ShadowMath.RandomValue(1.0f);
            if (diceRoll < 0.25f)
            {
                timeout += CheckAssault();

                if (timeout <= 0.0f)
                    timeout += CheckSupport();

                if (timeout <= 0.0f)
                    timeout += CheckUpgrade();

                if (timeout <= 0.0f)
                    timeout += 1.0f;
            }
            else if (diceRoll < 0.75f)
            {
                timeout += CheckSupport();

                if (timeout <= 0.0f)
                    timeout += CheckUpgrade();

                if (timeout <= 0.0f)
                    timeout += CheckAssault();

                if (timeout <= 0.0f)
                    timeout += 1.0f;
            }
            else
            {
                timeout += CheckUpgrade();

                if (timeout <= 0.0f)
                    timeout += CheckSupport();

                if (timeout <= 0.0f)
                    timeout += CheckAssault();

                if (timeout <= 0.0f)
                    timeout += 1.0f;
            }

            return timeout;
        }

        /// <summary>
        /// Recomputes this player's standing and policy on every call, but only runs a move when
        /// the countdown has expired.
        /// </summary>
        private void AIDoThink()
        {
            float timeout = 0.0f;
            // Fair share of the total resources: 300 shared over 2 active players plus one gives
            // 100.
            float maxResources = allResources / (activePlayers + 1);

            // Rerolls the shared pool limit as 2 plus a random integer from ShadowMath before any
            // assault this call may make.
            maxArmiesAttack = 2 + ShadowMath.RandomValue(3);

            // Three nearly equal weights: 30 of a 60 limit, 30 of 40 max and half the fair
            // resources give 0.165 + 0.2475 + 0.165 ≈ 0.58; the resource part is capped at 1.
            factorPopulation = 0.33f * curPopulation / limPopulation + 0.33f * curPopulation / maxPopulation + 0.33f * Mathf.Min(1.0f, curResources / maxResources);

            // The checks run in order and the last match wins: rich and strongest gives
            // Aggressive, neither strongest nor weakest gives Expansive, rich and weakest gives
            // Defensive; any other case keeps the previous policy.
            if (curResources > maxResources && strongestID == ID)
            {
                currentPolicy = Policy.Aggressive;
            }

            if (strongestID != ID && weakestID != ID)
            {
                currentPolicy = Policy.Expansive;
            }

            // Placed last, so a player who is both strongest and weakest with resources above the
            // share ends up Defensive.
            if (curResources > maxResources && weakestID == ID)
            {
                currentPolicy = Policy.Defensive;
            }

            // Decisions only run once the countdown reaches zero; between them only the countdown
            // changes.
            if (timeOut <= 0.0f)
            {
                // Clearing the stored target keeps a regroup from using a target from an earlier
                // decision.
                bestTarget = null;
                switch (currentPolicy)
                {
                    case Policy.Aggressive:
                        timeout = AggressiveMove();
                        break;

                    case Policy.Expansive:
                        timeout = ExpansiveMove();
                        break;

                    case Policy.Defensive:
                        timeout = DefensiveMove();
                        break;
                }

                // The move's wait is added to the current value, so time overshot below zero comes
                // off the next wait: -0.3 plus 9 leaves 8.7.
                timeOut += timeout;
            }

            // The countdown drops by one frame on every call, including the call that just made a
            // decision.
            timeOut -= Model_Level.DeltaFrameTime;
        }

        private void Log(string str)
        {

        }

        private void LogA(string str)
        {
        }

        private void LogT(string str)
        {
            
        }

        /// <summary>
        /// Preference fields for the saved flags, created in ReadSave; WriteSave and ClearSave
        /// dereference them, so ReadSave must run first.
        /// </summary>
        private PrefsFieldInt pfIsDead;
        private PrefsFieldInt pfIsSleep;
        private PrefsFieldInt pfIsAI;
        private PrefsFieldFloat pfTimeOut;

        /// <summary>
        /// Creates a preference field for each saved flag and for every counter up to Count,
        /// passing the current values to each constructor.
        /// </summary>
        public override void ReadSave()
        {
            // Booleans are saved as integers, 1 for true and 0 for false.
            pfIsDead = new PrefsFieldInt(ShadowHelper.ToPrefsKey(Prefs.IsDead), (dead ? 1 : 0));
            pfIsSleep = new PrefsFieldInt(ShadowHelper.ToPrefsKey(Prefs.IsSleep), (sleep ? 1 : 0));
            pfIsAI = new PrefsFieldInt(ShadowHelper.ToPrefsKey(Prefs.IsAI), (AI ? 1 : 0));
            pfTimeOut = new PrefsFieldFloat(ShadowHelper.ToPrefsKey(Prefs.TimeOut), timeOut);

            _pfCounters = new List<PrefsFieldInt>();
            // Enum.GetValues returns values in ascending order, so _pfCounters lines up with the
            // (int) casts used in WriteSave and ClearSave; the Count sentinel ends each loop.
            foreach (Counters type in System.Enum.GetValues(typeof(Counters)))
            {
                if (type == Counters.Count) break;
                _pfCounters.Add(new PrefsFieldInt(ShadowHelper.ToPrefsKey(type), _counters[(int) type]));
            }
        }

        /// <summary>
        /// Copies the current flags, countdown and counters into the fields ReadSave created.
        /// </summary>
        public override void WriteSave()
        {
            pfIsDead.value = (dead ? 1 : 0);
            pfIsSleep.value = (sleep ? 1 : 0);
            pfIsAI.value = (AI ? 1 : 0);
            pfTimeOut.value = timeOut;

            // Counters are matched to _pfCounters by their int value, which relies on ReadSave
            // having added one field per counter in ascending order.
            foreach (Counters type in System.Enum.GetValues(typeof(Counters)))
            {
                if (type == Counters.Count) break;
                _pfCounters[(int) type].value = _counters[(int) type];
            }
        }

        /// <summary>
        /// Calls Del on every field ReadSave created, flags first and then each counter.
        /// </summary>
        public override void ClearSave()
        {
            pfIsDead.Del();
            pfIsSleep.Del();
            pfIsAI.Del();
            pfTimeOut.Del();

            foreach (Counters type in System.Enum.GetValues(typeof(Counters)))
            {
                if (type == Counters.Count) break;
                _pfCounters[(int) type].Del();
            }
        }
    }
}
