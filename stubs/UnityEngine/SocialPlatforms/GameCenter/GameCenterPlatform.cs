// Stand-in for UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform (Unity engine, not
// available here): Game Center is not reachable; a reset answers false at once.
using System;

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        public static void ResetAllAchievements(Action<bool> callback)
        {
            if (callback != null) callback(false);
        }

        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
        }
    }
}
