/*
 * Adds Game Center identity verification to the social service. After a successful sign-in it asks
 * for a signature, and the native callback stores the public key URL, signature, salt and
 * timestamp on the shared instance for ServiceCloud_Apple to send to GameSparks. The completion
 * banner is enabled before each sign-in attempt.
 */
using AOT;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace MiroLor
{
	public class ServiceSocial_Apple : ServiceSocial<ServiceSocial_Apple>
	{
		// Used by ServiceCloud_Apple...
		public string publicKeyUrl;
		public string signature;
		public string salt;
		/// <summary>
		/// timestamp stays 0 and the three strings stay null until OnSucceeded runs.
		/// </summary>
		public ulong timestamp;

		public ServiceSocial_Apple () : base ()
		{
		}

		public override void Authenticate ()
		{
			GameCenterPlatform.ShowDefaultAchievementCompletionBanner (true);

			base.Authenticate ();
		}

		protected override void OnAuthenticated (bool success)
		{
			if (success)
			{
				// The signature is requested before the base call, which loads achievements only
				// on success.
				GameCenterSignature.Generate (OnSucceeded, OnFailed);
			}

			base.OnAuthenticated (success);
		}
		
		//////////////////////////////////
		// Native C++ CallBacks
		//////////////////////////////////
		[MonoPInvokeCallback(typeof(GameCenterSignature.OnSucceeded))]
		private static void OnSucceeded (string publicKeyUrl, ulong timestamp, string signature, string salt, string playerID, string bundleID)
		{
			// Native code calls these static methods, as the MonoPInvokeCallback attribute
			// requires for AOT builds, so the values are written through the singleton rather than
			// an instance reference.
			ServiceSocial<ServiceSocial_Apple>.instance.publicKeyUrl = publicKeyUrl;
			ServiceSocial<ServiceSocial_Apple>.instance.signature = signature;
			ServiceSocial<ServiceSocial_Apple>.instance.salt = salt;
			ServiceSocial<ServiceSocial_Apple>.instance.timestamp = timestamp;

			ShadowDebug.Log ("Succeeded autorization to gamecenter: " +
			                 "\nPublicKeyUrl=" + publicKeyUrl +
			                 "\ntimestamp=" + timestamp +
			                 "\nsignature=" + signature +
			                 "\nsalt=" + salt +
			                 "\nplayerID=" + playerID +
			                 "\nbundleID=" + bundleID);
		}
		
		/// <summary>
		/// Failure only logs the reason, and the stored signature fields keep their earlier values.
		/// </summary>
		[MonoPInvokeCallback(typeof(GameCenterSignature.OnFailed))]
		private static void OnFailed (string reason)
		{
			ShadowDebug.Log ("Failed to autentificate gamecenter:" + reason);
		}
	}
}
