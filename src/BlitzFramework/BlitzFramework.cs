/*
 * Static entry point for GameSparks multiplayer: it sends matchmaking and cancel requests for the
 * match short code chosen from battleType, opens the real-time session once match details are
 * passed in, and answers questions about the local player from the stored session info.
 * Command_Network fills the four callback fields, and StartNewRTSession hands their current values
 * to the session when it configures it, so they must be set before that call. GetPlayerIndex,
 * GetCurrentPlayer and IsAllPLayersReady read _sessionInfo and so need StartNewRTSession to have
 * run first.
 */
using System;

using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.RT;

using MiroLor.JalreRa;

namespace MiroLor.BlitzFramework
{
	public class BlitzFramework
	{
		/// <summary>
		/// Skill value sent with every matchmaking request in FindPlayers.
		/// </summary>
		public static int	playerSkill = 1;
		
		/// <summary>
		/// Set only by StartNewRTSession and null until then.
		/// </summary>
		private static RTSessionInfo _sessionInfo = null;

		/// <summary>
		/// These four delegates are read once, when StartNewRTSession passes them to
		/// RTSession.Configure; assigning a field after that call does not reach the session.
		/// </summary>
		public static Action<RTPacket> onRecievedPacket				= null;
		public static Action<int> onPlayerConnectedToGame			= null;
		public static Action<int> onPlayerDisconnected				= null;
		public static Action<bool> onRTReady						= null;

		public static MultiplayerBattleType battleType;
		public static bool isMultiplayerBattle						= false;

		public static GameSparksRTUnity  RTSession { get; private set; }
		public static RTSessionInfo SessionInfo { get { return _sessionInfo; } }

		public static Command_Network Network { get; private set; }

		/// <summary>
		/// Caches the Command_Network singleton in Network.
		/// </summary>
		public static void Instance()
		{
			Network = Command_Network.instance;
		}

		public static void FindPlayers()
		{
			string matchName = GetMatchName(battleType);
			ShadowDebug.Log (string.Format ("GSM| Attempting {0} Matchmaking...", matchName));

			// Only errors are handled here; a response without errors is ignored.
			new MatchmakingRequest().SetMatchShortCode(matchName)
									.SetSkill(BlitzFramework.playerSkill)
									.Send((MatchmakingResponse response) => {                      
                                              if (response.HasErrors)
                                              {
											  	ShadowDebug.LogError("GSM| MatchMaking Error \n" + response.Errors.JSON);  
                                              }});
		}
		public static void CancelFindPlayers()
		{
			string matchName = GetMatchName(battleType);
			ShadowDebug.Log (string.Format ("GSM| Cancel {0} Matchmaking...", matchName));

			// Cancels with the short code derived from battleType, so battleType must be the same
			// as when FindPlayers ran.
			new MatchmakingRequest().SetAction("cancel")
									.SetMatchShortCode(matchName)
									.Send((MatchmakingResponse response) => {                      
                                              if (response.HasErrors)
                                              {
											  	ShadowDebug.LogError("GSM| MatchMaking Error \n" + response.Errors.JSON);  
                                              }});
		}

		public static void StartNewRTSession(RTSessionInfo info)
		{
			ShadowDebug.Log ("GSM| Creating New RT Session Instance...");

			_sessionInfo	= info;
			
			RTSession		= GameSparksRTUnity.Instance;

			// Repackages the session's port, host and access token as request data so a
			// FindMatchResponse can be built from it, the form Configure takes.
			GSRequestData data  = new GSRequestData()
									.AddNumber("port", info.PortID)
									.AddString("host", info.HostURL)
									.AddString("accessToken", info.AccessToken);

			FindMatchResponse response = new FindMatchResponse(data);

			RTSession.Configure(response, 
								onPlayerConnectedToGame, 
							 	onPlayerDisconnected, 
							 	onRTReady, 
							 	onRecievedPacket);

			RTSession.Connect();
		}

		/// <summary>
		/// Returns the local user's 1-based position in PlayerList: if the user is third, index is
		/// incremented twice and 3 is returned. If the user is absent, it returns the list count
		/// plus one and peerId stays -1, which only reaches the log.
		/// </summary>
		public static int GetPlayerIndex()
		{
			int index		= 1;
			int peerId		= -1;
			foreach (RTSessionInfo.RTPlayer player in _sessionInfo.PlayerList)
			{
				if (GS.GSPlatform.UserId == player.Id) { peerId = player.PeerID; break; }
				index++;
			}

			ShadowDebug.Log("for player " + GS.GSPlatform.UserId + " index -> " + index + " peer -> " + peerId);

			return index;
		}
		/// <summary>
		/// Returns null when the local user is not in the list.
		/// </summary>
		public static RTSessionInfo.RTPlayer GetCurrentPlayer()
		{
			foreach (RTSessionInfo.RTPlayer player in _sessionInfo.PlayerList)
			{
				if (GS.GSPlatform.UserId == player.Id) { return player; }
			}
			return null;
		}


		/// <summary>
		/// An empty player list counts as ready.
		/// </summary>
		public static bool IsAllPLayersReady()
		{
			foreach (RTSessionInfo.RTPlayer player in _sessionInfo.PlayerList)
			{
				if (player.IsOnline == false) { return false; }
			}
			return true;
		}

		/// <summary>
		/// Any type other than OneVsOne and OneVsTwo, including values outside the enum, maps to
		/// the four-player match.
		/// </summary>
		static string GetMatchName(MultiplayerBattleType type)
		{
			switch (type)
			{
				case MultiplayerBattleType.OneVsOne:

					return "BattleTwoPlayers";

				case MultiplayerBattleType.OneVsTwo:

					return "BattleThreePlayers";

				default:

					return "BattleFourPlayers";

			}
		}
	}
}
