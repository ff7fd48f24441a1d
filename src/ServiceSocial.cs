/*
 * Wraps Unity's Social API in a lazily created singleton per concrete social class and exposes the
 * local user's name, id, image and sign-in state. Authenticate starts sign-in only when the user
 * is not already signed in; on success the achievements are loaded and each one is passed to the
 * onLoadedAchievements handler. Report, ResetProgress and the two UI calls only log in the Unity
 * editor and otherwise act only for a signed-in user. Subclasses override Authenticate and the
 * protected callbacks to add platform steps.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace MiroLor
{
	/// <summary>
	/// Uses the same self-referencing pattern as the cloud services: each subclass has its own
	/// static _instance, and instance returns the concrete type.
	/// </summary>
	public class ServiceSocial<TSOCIAL> : IServiceSocial where TSOCIAL : ServiceSocial<TSOCIAL>, new()
	{
		private static TSOCIAL _instance = null;

		public static TSOCIAL instance
		{
			get
			{
				if (null == _instance)
				{
					_instance = new TSOCIAL ();
				}
				return _instance;
			}
		}

		public string socialType { get; private set; }

		protected ServiceSocial ()
		{
			// For example ServiceSocial_Apple gets socialType "ServiceSocial_Apple", which is used
			// as the log prefix.
			socialType = typeof(TSOCIAL).Name;

			ShadowDebug.Log (socialType + "::instantiated = 1;");
		}
		


		public override string userName { get { return UnityEngine.Social.localUser.userName; } }

		public override string userID { get { return UnityEngine.Social.localUser.id; } }

		public override Texture2D userImage { get { return UnityEngine.Social.localUser.image; } }
		
		public override bool isAuthenticated
		{
			get
			{
				return UnityEngine.Social.localUser.authenticated;
			}
		}

		public override void Authenticate ()
		{
			if (!isAuthenticated)
			{
				// Sign-in finishes asynchronously, and OnAuthenticated receives the result.
				UnityEngine.Social.localUser.Authenticate (OnAuthenticated);
			}
		}

		public override void Report (ModelItem_Award award)
		{
			if (Application.isEditor)
			{
				// This is not supported when in Editor mode...

				ShadowDebug.Log (socialType + "::Report = It is not supported in Editor Mode");
				return;
			}
			// A null award or a signed-out user makes the call a silent no-op.
			if (isAuthenticated && null != award)
			{
				// Reports the award's social id and percent complete; the result is only logged.
				UnityEngine.Social.ReportProgress (award.commonSocialID, award.awardPercentCompleted, OnReportedProgress);
			}
		}
		
		public override void ResetProgress ()
		{
			if (Application.isEditor)
			{
				// This is not supported when in Editor mode...

				ShadowDebug.Log (socialType + "::ResetProgress = It is not supported in Editor Mode");
				return;
			}
			
			if (isAuthenticated)
			{
				// Uses the Game Center platform call, so this resets Game Center achievements
				// specifically.
				GameCenterPlatform.ResetAllAchievements (OnResetedAllAchievements);
			}
		}
		
		public override void ShowAchievementsUI ()
		{
			if (Application.isEditor)
			{
				// This is not supported when in Editor mode...
				
				ShadowDebug.Log (socialType + "::ShowAchievementsUI = It is not supported in Editor Mode");
				return;
			}
			
			if (isAuthenticated)
			{
				UnityEngine.Social.ShowAchievementsUI ();
			}
		}

		public override void ShowLeaderboardUI ()
		{
			if (Application.isEditor)
			{
				// This is not supported when in Editor mode...
				
				ShadowDebug.Log (socialType + "::ShowLeaderboardUI = It is not supported in Editor Mode");
				return;
			}

			if (isAuthenticated)
			{
				UnityEngine.Social.ShowLeaderboardUI ();
			}
		}
		
		protected virtual void OnAuthenticated (bool success)
		{	
			if (success)
			{
				ShadowDebug.Log (socialType + "::OnAuthenticated = 1;");

				// Achievements are loaded only after a successful sign-in.
				UnityEngine.Social.LoadAchievements (OnLoadedAchievements);
			}
			else
			{
				ShadowDebug.Log (socialType + "::OnAuthenticated = 0;");
			}
		}

		protected virtual void OnLoadedAchievements (IAchievement[] achievements)
		{
			ShadowDebug.Log (socialType + "::OnLoadedAchievements = ;" + achievements.Length);

			// GameSparks... 
			// Ok... As this request our user first login, and our achievements are all 0% complete, we simply ingore it...
			//					 If the user has already played and have achievements higher than 0%, we report them...
			if (0 == achievements.Length)
			{
				// An empty list, such as on a first sign-in with no progress, forwards nothing.
				return;
			}

			// In GameCenter it happens to see strange achievements...
			if (null != onLoadedAchievements)
			{
				// Each loaded achievement is forwarded one at a time, and only when a handler is
				// set.
				foreach (var achievement in achievements)
				{
					onLoadedAchievements (achievement);
				}
			}
		}
		
		protected virtual void OnReportedProgress (bool result)
		{
			if (result)
			{
				ShadowDebug.Log (socialType + "::OnReportedProgress = 1");
			}
			else
			{
				ShadowDebug.Log (socialType + "::OnReportedProgress = 0");
			}
		}
		
		protected virtual void OnResetedAllAchievements (bool result)
		{
			if (result)
			{
				ShadowDebug.Log (socialType + "::OnResetedAllAchievements = 1;");
			}
			else
			{
				ShadowDebug.Log (socialType + "::OnResetedAllAchievements = 0;");
			}
		}
	}
}
