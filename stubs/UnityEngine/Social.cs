// Stand-in for UnityEngine.Social (Unity engine, not available here): the calls go to Social.Active,
// as in Unity. By default no social platform is reachable, so the local user is never signed in.
// Every request answers at once: Authenticate and ReportProgress answer false, LoadAchievements an
// empty array; the Show*UI calls do nothing. A test may set Active to a platform of its own.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform _active = new LocalPlatform();

        public static ISocialPlatform Active
        {
            get { return _active; }
            set { _active = value ?? new LocalPlatform(); }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }

        private class LocalPlatform : ISocialPlatform
        {
            private readonly ILocalUser _localUser = new SignedOutUser();

            public ILocalUser localUser { get { return _localUser; } }

            public void ReportProgress(string achievementID, double progress, Action<bool> callback)
            {
                if (callback != null) callback(false);
            }

            public void LoadAchievements(Action<IAchievement[]> callback)
            {
                if (callback != null) callback(new IAchievement[0]);
            }

            public void ShowAchievementsUI()
            {
            }

            public void ShowLeaderboardUI()
            {
            }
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
