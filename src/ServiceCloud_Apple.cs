/*
 * Connects the Game Center player to GameSparks using the identity and signature data that
 * ServiceSocial_Apple stores after sign-in, or starts Game Center sign-in when the player is not
 * signed in yet.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace MiroLor
{
	public class ServiceCloud_Apple : ServiceCloud<ServiceCloud_Apple>
	{
		public ServiceCloud_Apple () : base ()
		{
		}

		public override void Authentication ()
		{
			base.Authentication ();

			if (GS.Available && !GS.Authenticated)
			{
				if (MiroLor.Social.isAuthenticated)
				{
					// publicKeyUrl, salt, signature and timestamp are set by ServiceSocial_Apple
					// only once its signature callback succeeds; timestamp is cast from ulong to
					// long for the request.
					new GameCenterConnectRequest ().
						SetDisplayName (MiroLor.Social.userName).
						SetExternalPlayerId (MiroLor.Social.userID).
						SetPublicKeyUrl (ServiceSocial_Apple.instance.publicKeyUrl).
						SetSalt (ServiceSocial_Apple.instance.salt).
						SetSignature (ServiceSocial_Apple.instance.signature).
						SetTimestamp ((long)ServiceSocial_Apple.instance.timestamp).
						SetSwitchIfPossible (true).
						SetSyncDisplayName (true).Send ((response) =>
					{
						if (!response.HasErrors)
						{
							ShadowDebug.Log (cloudType + "::GameCenterConnectRequest: Done");
						}
						else
						{
							ShadowDebug.Log (cloudType + "::GameCenterConnectRequest: Fail");
						}
					});
				}
				else
				{
					// No GameSparks request is sent on this path, so connecting needs another
					// Authentication call after sign-in.
					MiroLor.Social.Authenticate ();
				}
			}
		}
	}
}
