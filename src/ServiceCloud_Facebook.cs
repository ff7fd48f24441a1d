/*
 * Facebook cloud variant whose Authentication runs the base step and checks GameSparks
 * availability without sending any request.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Facebook.Unity;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace MiroLor
{
	public class ServiceCloud_Facebook : ServiceCloud<ServiceCloud_Facebook>
	{
		public ServiceCloud_Facebook () : base ()
		{
		}

		public override void Authentication ()
		{
			base.Authentication ();

			if (GS.Available && !GS.Authenticated)
			{
			}
		}
	}
}
