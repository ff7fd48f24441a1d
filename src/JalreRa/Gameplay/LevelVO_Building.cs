/*
 * A building is a node on the map that grows population, charges upgrades, fires at enemy units in
 * range and can be captured. Per-type static tables, indexed [type][level - 1], supply its stats,
 * and the cur* properties scale them by the owning player's multipliers. SyncUpdate runs the
 * fixed-step economy and then dispatches changedState. Defence applies each arriving unit and
 * transfers ownership when both population pools empty. GetRoute picks a path for a new army, and
 * the Index* properties rank buildings for the computer player's choices. ReadSave creates the
 * prefs fields that WriteSave and ClearSave use, so it must run first.
 */
using System;
using System.Collections.Generic;
using GameSparks.Core;
using System.Security.Cryptography;
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
    public class LevelVO_Building : VOLevel
    {
        public static List<SFSpriteset> spritesetCannon = null;
        public static List<SFSpriteset> spritesetForge = null;
        public static List<SFSpriteset> spritesetFort = null;
        public static List<SFSpriteset> spritesetOutpost = null;
        public static List<SFSpriteset> spritesetStable = null;
        public static List<SFSpriteset> spritesetTown = null;

        public Type type;
        /// <summary>
        /// armyType is indexed by building type only, so every level of one building type sends the
        /// same kind of army.
        /// </summary>
        public LevelVO_Army.Type curArmyType { get { return armyType[(int)type]; } }

        public static int MaxLevel = 5;
        public static int MinLevel = 1;
        public static float BaseSpeedArmy = 60.0f;

        public static LevelVO_Army.Type[] armyType;

        public static float[][] initialPopulation;                            //this is the initial population

        public static float[][] radiusEffect;                               //efeito de turrets
        public float CurrentRadiusEffect { get { return radiusEffect[(int)type][level - 1]; } }


        public static float[][] costEffect;                                   //costEffect and costUpgrade are for the actions and upgrades, respectively
        public float curCostEffect { get { return costEffect[(int)type][level - 1]; } }

        public static float[][] costUpgrade;
        public float curCostUpgrade { get { return costUpgrade[(int)type][level - 1]; } }

        public static float[] ratingForAttack;                                   //Ratings are estimates used to calculate the likely decisions of the computer
        public float RatingForAttack { get { return ratingForAttack[(int)type]; } }
        public static float[] ratingForProtect;
        public float RatingForProtect { get { return ratingForProtect[(int)type]; } }
        public static float[] ratingForSupport;
        public float RatingForSupport { get { return ratingForSupport[(int)type]; } }
        public static float[] ratingForUpgrade;
        public float RatingForUpgrade { get { return ratingForUpgrade[(int)type]; } }
        public static float[] ratingForCapture;
        public float RatingForCapture { get { return ratingForCapture[(int)type]; } }

        public static float[][] armyArmor;
        /// <summary>
        /// The table value is multiplied by the owner's modifier. For example, a table armor of 2
        /// and a player multiplier of 1.5 give 3.
        /// </summary>
        public float curArmyArmor { get { return armyArmor[(int)type][level - 1] * currentPlayer.armyArmor; } }
        public static float[][] armyPower;
        public float curArmyPower { get { return armyPower[(int)type][level - 1] * currentPlayer.armyPower; } }
        public static float[][] armySpeed;
        public float curArmySpeed { get { return armySpeed[(int)type][level - 1] * currentPlayer.armySpeed; } }

        public static float[][] buildingArmor;
        public float curBuildingArmor { get { return buildingArmor[(int)type][level - 1] * currentPlayer.buildingArmor; } }
        public static float[][] buildingPower;
        public float curBuildingPower { get { return buildingPower[(int)type][level - 1] * currentPlayer.buildingPower; } }
        public static float[][] buildingSpeed;
        public float curBuildingSpeed { get { return buildingSpeed[(int)type][level - 1] * currentPlayer.buildingSpeed; } }

        /// <summary>
        /// Sorts in descending order, so the highest IndexForAttack comes first.
        /// </summary>
        public static void SortByIndexForAttack(List<LevelVO_Building> list)
        {
            list.Sort(delegate (LevelVO_Building a, LevelVO_Building b)
            {
                return b.IndexForAttack.CompareTo(a.IndexForAttack);
            });
        }
        public float IndexForAttack
        {
            get
            {
                // The enemy rating is the incoming attack divided by building armor, minus
                // friendly support. Example: attackPower 10, armor 2 and support 1 give 4. A
                // population of 9 then gives (9+1)/(4+1) = 2, and this is scaled by the type's
                // attack rating.
                float ratingForEnemy = attackPower / curBuildingArmor - supportPower;
                float ratingForSelf = currentPopulation;
                float index = (ratingForSelf + 1.0f) / (ratingForEnemy + 1.0f);
                return index * ratingForAttack[(int)type];
            }
        }

        public static void SortByIndexForSupport(List<LevelVO_Building> list)
        {
            list.Sort(delegate (LevelVO_Building a, LevelVO_Building b)
            {
                return b.IndexForSupport.CompareTo(a.IndexForSupport);
            });
        }
        public float IndexForSupport
        {
            get
            {
                float ratingForEnemy = attackPower / curBuildingArmor - supportPower;
                float ratingForSelf = currentPopulation;
                float index = (ratingForSelf + 1.0f) / (ratingForEnemy + 1.0f);
                return index * ratingForSupport[(int)type];
            }
        }

        /// <summary>
        /// Higher-level buildings always come before lower ones, and IndexForProtect only breaks
        /// ties within a level.
        /// </summary>
        public static void SortByIndexForProtect(List<LevelVO_Building> list)
        {
            list.Sort(delegate (LevelVO_Building a, LevelVO_Building b)
            {
                if (a.level != b.level)
                    return b.level.CompareTo(a.level);
                return b.IndexForProtect.CompareTo(a.IndexForProtect);
            });
        }
        public float IndexForProtect
        {
            get
            {
                float ratingForEnemy = attackPower / curBuildingArmor - supportPower;
                float ratingForSelf = currentPopulation;
                // This is the inverse of the attack ratio. It grows when the threat outweighs the
                // building's own population, so threatened, thinly held buildings rank first for
                // protection.
                float index = (ratingForEnemy + 1.0f) / (ratingForSelf + 1.0f);
                return index * ratingForProtect[(int)type];
            }
        }

        public static void SortByIndexForUpgrade(List<LevelVO_Building> list)
        {
            list.Sort(delegate (LevelVO_Building a, LevelVO_Building b)
            {
                return b.IndexForUpgrade.CompareTo(a.IndexForUpgrade);
            });
        }
        public float IndexForUpgrade
        {
            get
            {
                // A full building at a low level scores highest. For example, population 20 of max
                // 20 at level 2 gives 0.5 before the type rating is applied.
                float index = currentPopulation / maxPopulation / level;
                return index * ratingForUpgrade[(int)type];
            }
        }

        public float currentPopulation { get; set; }
        /// <summary>
        /// Holds units promised to departing armies but not yet spawned. Defence uses it as a
        /// second buffer once currentPopulation is gone.
        /// </summary>
        public float reservePopulation { get; set; }

        /// <summary>
        /// changedState fires at the end of every SyncUpdate, changedLevel after each level change,
        /// shot with a victim's position, and fight at most once per two seconds of battle.
        /// </summary>
        public Signal<LevelVO_Building> changedState = new Signal<LevelVO_Building>();
        public Signal<LevelVO_Building> changedLevel = new Signal<LevelVO_Building>();
        public Signal<Vector2> shot = new Signal<Vector2>();
        public Signal fight = new Signal();
        public Signal select = new Signal();
        public Signal attack = new Signal();

        public int nodeID = -1;

        public int playerID;
        public int ID = -1;
        public int level = 1;
        /// <summary>
        /// hateFactor[p] grows in Defence by the damage that armies from this building dealt to
        /// buildings owned by player p. stupFactor[p] grows with armies reserved for this building
        /// and with each enemy unit that hits it, and SyncUpdate decays it.
        /// </summary>
        public float[] hateFactor;
        public float[] stupFactor;
        public List<UISpriteData> spritesetLevels { get; private set; }
        public List<UISpriteData> spritesetUnitNormal { get; private set; }
        public List<UISpriteData> spritesetUnitLeader { get; private set; }
        float chargeUpgrade = 0.0f;
        float chargeAction = 0.0f;
        float timerBattle = 0.0f;

        public bool Selected
        {
            get
            {
                return selected;
            }
            // select is dispatched before the field is set, so listeners still read the old value.
            // It fires on every assignment of true, even when the building is already selected.
            set
            {
                if (value)
                {
                    select.Dispatch();
                }
                selected = value;
            }
        }
        public bool Targeted
        {
            get
            {
                return targeted;
            }
            set
            {
                targeted = value;
            }
        }
        bool selected = false;
        bool targeted = false;

        public bool isMaxLevel
        {
            get { return level >= MaxLevel; }
        }

        public bool isMinLevel
        {
            get { return level <= MinLevel; }
        }

        public bool isHumanBuilding
        {
            get
            {
                return _level.IsHuman(playerID);
            }
        }

        /// <summary>
        /// Holds the number of distinct awake enemy players that own a neighbor, not the number of
        /// neighbors. It is recomputed each SyncUpdate.
        /// </summary>
        public int _underAttack;
        public bool isUnderAttack { get { return _underAttack > 0; } }
        public float supportPower;
        public float attackPower;

        public float progressUpgradeValue
        {
            get
            {
                // This can go slightly above 1, because SyncUpdate only spends a charge whose
                // whole part exceeds the cost. For example, cost 10 and charge 10.7 stay unspent
                // and read 1.07.
                return chargeUpgrade / curCostUpgrade;
            }
        }

        public float progressEffectValue
        {
            get
            {
                return chargeAction / curCostEffect;
            }
        }

        public LevelVO_Player currentPlayer
        {
            get
            {
                return _level.players[playerID];
            }
        }

        public float maxPopulation
        {
            get { return initialPopulation[(int)type][level - 1]; }
        }
        /// <summary>
        /// This always reads column 4, the level-5 entry, whatever the current level.
        /// </summary>
        public float limPopulation
        {
            get { return initialPopulation[(int)type][4]; }
        }
        public float actResources
        {
            get { return (currentPopulation)*(curArmyArmor) * (curArmyPower) * (curArmySpeed); }
        }
        public float potResources
        {
            get { return (maxPopulation + limPopulation) * (curBuildingArmor) * (curBuildingPower) * (curBuildingSpeed); }
        }
        public float RatioPopulation
        {
            get
            {
                return currentPopulation / maxPopulation;
            }
        }
        public float NeedDamageToCapture
        {
            get
            {
                // Defence removes power / armor per hit, so this much raw power empties the
                // population. For example, population 10 with armor 1.5 needs 15.
                return currentPopulation * curBuildingArmor;
            }
        }
        public float ExistsDamageToCapture
        {
            get
            {
                return (attackPower - supportPower) / curBuildingArmor;
            }
        }

        /// <summary>
        /// Indexed by the target building's ID. GetRoute reads listOfRoutes[target.ID] and treats
        /// null as no routes.
        /// </summary>
        public List<Route>[] listOfRoutes;
        public List<Neighbor> listOfNeighbors;
        public Neighbor prevNeighbor;

        /// <summary>
        /// Reading this property takes units away. It removes half the population, rounded up, and
        /// returns that amount. For example, population 7 returns 4 and leaves 3. ProjectedArmySize
        /// gives the same number without the side effect.
        /// </summary>
        public int GetArmyUnits
        {
            get
            {
                int res = Mathf.CeilToInt(currentPopulation / 2.0f);
                currentPopulation -= res;
                return res;
            }
        }

        public int ProjectedGrowth(float time)
        {
            // An over-full building projects no growth.
            if (maxPopulation < currentPopulation)
                return 0;
            // Growth is capped by the room left under the maximum. For example, max 30, population
            // 22.5, time 3 and speed 2 give min(7, 6) = 6.
            return Mathf.Min((int)(maxPopulation - currentPopulation), (int)(time * curBuildingSpeed));
        }

        public int ProjectedArmySize
        {
            get
            {
                return Mathf.CeilToInt(currentPopulation / 2.0f);
            }
        }

        public float ProjectedArmyDamage
        {
            get
            {
                return ProjectedArmySize * curArmyPower;
            }
        }

        /// <summary>
        /// The numeric values index the static tables, and Count is the number of real types.
        /// </summary>
        public enum Type
        {
            Town = 0,
            Fort = 1,
            Stable = 2,
            Forge = 3,
            Cannon = 4,
            Outpost = 5,
            Count = 6,
        }

        public class Route
        {
            /// <summary>
            /// The trajectory is stored from the target first, so Target reads trajectory[0] and
            /// Home reads the last entry.
            /// </summary>
            public List<LevelVO_Node> trajectory;
            public List<Vector2> directions;
            public List<float> angles;
            public List<float> lengths;
            /// <summary>
            /// GetRoute skips way[0] when it checks ownership. The casualties, available, unitTime
            /// and armyTime fields are overwritten on each GetRoute call.
            /// </summary>
            public List<LevelVO_Building> way;
            public List<Zone> zones;
            public bool available;
            public int casualties;
            public float length;
            public float armyTime;
            public float unitTime;

            public Route()
            {
                
            }

            public LevelVO_Building Target
            {
                get
                {
                    return trajectory[0].building;
                }
            }
            public LevelVO_Building Home
            {
                get
                {
                    return trajectory[trajectory.Count - 1].building;
                }
            }
        }

        public class Zone
        {
            /// <summary>
            /// Holds the building whose radius the route crosses. length[i] is the distance covered
            /// inside that building's radius at level i + 1.
            /// </summary>
            public LevelVO_Building self;
            public float[] length;
            public Zone()
            {

            }
        }

        public class Neighbor
        {
            public Route route;
            public LevelVO_Building self;
            public Neighbor prevNeighbor;
        }

        public LevelVO_Building(Model_Level level)
        {
            _level = level;
            currentPopulation = 0.0f;
            reservePopulation = 0.0f;
            // One entry per player, indexed by playerID; the loops over them also run to
            // maxPlayers.
            hateFactor = new float[LevelVO_Player.maxPlayers];
            stupFactor = new float[LevelVO_Player.maxPlayers];
            listOfNeighbors = new List<Neighbor>();
        }

        /// <summary>
        /// The prefs fields are only created in ReadSave.
        /// </summary>
        PrefsFieldInt pfCurrentPlayerID;
        PrefsFieldInt pfCurrentLevel;
        PrefsFieldFloat pfCurrentPopulation;
        PrefsFieldFloat pfReservePopulation;
        PrefsFieldFloat pfChargeUpgrade;
        PrefsFieldFloat pfChargeAction;

        enum Prefs
        {
            CurrentPlayerID,
            CurrentLevel,
            CurrentPopulation,
            ReservePopulation,
            ChargeUpgrade,
            ChargeAction,
        }

        /// <summary>
        /// timerBattle runs in real time here, while the economy advances in SyncUpdate. Defence
        /// uses the timer to throttle the fight signal.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (timerBattle > 0.0f)
            {
                timerBattle -= Time.deltaTime;
            }
        }

        public override void SyncUpdate()
        {
            base.SyncUpdate();

            // The comparison uses whole parts, so growth continues while the integer part is below
            // the maximum. For example, max 20 and population 19.8 still grows and can overshoot
            // to just past 20.
            if (curBuildingSpeed > 0.0f && (int)currentPopulation < (int)maxPopulation)
            {
                currentPopulation += curBuildingSpeed * Model_Level.DeltaFrameTime;
            }

            // Upgrade charge only accumulates while the whole population is at or above the
            // maximum and the owner is not asleep.
            if (curBuildingSpeed > 0.0f && (int)currentPopulation >= (int)maxPopulation && !currentPlayer.sleep)
            {
                chargeUpgrade += curBuildingSpeed * Model_Level.DeltaFrameTime;
            }

            if (curBuildingPower > 0.0f)
            {
                chargeAction += curBuildingPower * Model_Level.DeltaFrameTime;
            }

            if ((int)currentPopulation > (int)maxPopulation)
            {
                // The excess drains at 10% per unit time plus a flat 1 per step, and the drained
                // amount feeds upgrade charge. For example, an excess of 5 with a step of 0.1
                // drains 1.05.
                float drained = (currentPopulation - maxPopulation) * Model_Level.DeltaFrameTime * 0.1f + 1.0f;
                currentPopulation -= drained;
                chargeUpgrade += drained;
            }

            // This is a loop, so one step can cross several levels, and each level raises
            // curCostUpgrade for the next pass. At MaxLevel the cost is still spent, but the level
            // stays.
            while ((int)chargeUpgrade > (int)curCostUpgrade)
            {
                chargeUpgrade -= curCostUpgrade;
                if (level == MaxLevel)
                {
                }
                else
                {
                    level++;
                    sprite = spritesetLevels[level - 1];
                    changedLevel.Dispatch(this);
                    _level.UpdateStatsDoneUpgrades(playerID, level);
                }
            }
            while ((int)chargeAction > (int)curCostEffect)
            {
                // Each whole cost of action charge fires one shot at the nearest unit within the
                // current radius.
                LevelVO_Unit nearest = _level.KillNearestUnit(this, CurrentRadiusEffect);
                if (nearest != null)
                {
                    // The charge spent scales with the victim army's armor, so an armored army
                    // costs more charge per kill.
                    chargeAction -= curCostEffect * nearest.army.armor;
                    shot.Dispatch(nearest.position);
                }
                else
                {
                    // With no unit in range the cost is spent anyway, so action charge never
                    // builds up past one cost while idle.
                    chargeAction -= curCostEffect;
                }
            }
            for (int i = 0; i < LevelVO_Player.maxPlayers; i++)
            {
                if (stupFactor[i] > 0.0f)
                {
                    // The factor decays by 1 per unit of time and is only reduced while positive.
                    stupFactor[i] -= (1.0f) * Model_Level.DeltaFrameTime;
                }
            }
            _underAttack = 0;
            // Each enemy player is marked once, however many neighbors it owns. Sleeping players
            // are ignored.
            int[] awakeEnemy = new int[LevelVO_Player.maxPlayers];
            for (int i = 0; i < listOfNeighbors.Count; i++)
            {
                Neighbor neighbor = listOfNeighbors[i];
                if (neighbor.self.playerID != playerID && !_level.players[neighbor.self.playerID].sleep)
                {
                    awakeEnemy[neighbor.self.playerID] = 1;
                }
            }
            for (int i = 0; i < LevelVO_Player.maxPlayers; i++)
            {
                _underAttack += awakeEnemy[i];
            }
            changedState.Dispatch(this);
        }

        /// <summary>
        /// Stables field light units, Forges heavy units and the other types usual units, each
        /// taken from the owner's entry. The method must run after type or playerID changes. The
        /// default case keeps the previous spritesetLevels.
        /// </summary>
        public void UpdateSpriteset()
        {
            switch (type)
            {
                case Type.Cannon:
                    spritesetLevels = spritesetCannon[playerID].sprites;
                    spritesetUnitNormal = LevelVO_Army.spritesetUsual[playerID].sprites;
                    spritesetUnitLeader = LevelVO_Army.spritesetUsualLeader[playerID].sprites;
                    break;
                case Type.Forge:
                    spritesetLevels = spritesetForge[playerID].sprites;
                    spritesetUnitNormal = LevelVO_Army.spritesetHeavy[playerID].sprites;
                    spritesetUnitLeader = LevelVO_Army.spritesetHeavyLeader[playerID].sprites;
                    break;
                case Type.Fort:
                    spritesetLevels = spritesetFort[playerID].sprites;
                    spritesetUnitNormal = LevelVO_Army.spritesetUsual[playerID].sprites;
                    spritesetUnitLeader = LevelVO_Army.spritesetUsualLeader[playerID].sprites;
                    break;
                case Type.Outpost:
                    spritesetLevels = spritesetOutpost[playerID].sprites;
                    spritesetUnitNormal = LevelVO_Army.spritesetUsual[playerID].sprites;
                    spritesetUnitLeader = LevelVO_Army.spritesetUsualLeader[playerID].sprites;
                    break;
                case Type.Stable:
                    spritesetLevels = spritesetStable[playerID].sprites;
                    spritesetUnitNormal = LevelVO_Army.spritesetLight[playerID].sprites;
                    spritesetUnitLeader = LevelVO_Army.spritesetLightLeader[playerID].sprites;
                    break;
                case Type.Town:
                    spritesetLevels = spritesetTown[playerID].sprites;
                    spritesetUnitNormal = LevelVO_Army.spritesetUsual[playerID].sprites;
                    spritesetUnitLeader = LevelVO_Army.spritesetUsualLeader[playerID].sprites;
                    break;
                default:
                    break;

            }
            sprite = spritesetLevels[level - 1];
        }

        /// <summary>
        /// A friendly unit adds one population. An enemy hit removes power / armor, first from
        /// currentPopulation and then from reservePopulation.
        /// </summary>
        public void Defence(LevelVO_Unit unit)
        {
            if (unit.army.playerID == playerID)
            {
                currentPopulation++;
            }
            else
            {
                if (currentPopulation > 0.0f)
                {
                    currentPopulation -= unit.army.power / curBuildingArmor;
                }
                else if (reservePopulation > 0.0f)
                {
                    reservePopulation -= unit.army.power / curBuildingArmor;
                }

                // Overkill carries into the reserve. Example: population 0.5, power 2 and armor 1
                // leave -1.5, so the reserve falls from 1 to -0.5 and the population is set to 0.
                if (currentPopulation < 0.0f)
                {
                    reservePopulation += currentPopulation;
                    currentPopulation = 0.0f;
                }
                // The hate is recorded on the attacker's home building, under this building's
                // current owner.
                unit.army.home.hateFactor[playerID] += unit.army.power / curBuildingArmor;

                stupFactor[unit.army.playerID]++;
                
                _level.UpdateStatsUnits_Capture(unit, curArmyType, unit.army.playerID, 1);
                _level.UpdateStatsUnits_Defense(unit, curArmyType, playerID, 1);
                
                if (timerBattle <= 0.0f)
                {
                    timerBattle = 2.0f;
                    fight.Dispatch();
                }
                // With the example above, the total is -0.5, so the building falls. Its new
                // population is 0.5, the overkill.
                if (currentPopulation + reservePopulation <= 0.0f)
                {
                    // The stats calls run before playerID changes, so the loss is credited to the
                    // old owner.
                    _level.UpdateStatsLostBuildings(playerID, this);
                    _level.UpdateStatsCapturedBuildings(unit.army.playerID, this);

                    level = 1;
                    playerID = unit.army.playerID;
                    currentPopulation = -(currentPopulation + reservePopulation);
                    reservePopulation = 0.0f;
                    // chargeUpgrade is reset here, but chargeAction carries over to the new owner.
                    chargeUpgrade = 0.0f;
                    for (int i = 0; i < _level.players.Count; i++)
                    {
                        hateFactor[i] = 0.0f;
                    }
                    // The new owner's sprites are swapped in, and the building is dropped from
                    // selection.
                    UpdateSpriteset();
                    _level.RemoveSelectedBuilding(this);
                }
            }
        }

        /// <summary>
        /// Builds a Zone recording how much of the route lies inside this building's effect radius
        /// at each level.
        /// </summary>
        public void CheckZone(Route route)
        {
            Zone zone = new Zone();
            zone.self = null;
            zone.length = new float[5];
            for (int i = 4; i >= 0; i--)
            {
                float length = 0.0f;
                for (int j = 1; j < route.trajectory.Count; j++)
                {
                    // Sums GetChordLengthAlt over consecutive trajectory points, for the circle at
                    // this building's position with that level's radius.
                    length += ShadowMath.GetChordLengthAlt(position, radiusEffect[(int)type][i], route.trajectory[j - 1].position, route.trajectory[j].position);
                }
                // The level-5 radius is measured first. If it gives zero length, no zone is added.
                if (i == 4 && length <= 0)
                    return;
                zone.self = this;
                zone.length[i] = length;
            }
            if (zone.self != null)
            {
                route.zones.Add(zone);
            }
        }

        /// <summary>
        /// Picks the available route with the fewest estimated casualties, and breaks ties by the
        /// shorter unitTime. It returns null when there are no routes or none is available.
        /// </summary>
        public Route GetRoute(LevelVO_Building target, bool ignoreAvailable = false)
        {
            Route route = null;
            if (listOfRoutes[target.ID] != null)
            {
                int count = listOfRoutes[target.ID].Count;

                int bestCasualties = Int32.MaxValue;
                float bestTime = Single.MaxValue;
                // This is the time needed to spawn the whole army. For example, 12 units in
                // formations of 5 with timeSpawn 0.667 and speed 1 take 1.6 s.
                float additTime = (ProjectedArmySize / (float)LevelVO_Army.unitsInFormation)*LevelVO_Army.timeSpawn / curArmySpeed;

                for (int i = 0; i < count; i++)
                {
                    Route candidate = listOfRoutes[target.ID][i];
                    candidate.unitTime = candidate.length / curArmySpeed / BaseSpeedArmy;
                    candidate.armyTime = candidate.unitTime + additTime;
                    candidate.available = true;
                    // A route is unavailable if any building after way[0] belongs to another
                    // player, unless ignoreAvailable is set.
                    for (int j = 1; j < candidate.way.Count; j++)
                    {
                        if (playerID != candidate.way[j].playerID && !ignoreAvailable)
                        {
                            candidate.available = false;
                            break;
                        }
                    }
                    if (!candidate.available)
                        continue;
                    candidate.casualties = 0;
                    if (candidate.zones != null)
                    {
                        for (int j = 0; j < candidate.zones.Count; j++)
                        {
                            Zone zone = candidate.zones[j];
                            if (playerID != zone.self.playerID)
                            {
                                // Worked example: a zone length of 120 at speed 1 takes 120 / 1 /
                                // 60 = 2 s, plus 1.6 s of spawning. With curCostEffect 1.2, that
                                // gives 3 expected losses.
                                float time = zone.length[zone.self.level - 1] / curArmySpeed / BaseSpeedArmy;
                                time += additTime;
                                candidate.casualties += (int)(time / zone.self.curCostEffect);
                            }
                        }
                    }
                    if (candidate.casualties < 0)
                        candidate.casualties = 0;
                    if (candidate.casualties < bestCasualties)
                    {
                        bestCasualties = candidate.casualties;
                        bestTime = candidate.unitTime;
                        route = candidate;
                    }
                    else if (candidate.casualties == bestCasualties && candidate.unitTime < bestTime)
                    {
                        bestTime = candidate.unitTime;
                        route = candidate;
                    }
                }
            }
            return route;
        }

        /// <summary>
        /// Creates each prefs field with the building's current value as its second argument.
        /// WriteSave and ClearSave dereference these fields.
        /// </summary>
        public override void ReadSave()
        {
            base.ReadSave();
            pfCurrentPlayerID = new PrefsFieldInt(ShadowHelper.ToPrefsKey(Prefs.CurrentPlayerID), playerID);
            pfCurrentLevel = new PrefsFieldInt(ShadowHelper.ToPrefsKey(Prefs.CurrentLevel), level);
            pfCurrentPopulation = new PrefsFieldFloat(ShadowHelper.ToPrefsKey(Prefs.CurrentPopulation), currentPopulation);
            pfReservePopulation = new PrefsFieldFloat(ShadowHelper.ToPrefsKey(Prefs.ReservePopulation), reservePopulation);
            pfChargeUpgrade = new PrefsFieldFloat(ShadowHelper.ToPrefsKey(Prefs.ChargeUpgrade), chargeUpgrade);
            pfChargeAction = new PrefsFieldFloat(ShadowHelper.ToPrefsKey(Prefs.ChargeAction), chargeAction);
        }
        public override void WriteSave()
        {
            base.WriteSave();
            pfCurrentPlayerID.value = playerID;
            pfCurrentLevel.value = level;
            pfCurrentPopulation.value = currentPopulation;
            pfReservePopulation.value = reservePopulation;
            pfChargeUpgrade.value = chargeUpgrade;
            pfChargeAction.value = chargeAction;
        }
        public override void ClearSave()
        {
            base.ClearSave();
            pfCurrentPlayerID.Del();
            pfCurrentLevel.Del();
            pfCurrentPopulation.Del();
            pfReservePopulation.Del();
            pfChargeUpgrade.Del();
            pfChargeAction.Del();
        }

        /// <summary>
        /// Sets the level directly, with no charge or bounds check. newLevel must be a valid
        /// 1-based index into spritesetLevels.
        /// </summary>
        public void ProcessUpgrade(int newLevel)
        {
            level = newLevel;
            sprite = spritesetLevels[level - 1];
            changedLevel.Dispatch(this);
            _level.UpdateStatsDoneUpgrades(playerID, level);
        }
    }
}
