/*
 * Mirrors the game's awards as Steam achievements. Authenticate copies every award into a local
 * list. Only when Steam is initialized does it also record the app ID, register three Steam
 * callbacks and ask Steam for the user's current stats. When those stats arrive,
 * OnUserStatsReceived overwrites each entry's unlocked flag, name and description with Steam's
 * values. Report unlocks an entry once its award reaches 100 percent, and the store result comes
 * back through the two stored callbacks, which ignore events for any other game ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Steamworks;

namespace MiroLor
{
	public class ServiceSocial_Steam : ServiceSocial<ServiceSocial_Steam> 
	{
        /// <summary>
        /// One local record per award, keyed by the award's commonSocialID, which is used as the
        /// Steam achievement API name; Achieved starts false and is later set from Steam or by an
        /// unlock.
        /// </summary>
        private class Achievement_t
        {
            public string AchievementID;
            public string Name;
            public string Description;
            public bool Achieved;

            public Achievement_t(string achievementID, string name, string desc)
			{
                AchievementID = achievementID;
                Name = name;
                Description = desc;
                Achieved = false;
            }
        }

		/// <summary>
		/// Set from the app ID in Authenticate; each callback compares it with the event's game ID
		/// and drops events that differ.
		/// </summary>
		private CGameID _gameID;
		/// <summary>
		/// Holding the Callback objects in fields keeps them referenced so their handlers stay
		/// registered.
		/// </summary>
		protected Callback<UserStatsReceived_t> _userStatsReceived;
		protected Callback<UserStatsStored_t> _userStatsStored;
		protected Callback<UserAchievementStored_t> _userAchievementStored;

		private List<Achievement_t> _achievements = new List<Achievement_t>();
        
        public ServiceSocial_Steam(){}

		public override string userName 
		{
			get 
			{
				return SteamFriends.GetPersonaName();	
			}
		}

		public override string userID 
		{
			get 
			{
				CSteamID cSteamID = SteamUser.GetSteamID();

				return cSteamID.m_SteamID.ToString();
			}
		}

		public override Texture2D userImage 
		{
			get 
			{
				return null;
			}
		}

		public override bool isAuthenticated 
		{
			get 
			{
				return SteamManager.Initialized;
			}
		}

	    public override void Authenticate()
		{
            //PARSE ACHIEVEMENTS FROM AWARDS HERE
            foreach (var award in MiroLor.Awards.valueCollection)
            {
                // The list is filled before the Steam check, but Report sends nothing while Steam
                // is not initialized because isAuthenticated is then false.
                _achievements.Add(new Achievement_t(award.commonSocialID, award.name, award.descriptionText));
            }

            if (!SteamManager.Initialized)
            {
            }
            else
            {
                // The game ID must be set before the callbacks are registered, since every handler
                // filters events by it.
                _gameID = new CGameID(SteamUtils.GetAppID());

                _userStatsReceived = Callback<UserStatsReceived_t>.Create(new Callback<UserStatsReceived_t>.DispatchDelegate(OnUserStatsReceived));
                _userStatsStored = Callback<UserStatsStored_t>.Create(new Callback<UserStatsStored_t>.DispatchDelegate(OnUserStatsStored));
                _userAchievementStored = Callback<UserAchievementStored_t>.Create(new Callback<UserAchievementStored_t>.DispatchDelegate(OnAchievementStored));

                // The answer arrives asynchronously in OnUserStatsReceived; until then the
                // Achieved flags keep their local values.
                SteamUserStats.RequestCurrentStats();
                base.Authenticate();
            }
		}

		public override void Report(ModelItem_Award award)
		{
			if (isAuthenticated && award != null)
			{
				// Only a fully completed award unlocks: for example 99 returns here and 100
				// continues.
				if(award.awardPercentCompleted < 100)
				{
					return;
				}
                
				Achievement_t achievement = _achievements.Find((ach) => ach.AchievementID == award.commonSocialID);

				// A null match means the award has no entry here; the Achieved check keeps an
				// unlocked achievement from being sent again.
				if (achievement != null && !achievement.Achieved)
                {
	                UnlockAchievement(achievement);
                }
			}
		}

        private void UnlockAchievement(Achievement_t achievement)
        {
			// The flag is set before Steam confirms, so repeated reports do not resend.
			// SetAchievement changes Steam's local state, StoreStats uploads it, and the outcome
			// reaches OnUserStatsStored and OnAchievementStored.
			achievement.Achieved = true;
            SteamUserStats.SetAchievement(achievement.AchievementID);
            SteamUserStats.StoreStats();
        }

		private void OnUserStatsReceived(UserStatsReceived_t pCallback)
		{
            if (!SteamManager.Initialized)
            {
                return;
            }
            
            if ((ulong)this._gameID == pCallback.m_nGameID)
            {
                if (pCallback.m_eResult == EResult.k_EResultOK)
                {
                    Debug.Log("Received stats and achievements from Steam\n");

                    foreach (Achievement_t achievement in this._achievements)
                    {
                        // The out argument writes Steam's unlocked state straight into the entry's
                        // Achieved field.
                        bool found = SteamUserStats.GetAchievement(achievement.AchievementID, out achievement.Achieved);
                        if (found)
                        {
                            // Steam's display strings replace the name and description copied from
                            // the award.
                            achievement.Name = SteamUserStats.GetAchievementDisplayAttribute(achievement.AchievementID, "name");
                            achievement.Description = SteamUserStats.GetAchievementDisplayAttribute(achievement.AchievementID, "desc");
                        }
                        else
                        {
                            ShadowDebug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + achievement.AchievementID + "\nIs it registered in the Steam Partner site?");
                        }
                    }
                }
                else
                {
                    Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
                }
            }
		}

		private void OnUserStatsStored(UserStatsStored_t pCallback)
		{
            if ((ulong)this._gameID == pCallback.m_nGameID)
            {
                if (pCallback.m_eResult == EResult.k_EResultOK)
                {
                    ShadowDebug.Log("StoreStats - success");
                }
                else if (pCallback.m_eResult == EResult.k_EResultInvalidParam)
                {
                    ShadowDebug.Log("StoreStats - some failed to validate");
                    
                    // Steam rejected part of the stored data, so a success event for this game is
                    // built by hand. Passing it to the received handler reloads every Achieved
                    // flag, name and description from Steam's current state.
                    UserStatsReceived_t statsReceived = new UserStatsReceived_t();
                    statsReceived.m_eResult = EResult.k_EResultOK;
                    statsReceived.m_nGameID = (ulong)_gameID;

                    OnUserStatsReceived(statsReceived);
                }
                else
                {
                    ShadowDebug.Log("StoreStats - failed, " + pCallback.m_eResult);
                }
            }
		}

        private void OnAchievementStored(UserAchievementStored_t pCallback)
        {
            if ((ulong)this._gameID == pCallback.m_nGameID)
            {
                // A maximum progress of zero marks a full unlock; any other value is a progress
                // update, logged with current and maximum progress.
                if (pCallback.m_nMaxProgress == 0)
                {
                    ShadowDebug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
                }
                else
                {
                    ShadowDebug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
                }
            }
        }

		public override void ResetProgress()
        {
            // Passing true also clears achievements; requesting the stats again lets
            // OnUserStatsReceived reset the local Achieved flags to Steam's new values.
            SteamUserStats.ResetAllStats(true);
            SteamUserStats.RequestCurrentStats();
        }
	}
}
