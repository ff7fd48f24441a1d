/*
 * Host for hero items. Parse reads the default hero name and creates the persisted current-hero
 * setting from it. The host also answers questions about all heroes together: it sums skill
 * values, boost values and boost durations over the heroes that share a skill or boost, and
 * formats those sums through localized templates.
 */
using UnityEngine;

namespace MiroLor.JalreRa
{
    public class ModelHost_Heroes : ModelHost<ModelHost_Heroes, ModelItem_Hero>
    {
        public enum Prefs
        {
            CurrentHeroName
        }

        private string _defaultHeroName;
        public ClientSData ssdCurrentHeroName;

        protected override void Parse(JSONObject jo)
        {
            base.Parse(jo);

            // The default must be read before the ClientSData is built, because it is the fallback
            // value passed to it.
            _defaultHeroName = jo["DefaultHeroName"].str;

            ssdCurrentHeroName = new ClientSData(this, "Heroes." + Prefs.CurrentHeroName, _defaultHeroName);
        }

        /// <summary>
        /// Returns null when the stored hero name is not a key in the dictionary.
        /// </summary>
        public ModelItem_Hero currentHero
        {
            get
            {
                if (_dictionary.ContainsKey(ssdCurrentHeroName.value))
                    return _dictionary[ssdCurrentHeroName.value];

                return null;
            }
        }

        /// <summary>
        /// Ten-level bands map to palette colors: 35 gives CC3, 70 or more gives CC7, and negative
        /// levels give White.
        /// </summary>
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

        public string GetSkillHeader(Enum_Skills skill)
        {
            return Localization.Get("Skill_Header_" + skill.ToString());
        }

        /// <summary>
        /// Shows the combined value minus 1. One matching hero at 1.25 gives 0.25, and two matching
        /// heroes at 1.0 each give 1.0. With no matching hero the sum is 0, so the result is -1.
        /// </summary>
        public string GetSkillParams(Enum_Skills skill)
        {
            float skilValue = GetSkillValue(skill) - 1;
            return string.Format(Localization.Get("Skill_Params"), skill, skilValue);
        }

        /// <summary>
        /// Adds skillCurrValue across every hero whose skill matches, so the bonuses of heroes
        /// sharing a skill stack.
        /// </summary>
        public float GetSkillValue(Enum_Skills skill)
        {
            float val = 0;

            foreach (ModelItem_Hero modelItemHero in valueCollection)
            {
                if (modelItemHero.skill == skill)
                    val += modelItemHero.skillCurrValue;
            }

            return val;
        }

        public string GetBoostHeader(Enum_Boosts boost)
        {
            return Localization.Get("Boost_Header_" + boost.ToString());
        }

        /// <summary>
        /// As with skills, the boost value is shown minus 1, while the duration is the plain sum.
        /// </summary>
        public string GetBoostParams(Enum_Boosts boost)
        {
            float boostValue = GetBoostValue(boost) - 1;
            float boostDuration = GetBoostDuration(boost);

            return string.Format(Localization.Get("Boost_Params"), boost.ToString(), boostValue, boostDuration);
        }

        public float GetBoostValue(Enum_Boosts boost)
        {
            float val = 0;

            foreach (ModelItem_Hero modelItemHero in valueCollection)
            {
                if (modelItemHero.boost == boost)
                    val += modelItemHero.boostCurrValue;
            }

            return val;
        }

        public float GetBoostDuration(Enum_Boosts boost)
        {
            float val = 0;

            foreach (ModelItem_Hero modelItemHero in valueCollection)
            {
                if (modelItemHero.boost == boost)
                    val += modelItemHero.boostCurrDuration;
            }

            return val;
        }
    }
}
