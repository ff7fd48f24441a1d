/*
 * Signs in to GameSparks by device when it is available and not yet authenticated; unlike the
 * Amazon variant, it only logs the outcome and leaves authDone, authWait and the sync steps
 * untouched.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace MiroLor
{
	public class ServiceCloud_Google : ServiceCloud<ServiceCloud_Google>
	{
		public ServiceCloud_Google () : base ()
		{
		}

		public override void Authentication ()
		{
			base.Authentication ();

			if (GS.Available && !GS.Authenticated)
			{
				new DeviceAuthenticationRequest ().Send ((response) =>
				{
					if (!response.HasErrors)
					{
						ShadowDebug.Log (cloudType + "::DeviceAuthenticationRequest: Done");
					}
					else
					{
						ShadowDebug.Log (cloudType + "::DeviceAuthenticationRequest: Fail");
					}
				});
			}
		}
	}
}
