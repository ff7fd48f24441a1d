/*
 * Hero item read from JSON. It holds the hero's color, localized titles, skill and boost kinds,
 * and three persisted levels: skill, boost and state. Skill levels range from 0 to 50 and boost
 * levels from 0 to 8. Values and durations come from linear interpolation between configurable
 * minimums and maximums. Prices come from fixed formulas. Most display strings are computed each
 * time they are read, from the current level or the level above it.
 */
using MiroLor;
using System;
using UnityEngine;

namespace MiroLor.JalreRa
{
    public class ModelItem_Hero : ModelItem<ModelItem_Hero>
    {
        public enum Prefs
        {
            CurrentSkill,
            CurrentBoost,
            CurrentState
        }

        public static int MinSkill = 0;
        public static int MaxSkill = 50;

        public static int MinBoost = 0;
        public static int MaxBoost = 8;

        /// <summary>
        /// Defaults that FromJSON keeps when the matching JSON key is absent.
        /// </summary>
        private float _minSkillValue = 1.0f;
        private float _maxSkillValue = 1.5f;

        /// <summary>
        /// With the defaults the minimum and maximum are equal, so the boost value stays 2.0 at
        /// every level unless JSON overrides them.
        /// </summary>
        private float _minBoostValue = 2.0f;
        private float _maxBoostValue = 2.0f;

        private float _minBoostDuration = 8;
        private float _maxBoostDuration = 16;

        private float _minBoostRecharge = 60;
        private float _maxBoostRecharge = 90;

        public ServerIData sidCurrentSkill;
        public ServerIData sidCurrentBoost;
        public ServerIData sidCurrentState;

        public override void FromJSON(JSONObject jo)
        {
            base.FromJSON(jo);

            // The Color array's four numbers are cast straight to bytes and used as RGBA.
            color = new Color32((byte)jo["Color"][0].f, (byte)jo["Color"][1].f, (byte)jo["Color"][2].f, (byte)jo["Color"][3].f);

            jo.GetField(ref _minSkillValue, "MinSkillValue", null);
            jo.GetField(ref _maxSkillValue, "MaxSkillValue", null);
            jo.GetField(ref _minBoostValue, "MinBoostValue", null);
            jo.GetField(ref _maxBoostValue, "MaxBoostValue", null);
            jo.GetField(ref _minBoostDuration, "MinBoostDuration", null);
            jo.GetField(ref _maxBoostDuration, "MaxBoostDuration", null);
            jo.GetField(ref _minBoostRecharge, "MinBoostRecharge", null);
            jo.GetField(ref _maxBoostRecharge, "MaxBoostRecharge", null);

            title = Localization.Get("HeroTitle_Header_" + name);

            skill = ShadowTools.ToEnum(jo["Skill"].str, Enum_Skills.Count);
            skillHeader = Localization.Get("Skill_Header_" + skill.ToString());
            skillPriceHeader = string.Format(Localization.Get("SkillPrice_Header"), "HeroSkill_" + name);

            boost = ShadowTools.ToEnum(jo["Boost"].str, Enum_Boosts.Count);
            boostHeader = Localization.Get("Boost_Header_" + boost.ToString());
            boostPriceHeader = string.Format(Localization.Get("BoostPrice_Header"), "HeroSkill_" + name);

            // Persistence keys combine the hero name with the Prefs name, for example "Hero_" +
            // name + ".CurrentSkill". All three start at 0.
            sidCurrentSkill = new ServerIData(this, "Hero_" + name + "." + Prefs.CurrentSkill, 0);
            sidCurrentBoost = new ServerIData(this, "Hero_" + name + "." + Prefs.CurrentBoost, 0);
            sidCurrentState = new ServerIData(this, "Hero_" + name + "." + Prefs.CurrentState, 0);

            spriteHeadName = "Icon_Head_" + name;
        }

        public Color32 color { get; private set; }

        public string title { get; private set; }

        public Enum_Skills skill { get; private set; }
        public Enum_Boosts boost { get; private set; }
        
        public string skillHeader { get; private set; }

        public string skillSpriteName => "Icon_HeroSkill_" + name;

        /// <summary>
        /// Shows the bonus part of the value: 1.25 displays as 0.25.
        /// </summary>
        public string skillCurrParams => string.Format(Localization.Get("Skill_Params"), "HeroSkill_" + name, skillCurrValue - 1);

        public string skillNextParams => string.Format(Localization.Get("Skill_Params"), "HeroSkill_" + name, skillNextValue - 1);

        public string skillLevelHeader => string.Format(Localization.Get("SkillLevel_Header"), sidCurrentSkill.value);

        public string skillLevelParams => string.Format(Localization.Get("SkillLevel_Params"), sidCurrentSkill.value);

        public string skillPriceHeader { get; private set; }

        public string skillPriceParams => string.Format(Localization.Get("SkillPrice_Params"), skillNextPriceCoins);

