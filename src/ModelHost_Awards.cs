/*
 * Award host that routes loaded platform achievements and counter increments to the award whose ID
 * matches.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace MiroLor
{
    public class ModelHost_Awards : ModelHost<ModelHost_Awards, ModelItem_Award>
    {
        protected override void Parse(JSONObject jo)
        {
            // Set before the items are parsed, so every award can show the localized passed
            // status.
            ModelItem_Award.AwardStatusPassed = Localization.Get("AwardStatus_Passed");
            base.Parse(jo);
        }
        public void LoadAchievement(IAchievement achievement)
        {
            ModelItem_Award award = GetItem(achievement.id);
            if (award != null) award.LoadAchievement(achievement);
        }
        public void IncCounter(ModelItem_Award.Counters counter, int value = 1)
        {
            // Counter names map to award IDs by lowercasing. Counters.LevelPlayed becomes the
            // bundle identifier plus .levelplayed, which matches an award named LevelPlayed.
            // Counters with no such award are ignored.
            string awardID = Application.bundleIdentifier + "." + counter.ToString().ToLower();
            ModelItem_Award award = GetItem(awardID);

            if (award != null) award.IncCounter(value);
        }
    }
}
