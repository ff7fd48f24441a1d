using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
    /// <summary>
    /// One soldier of an army. It stands at its place in its squad's formation, with its army's
    /// sprite for the direction it walks. When the squad reaches the target it enters the target
    /// building (Defence), counts as reached and leaves the level.
    /// </summary>
    public class LevelVO_Unit : VOLevel
    {
        public LevelVO_Army army;
        public Squad squad;
        public int index;
        public bool leader;

        public enum CauseDeath
        {
            /// <summary>
            /// Shot on the way by a building (Model_Level.KillNearestUnit).
            /// </summary>
            OnCrusade = 0,
            /// <summary>
            /// Gone into the target building at the end of the route.
            /// </summary>
            Outgone = 1,
        }

        public LevelVO_Unit(Model_Level level, LevelVO_Army army, Squad squad, int index, bool leader)
        {
            _level = level;
            this.army = army;
            this.squad = squad;
            this.index = index;
            this.leader = leader;

            Place();
            base.Update();
        }

        public override void Update()
        {
            // Units of a squad that has arrived are handed over here, in the unit loop, so each is
            // counted once.
            if (squad.arrived)
            {
                army.target.Defence(this);
                army.reached++;
                _level.RemoveUnit(this, CauseDeath.Outgone);
                return;
            }

            Place();
            base.Update();
        }

        void Place()
        {
            position = squad.GetPosition(index);
            layer = squad.currentNode.layer;

            // 128 direction slots, slot 0 facing right (angle 0) and counting anticlockwise.
            List<UISpriteData> spriteset = leader ? army.spritesetLeader : army.spritesetNormal;
            if (spriteset != null && spriteset.Count > 0)
            {
                float facing = (squad.angle % 360.0f + 360.0f) % 360.0f;
                int slot = (int)(facing / 360.0f * spriteset.Count + 0.5f) % spriteset.Count;
                sprite = spriteset[slot];
            }
        }
    }
}
