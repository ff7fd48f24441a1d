/*
 * Signs the player in to GameSparks by device when the service is available and not yet
 * authenticated, then picks a player-prefs sync step from authWait and whether the account is new.
 */
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace MiroLor
{
	public class ServiceCloud_Amazon : ServiceCloud<ServiceCloud_Amazon>
	{
		public ServiceCloud_Amazon () : base ()
		{
		}

		public override void Authentication ()
		{
			base.Authentication ();

			if (GS.Available && !GS.Authenticated)
			{
				new DeviceAuthenticationRequest ().Send ((AR) =>
				{
					if (AR.HasErrors)
					{
						ShadowDebug.Log (cloudType + "::SteamConnectRequest: Fail");
					}
					else
					{
						ShadowDebug.Log (cloudType + "::SteamConnectRequest: Done");

						MiroLor.Cloud.authDone.value = 1;

						// With authWait at 1, a new player gets Put and a returning one gets Uni;
						// with authWait at 0, a returning player gets Get and a new one gets no
						// step.
						if (AR.NewPlayer == true)
						{
							if (1 == MiroLor.Cloud.authWait.value)
							{
								MiroLor.Cloud.PutPlayerPrefs ();
							}
						}
						else
						{
							if (1 == MiroLor.Cloud.authWait.value)
							{
								MiroLor.Cloud.UniPlayerPrefs ();
							}
							else
							{
								MiroLor.Cloud.GetPlayerPrefs ();
							}
						}

						// Cleared after every successful response, whichever branch ran.
						MiroLor.Cloud.authWait.value = 0;
					}
				});
			}
		}
	}
}