        public string skillTitleParams => string.Format(Localization.Get("SkillTitle_Params"), sidCurrentSkill.value);

        public float skillCurrValue => GetSkillValue(sidCurrentSkill.value);

        public float skillNextValue => GetSkillValue(sidCurrentSkill.value + 1);

        public string boostHeader { get; private set; }

        public string boostSpriteName => "Icon_HeroBoost_" + name;

        public string boostCurrParams => string.Format(Localization.Get("Boost_Params"), "HeroSkill_" + name, boostCurrValue, boostCurrDuration);

        public string boostNextParams => string.Format(Localization.Get("Boost_Params"), "HeroSkill_" + name, boostNextValue, boostNextDuration);

        public string boostLevelHeader => string.Format(Localization.Get("BoostLevel_Header"), sidCurrentBoost.value);

        public string boostLevelParams => string.Format(Localization.Get("BoostLevel_Params"), sidCurrentBoost.value);

        public string boostPriceHeader { get; private set; }

        public string boostPriceParams => string.Format(Localization.Get("BoostPrice_Params"), boostNextPriceCoins);

        public string boostTitleParams => string.Format(Localization.Get("BoostTitle_Params"), sidCurrentBoost.value);

        public float boostCurrValue => GetBoostValue(sidCurrentBoost.value);

        public float boostNextValue => GetBoostValue(sidCurrentBoost.value + 1);

        public float boostCurrDuration => GetBoostDuration(sidCurrentBoost.value);

        public float boostNextDuration => GetBoostDuration(sidCurrentBoost.value + 1);

        public string spriteHeadName { get; private set; }

        public string currSpriteItemName => GetSpriteItemName(sidCurrentBoost.value);

        public string nextSpriteItemName => GetSpriteItemName(sidCurrentBoost.value + 1);

        public int skillCurrPriceCoins => GetSkillPriceCoins(sidCurrentSkill.value);
        public int skillCurrPriceStars => GetSkillPriceCoins(sidCurrentSkill.value);

        public int skillNextPriceCoins => GetSkillPriceCoins(sidCurrentSkill.value + 1);
        public int skillNextPriceStars => GetSkillPriceCoins(sidCurrentSkill.value + 1);

        public int boostNextPriceCoins => GetBoostPriceCoins(sidCurrentBoost.value + 1);
        public int boostNextPriceStars => GetBoostPriceCoins(sidCurrentBoost.value + 1);

        public bool IsSkillMax()
        {
            return sidCurrentSkill.value >= MaxSkill;
        }

        public bool IsSkillMin()
        {
            return sidCurrentSkill.value <= MinSkill;
        }

        /// <summary>
        /// The level is divided by the 50-level span and used to interpolate. With the defaults,
        /// level 25 gives alpha 0.5 and a value of 1.25. Mathf.Lerp clamps alpha to 0..1, so levels
        /// above 50 stay at the maximum.
        /// </summary>
        public float GetSkillValue(int level)
        {
            float alpha = (float)level / (MaxSkill - MinSkill);

            return Mathf.Lerp(_minSkillValue, _maxSkillValue, alpha);
        }

        /// <summary>
        /// Rises by 250 per level: level 1 costs 250, and level 3 costs 750.
        /// </summary>
        public int GetSkillPriceCoins(int level)
        {
            return ((level - 1) * 250) + 250;
        }

        public int GetSkillPriceStars(int level)
        {
            return level;
        }

        public bool IsBoostMax()
        {
            return sidCurrentBoost.value >= MaxBoost;
        }

        public bool IsBoostMin()
        {
            return sidCurrentBoost.value <= MinBoost;
        }

        public float GetBoostValue(int level)
        {
            float alpha = (float)level / (MaxBoost - MinBoost);

            return Mathf.Lerp(_minBoostValue, _maxBoostValue, alpha);
        }

        /// <summary>
        /// Level 4 of 8 gives alpha 0.5, so the default duration is 12 between 8 and 16.
        /// </summary>
        public float GetBoostDuration(int level)
        {
            float alpha = (float)level / (MaxBoost - MinBoost);

            return Mathf.Lerp(_minBoostDuration, _maxBoostDuration, alpha);
        }

        /// <summary>
        /// Doubles each level: level 1 costs 500, level 2 costs 1000, and level 4 costs 4000.
        /// </summary>
        public int GetBoostPriceCoins(int level)
        {
            return 500 * (1 << (level - 1));
        }

        public int GetBoostPriceStars(int level)
        {
            return level;
        }

        /// <summary>
        /// Levels 1 to 8 get a per-hero item sprite name. Level 0 and anything out of range fall
        /// back to the generic boosts button sprite.
        /// </summary>
        public string GetSpriteItemName(int level)
        {
            if (level > MinBoost && level <= MaxBoost)
                return string.Format("FBBZItem_{0}_{1}", name, level);

            return "FBBZUI_Button_Boosts";
        }
    }
}
