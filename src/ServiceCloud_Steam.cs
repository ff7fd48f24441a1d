/*
 * Gets a Steam session ticket, turns it into a hex string and sends it to GameSparks as a Steam
 * connect request, only logging the result.
 */
using System;
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace MiroLor
{
	public class ServiceCloud_Steam : ServiceCloud<ServiceCloud_Steam>
	{
		public ServiceCloud_Steam () : base ()
		{
		}

		public override void Authentication ()
		{
			base.Authentication ();

			if (GS.Available && !GS.Authenticated)
			{
				// Steamworks.NET ([http://steamworks.github.io/])
				if (!SteamManager.Initialized)
				{
					// Without an initialized Steam client no ticket can be requested, so the
					// method ends without contacting GameSparks.
					return;
				}
				{
					var authTicket = new byte[1024];
					var authTickedSize = (uint)0;
					// The buffer holds up to 1024 bytes; authTickedSize receives how many were
					// written, and only those are encoded below.
					Steamworks.SteamUser.GetAuthSessionTicket (authTicket, 1024, out authTickedSize);

					// Convert to a string...
					var authTicketString = string.Empty;
					for (uint authTicketCount = 0; authTicketCount < authTickedSize; ++authTicketCount)
					{
						// Each byte becomes two uppercase hex digits, so bytes 0x1F, 0xA0 give
						// "1FA0" and the string is twice the ticket size.
						authTicketString += string.Format ("{0:X2}", authTicket [authTicketCount]);
					}
					new SteamConnectRequest ().
						SetDoNotLinkToCurrentPlayer (false).
						SetSessionTicket (authTicketString).
						SetSwitchIfPossible (true).
						SetSyncDisplayName (true).Send ((response) =>
					{
						if (!response.HasErrors)
						{
							ShadowDebug.Log (cloudType + "::SteamConnectRequest: Done");
						}
						else
						{
							ShadowDebug.Log (cloudType + "::SteamConnectRequest: Fail");
						}
					});
				}
			}
		}
	}
}
