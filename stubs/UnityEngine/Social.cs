// Stand-in for UnityEngine.Social (Unity engine, not available here): no social platform is
// reachable, so the local user is never signed in. Every request answers at once: Authenticate and
// ReportProgress answer false, LoadAchievements an empty array; the Show*UI calls do nothing.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly ILocalUser _localUser = new SignedOutUser();

        public static ILocalUser localUser { get { return _localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            if (callback != null) callback(new IAchievement[0]);
        }

        public static void ShowAchievementsUI()
        {
        }

        public static void ShowLeaderboardUI()
        {
        }

        // Unity's defaults for a user that has not signed in.
        private class SignedOutUser : ILocalUser
        {
            public string userName { get { return "Uninitialized"; } }
            public string id { get { return "0"; } }
            public Texture2D image { get { return null; } }
            public bool authenticated { get { return false; } }

            public void Authenticate(Action<bool> callback)
            {
                if (callback != null) callback(false);
            }
        }
    }
}
