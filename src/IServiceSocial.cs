/*
 * Abstract social-platform service covering player identity, authentication, achievement reporting
 * and platform UI. Awards call Report with themselves whenever their progress rises, and each
 * achievement raised through onLoadedAchievements reaches its matching award through
 * Command_LoadedAchievements.
 */
using System;

using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace MiroLor
{
    public abstract class IServiceSocial : Model
    {
        public Action<int, int> onReportProcessingComplete;
        public Action<IAchievement> onLoadedAchievements;

        public abstract string userName { get; }
        public abstract string userID { get; }
        public abstract Texture2D userImage { get; }
        public abstract bool isAuthenticated { get; }

        public abstract void Authenticate();
        public abstract void Report(ModelItem_Award award);
        public abstract void ResetProgress();
        public abstract void ShowAchievementsUI();
        public abstract void ShowLeaderboardUI();
    }
}
