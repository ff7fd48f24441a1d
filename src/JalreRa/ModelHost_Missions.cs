/*
 * Host for campaign missions. Parse stores localized difficulty, status and format strings on
 * ModelItem_Mission, lets the base build the items, and copies them into a list. It then creates
 * the persisted current mission and crusade numbers. Missions are addressed by 1-based position in
 * that list. The host also handles the current-mission selection, finds the last completed mission
 * and the next playable one, and unlocks missions next to completed ones.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MiroLor.JalreRa
{
    public class ModelHost_Missions : ModelHost<ModelHost_Missions, ModelItem_Mission>
    {
        public enum Prefs
        {
            CurrentMissionNum,
            CurrentCrusadeNum
        }

        public System.Action<ModelItem_Mission> onChangeCurrentMission;

        private ServerIData sidCurrentMissionNum;
        private ServerIData sidCurrentCrusadeNum;
        private int _defaultMissionNum = 1;
        private int _defaultCrusadeNum = 1;

        private List<ModelItem_Mission> _list = new List<ModelItem_Mission>();

        protected override void Parse(JSONObject jo)
        {
            // These statics are assigned before base.Parse runs, so any use of them while items
            // are parsed finds them already set.
            ModelItem_Mission.DifficultyTitleSimple = Localization.Get("DifficultyTitle_Simple");
            ModelItem_Mission.DifficultyTitleNormal = Localization.Get("DifficultyTitle_Normal");
            ModelItem_Mission.DifficultyTitleExpert = Localization.Get("DifficultyTitle_Expert");
            ModelItem_Mission.DifficultyTitleBrutal = Localization.Get("DifficultyTitle_Brutal");
            ModelItem_Mission.DifficultyTitleUnreal = Localization.Get("DifficultyTitle_Unreal");

            ModelItem_Mission.MissionStatusActive = Localization.Get("MissionStatus_Active");
            ModelItem_Mission.MissionStatusPassed = Localization.Get("MissionStatus_Passed");

            ModelItem_Mission.FormatItemMissionHeader = Localization.Get("FormatItemMission_Header");
            ModelItem_Mission.FormatItemMissionReward = Localization.Get("FormatItemMission_Reward");
            ModelItem_Mission.FormatItemMissionDetail = Localization.Get("FormatItemMission_Detail");

            base.Parse(jo);

            // The list is built only after base.Parse fills the dictionary, and its order defines
            // mission numbering for GetMission and currentMission.
            _list = _dictionary.Values.ToList();

            // Created after the list exists. Both numbers default to 1.
            sidCurrentMissionNum = new ServerIData(this, "Missions." + Prefs.CurrentMissionNum, _defaultMissionNum);
            sidCurrentCrusadeNum = new ServerIData(this, "Missions." + Prefs.CurrentCrusadeNum, _defaultCrusadeNum);
        }

        public List<ModelItem_Mission> list => _list;

        public int currMissionNum
        {
            get => sidCurrentMissionNum.value;

            // Out-of-range values are clamped to 1 through the mission count, so with 10 missions,
            // 0 becomes 1 and 15 becomes 10. Listeners then receive the mission at the new
            // position.
            set
            {
                sidCurrentMissionNum.SetValue(Mathf.Clamp(value, 1, _list.Count));
                if (onChangeCurrentMission != null) onChangeCurrentMission(currentMission);
            }
        }

        /// <summary>
        /// Returns the num of the last completed mission in list order, or 1 when none is
        /// completed.
        /// </summary>
        public int lastMissionNum
        {
            get
            {
                int num = 1;
                foreach (ModelItem_Mission item in _list)
                {
                    if (item.completed == true)
                    {
                        num = item.num;
                    }
                }
                return num;
            }
        }

        /// <summary>
        /// Indexes by position, so the stored number must be between 1 and the list count.
        /// </summary>
        public ModelItem_Mission currentMission => _list[currMissionNum - 1];

        /// <summary>
        /// Returns null for 0, for negatives and for numbers above the count, instead of throwing.
        /// </summary>
        public ModelItem_Mission GetMission(int num)
        {
            if (num > 0 && num <= _list.Count)
                return _list[num - 1];

            return null;
        }

        /// <summary>
        /// Returns the first mission in list order whose availability is positive and whose
        /// difficulty value is negative, or null when none qualifies.
        /// </summary>
        public ModelItem_Mission GetNextMission()
        {
            foreach (ModelItem_Mission item in _list)
            {
                if (item.sidAvailability.value > 0 && item.sidDifficulty.value < 0)
                {
                    return item;
                }
            }

            return null;
        }

        public Color32 GetLevelColor(int level)
        {
            if (level >= 70) return ShadowPalette.CC7;
            if (level >= 60) return ShadowPalette.CC6;
            if (level >= 50) return ShadowPalette.CC5;
            if (level >= 40) return ShadowPalette.CC4;
            if (level >= 30) return ShadowPalette.CC3;
            if (level >= 20) return ShadowPalette.CC2;
            if (level >= 10) return ShadowPalette.CC1;
            if (level >= 0) return ShadowPalette.CC0;

            return ShadowPalette.White;
        }

        /// <summary>
        /// Each completed mission, and every neighbor it lists, is marked Available through
        /// MaxValue. Neighbor numbers outside the list return null from GetMission and are skipped.
        /// One pass only opens missions next to missions that are already completed.
        /// </summary>
        public void RecheckAvailability()
        {
            foreach (ModelItem_Mission item in _list)
            {
                if (item.completed == true)
                {
                    if (item.availability == false)
                    {
                        item.sidAvailability.MaxValue((int)ModelItem_Mission.Availability.Available);
                    }

                    foreach (int neighborNum in item.neighbors)
                    {
                        ModelItem_Mission neighborMission = GetMission(neighborNum);
                        if (neighborMission == null)
                            continue;

                        if (neighborMission.availability == false)
                        {
                            neighborMission.sidAvailability.MaxValue((int)ModelItem_Mission.Availability.Available);
                        }
                    }
                }
            }
        }
    }
}
