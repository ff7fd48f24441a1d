/*
 * Passes each achievement raised by the social service's onLoadedAchievements event to the award
 * models, subscribing once when the shared instance is first created.
 */
using UnityEngine.SocialPlatforms;

namespace MiroLor
{
    public class Command_LoadedAchievements : Command<Command_LoadedAchievements>
    {
        protected override void OnInstance()
        {
            base.OnInstance();
            MiroLor.Social.onLoadedAchievements += Execute;
        }
        public void Execute(IAchievement achievement)
        {
            MiroLor.Awards.LoadAchievement(achievement);
        }
    }
}
