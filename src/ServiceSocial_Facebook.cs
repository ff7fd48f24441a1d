using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.SocialPlatforms.GameCenter;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace MiroLor
{
	public class ServiceSocial_Facebook : ServiceSocial<ServiceSocial_Facebook>
	{
		public ServiceSocial_Facebook () : base ()
		{
		}

		/// <summary>
		/// Left empty on purpose; sign-in goes through the Facebook flow instead of Unity's Social
		/// API.
		/// </summary>
		public override void Authenticate ()
		{
			// We wait for (calling) the Facebook.Unity's IsInitialized...
		}

		/// <summary>
		/// FB.IsLoggedIn decides success, so a cancelled or failed login falls to the else branch.
		/// </summary>
		static void AuthCallback (ILoginResult result)
		{
			if (FB.IsLoggedIn)
			{
				// The access token is sent to GameSparks to link the Facebook account to the
				// player.
				var aToken = AccessToken.CurrentAccessToken;
				ShadowDebug.Log (aToken.UserId);
				foreach (string perm in aToken.Permissions)
				{
					ShadowDebug.Log (perm);
				}
				
				if (FB.IsLoggedIn)
				{
					new FacebookConnectRequest ().SetAccessToken (aToken.TokenString).Send ((response) =>
					{
						if (response.HasErrors)
						{
							ShadowDebug.Log ("Something failed when connecting with Facebook " + response.Errors);
						}
						else
						{
							ShadowDebug.Log ("Gamesparks Facebook Login Successful");
						}
					});
				}
			}
			else
			{
				ShadowDebug.Log ("User cancelled login");
			}
		}

		static void AuthenticationFacebook ()
		{
			// GameSparks facebompt wrapper for authtenticating...
			// http://api.gamesparks.net/unity/webframe/authentication-facebook.html?language=csharp
			// Facebook Reference to use... 
			// https://developers.facebook.com/docs/unity/reference/current/FB

			// We do not need to initialize twice
			if (!FB.IsInitialized)
			{
				// Initializing the Facebook is using the FB.Init method
				FB.Init (InitCallback, OnHideUnity);
			}
			else
			{
				//  We already initialized, so we just activate the App
				FB.ActivateApp ();
			}
		}

		/// <summary>
		/// Login is requested only after init succeeds, because FB calls fail before that.
		/// </summary>
		static void InitCallback ()
		{
			if (FB.IsInitialized)
			{
				// Signal an app activation App Event
				FB.ActivateApp ();

				// We are using the FB.LogInWithReadPermissions for Authenticating and we use AuthCallback as callback
				// using the following parameter of email for the email address and
				// public_profile for accessing the users public profile
				List<string> permissions = new List<string> ();
				// These read permissions are the ones requested at login.
				permissions.Add ("public_profile");
				permissions.Add ("email");
				permissions.Add ("user_friends");
				
				FB.LogInWithReadPermissions (permissions, AuthCallback);
			}
			else
			{
				ShadowDebug.Log ("Failed to Initialize the Facebook SDK");
			}
		}

		static void OnHideUnity (bool isGameShown)
		{
			// Freezes game time while the Facebook overlay covers the game, and restores normal
			// speed when the game is shown again.
			if (!isGameShown)
			{
				// Pause the game - we will need to hide
				Time.timeScale = 0;
			}
			else
			{
				// Resume the game - we're getting focus again
				Time.timeScale = 1;
			}
		}

		// Facebook Share Plugin
		public void Share ()
		{
			// Invoking the ShareLink method and after the user clicks the send button the Facebook app will show the link
			// Another user will receive a notification and by clicking the link can go directly to the web page
			FB.ShareLink (new Uri ("https://developers.facebook.com/"), string.Empty, string.Empty, null, ShareCallback);
		}

		// Facebook Analytics Plugin
		public void Event ()
		{
			// Tracking an Event... We have dictionary with key value pairs with one of the key's name using "_content_id" (fb_content_id => tutorial_step_1) 
			// that associates additional data when the Logevent method is invoked using the parameters.
			// Tutorial Completion standard event
			// The App Events name is fb_mobile_tutorial_completion and there are three key value pairs, one with the id of the tutorial,
			// one with a description and one indicating that this was a success
			Dictionary<string, object> parameters = new Dictionary<string, object> ();
			parameters ["fb_content_id"] = "tutorial_step_1";
			parameters ["fb_description"] = "First step in the tutorial, clicking the first button!";
			parameters ["fb_success"] = "1";

			// Parameters use Facebook's standard fb_ keys so the event matches the standard
			// tutorial-completion event.
			FB.LogAppEvent ("fb_mobile_tutorial_completion", parameters: parameters);
		}

		// Method on the callback once the ShareLink has executed
		void ShareCallback (IShareResult result)
		{
			// A cancelled share counts as an error, even though result.Error may be empty.
			if (result.Cancelled || !String.IsNullOrEmpty (result.Error))
			{
				ShadowDebug.Log ("ShareLink Error: " + result.Error);
				
			}
			else if (!String.IsNullOrEmpty (result.PostId))
			{
				// Print post identifier of the shared content
				ShadowDebug.Log (result.PostId);
			}
			else
			{
				// Share succeeded without postID
				ShadowDebug.Log ("ShareLink success!");
			}
		}
	}
}
