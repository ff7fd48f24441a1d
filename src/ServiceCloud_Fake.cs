/*
 * Signs in to GameSparks by device and, on success, sets authDone and runs one player-prefs sync
 * step chosen from authWait and whether the account is new.
 */
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace MiroLor
{
	public class ServiceCloud_Fake : ServiceCloud<ServiceCloud_Fake>
	{
		public ServiceCloud_Fake () : base ()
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

						// A new player with authWait at 1 gets Put; a returning player gets Uni
						// when authWait is 1 or Get when it is 0.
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

						// Cleared after each successful response, so a pending wait is consumed
						// once.
						MiroLor.Cloud.authWait.value = 0;
					}
				});
			}
		}
	}
}
