/*
 * Lazily creates one shared instance per concrete cloud class and passes player-prefs sync steps
 * and GameSparks account requests through it. The Get, Def, Put and Uni steps each fire a static
 * ServerIData callback when one is set and log its counter. Del, Authentication with credentials
 * and Registration send GameSparks requests whose results are only logged. Subclasses override the
 * parameterless Authentication and use the authWait and authDone values created here to choose
 * which sync step to run.
 */
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace MiroLor
{
	/// <summary>
	/// The constraint lets each subclass pass itself as TCLOUD, so instance returns the concrete
	/// type and each subclass gets its own static _instance.
	/// </summary>
	public class ServiceCloud<TCLOUD> : IServiceCloud where TCLOUD : ServiceCloud<TCLOUD>, new()
	{
		private static TCLOUD _instance = null;

		public static TCLOUD instance
		{
			get
			{
				if (null == _instance)
				{
					// Created on first read of instance; the new() constraint requires TCLOUD to
					// have a public parameterless constructor.
					_instance = new TCLOUD();
				}
				return _instance;
			}
		}

		public string cloudType { get; private set; }

		public enum Prefs
		{
			SyncWait,
			SyncDone
		}

		protected ServiceCloud ()
		{
			// For example ServiceCloud_Steam gets cloudType "ServiceCloud_Steam", which prefixes
			// its log lines.
			cloudType = typeof(TCLOUD).Name;
			
			// The keys become "Server.SyncWait" and "Server.SyncDone", and each starts at 0.
			authWait = new ClientIData (this, "Server." + Prefs.SyncWait.ToString (), 0);
			authDone = new ClientIData (this, "Server." + Prefs.SyncDone.ToString (), 0);

			ShadowDebug.Log (cloudType + "::instantiated = 1;");
		}

		public override void GetPlayerPrefs ()
		{
			// Get, Def, Put and Uni all follow this pattern: when no callback is set, nothing runs
			// and nothing is logged.
			if (null != ServerIData.onGetPlayerPrefs)
			{
				ServerIData.onGetPlayerPrefs ();

				ShadowDebug.Log (cloudType + "::GetPlayerPrefs: " + ServerIData.onGetPlayerPrefsCounter);
			}
		}

		public override void DefPlayerPrefs ()
		{
			if (null != ServerIData.onDefPlayerPrefs)
			{
				ServerIData.onDefPlayerPrefs ();

				ShadowDebug.Log (cloudType + "::DefPlayerPrefs: " + ServerIData.onDefPlayerPrefsCounter);
			}

			// Runs whether or not a defaults callback is set.
			MiroLor.Store.RestoreProducts ();
		}

		public override void PutPlayerPrefs ()
		{
			if (null != ServerIData.onPutPlayerPrefs)
			{
				ServerIData.onPutPlayerPrefs ();

				ShadowDebug.Log (cloudType + "::PutPlayerPrefs: " + ServerIData.onPutPlayerPrefsCounter);
			}
		}

		public override void UniPlayerPrefs ()
		{
			if (null != ServerIData.onUniPlayerPrefs)
			{
				ServerIData.onUniPlayerPrefs ();

				ShadowDebug.Log (cloudType + "::UniPlayerPrefs: " + ServerIData.onUniPlayerPrefsCounter);
			}
		}

		public override void DelPlayerPrefs ()
		{
			// The event is marked durable, and the callback only logs the result.
			new LogEventRequest ().SetEventKey ("PlayerPrefs_Del").SetDurable (true).Send ((AR) =>
			{
				if (AR.HasErrors)
				{
					ShadowDebug.Log (cloudType + "::DelPlayerPrefs: Didnt Work");
				}
				else
				{
					// Don't remove this debug... 
					Debug.LogWarning (cloudType + "::DelPlayerPrefs done!");
				}
			});
		}

		/// <summary>
		/// The base step does nothing; every subclass shown calls it first.
		/// </summary>
		public override void Authentication ()
		{
			// Nothing
		}

		public override void Authentication (string password, string userName)
		{
			new AuthenticationRequest ().SetPassword (password).SetUserName (userName).Send ((AR) =>
			{
				if (AR.HasErrors)
				{
					ShadowDebug.Log ("Authentication: Didnt Work");
				}
				else
				{
					ShadowDebug.Log ("Authentication: Worked");
				}
			});
		}

		public override void Registration (string displayName, string password, string userName)
		{
			new RegistrationRequest ().SetDisplayName (displayName).SetPassword (password).SetUserName (userName).Send ((AR) =>
			{
				if (AR.HasErrors)
				{
					ShadowDebug.Log ("Registration: Didnt Work");
				}
				else
				{
					ShadowDebug.Log ("Registration: Worked");
				}
			});
		}
	}
}
