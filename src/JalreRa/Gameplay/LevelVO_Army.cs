/*
 * An army marches along one route from its home building to a target. The constructor takes half
 * the home's population through GetArmyUnits and holds it as a reserve, and it spawns a single
 * leader unit straight away. Update then spawns the rest in squads on a timer. While the army is
 * out, the reserve is also counted in the home's reservePopulation and the target's stupFactor.
 * Each frame, Update copies speed, armor and power from the home. It removes the army from the
 * level once reserved + population - reached drops to zero or below.
 */
using System;
using System.Collections.Generic;
using GameSparks.Core;
using System.Security.Cryptography;
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
    public class LevelVO_Army : VOLevel
    {
        public static List<SFSpriteset> spritesetLight = null;
        public static List<SFSpriteset> spritesetUsual = null;
        public static List<SFSpriteset> spritesetHeavy = null;
        public static List<SFSpriteset> spritesetLightLeader = null;
        public static List<SFSpriteset> spritesetUsualLeader = null;
        public static List<SFSpriteset> spritesetHeavyLeader = null;
        public LevelVO_Building home;
        public LevelVO_Building target;
        public LevelVO_Building.Route _route;
        public static int unitsInFormation = 5;
        public static float timeSpawn = 0.667f;
        public Type type;
        public List<Squad> listOfSquads = new List<Squad>();
        public List<UISpriteData> spritesetNormal;
        public List<UISpriteData> spritesetLeader;
        public static ParticleSystem fxArmy_WalkDust;
        public static ParticleSystem fxArmy_BloodPuddle;


        public int playerID;
        public int reserved;
        public int population;
        public int reached;
        public float speed = 1.0f;
        public float power = 1.0f;
        public float armor = 1.0f;
        public float survivalRate = 1.0f;
        public float factorSpawn = 1.0f;

        /// <summary>
        /// Rounded up, so population 7 with power 1.5 gives 10.5 and then 11.
        /// </summary>
        public int Damage
        {
            get
            {
                return Mathf.CeilToInt(population * power);
            }
        }

        /// <summary>
        /// Counts down by Time.deltaTime * factorSpawn, so with timeSpawn 0.667 and factorSpawn 2 a
        /// squad appears about every 0.33 s.
        /// </summary>
        float timerSpawn = -1.0f;
        public LevelVO_Army(Model_Level level, LevelVO_Building.Route route, float survivalRate)
        {
            _level = level;
            _route = route;
            this.survivalRate = survivalRate;
            home = _route.Home;
            target = _route.Target;
            position = home.position;
            playerID = home.playerID;
            spritesetNormal = home.spritesetUnitNormal;
            spritesetLeader = home.spritesetUnitLeader;

            population = 0;
            reserved = home.GetArmyUnits;
            reached = 0;
            type = home.curArmyType;
            speed = home.curArmySpeed * LevelVO_Building.BaseSpeedArmy;
            armor = home.curArmyArmor;
            power = home.curArmyPower;
            // The reserve is added to the target's stupFactor for this player and to the home's
            // reservePopulation. SpawnSquad subtracts it from reservePopulation again as units
            // appear.
            target.stupFactor[playerID] += reserved;
            home.reservePopulation += reserved;
            factorSpawn = home.curArmySpeed;
            timerSpawn = timeSpawn;
            // The leader squad has one unit. With a reserve of 12, this leaves 11, which the timer
            // then spawns as squads of 5, 5 and 1.
            SpawnSquad(1, true);
        }
        void SpawnSquad(int size, bool leader = false)
        {
            Squad squad = new Squad(this, _route, size);
            for (int i = 0; i < size; i++)
            {
                // The leader flag only takes effect for a one-unit squad.
                LevelVO_Unit unit = new LevelVO_Unit(_level, this, squad, i, size == 1 && leader);
                _level.AddUnit(unit);
            }
            listOfSquads.Add(squad);
            reserved -= size;
            population += size;
            home.reservePopulation -= size;
        }

        public override void Update()
        {
            base.Update();
            speed = home.curArmySpeed * LevelVO_Building.BaseSpeedArmy;
            armor = home.curArmyArmor;
            power = home.curArmyPower;

            timerSpawn -= Time.deltaTime * factorSpawn;
            if (timerSpawn < 0.0f)
            {
                timerSpawn = timeSpawn;
                if (reserved > 0)
                {
                    // If the home has changed owner, the units not yet spawned are dropped, and so
                    // is the home's whole reservePopulation.
                    if (home.playerID != playerID)
                    {
                        reserved = 0;
                        home.reservePopulation = 0.0f;
                    }
                    else
                    {
                        SpawnSquad(Mathf.Min(unitsInFormation, reserved));
                    }
                }
            }
            for (int i = 0; i < listOfSquads.Count; i++)
            {
                listOfSquads[i].Update();
            }
            // reached is subtracted, so an army whose units have all arrived counts as finished
            // even while they are still listed in population.
            if (reserved + population - reached <= 0)
            {
                _level.RemoveArmy(this);
            }
        }

        public void Clear()
        {
        }

        public enum Type
        {
            Normal = 0,
            Runner = 1,
            Strong = 2,
        }
    }
}
