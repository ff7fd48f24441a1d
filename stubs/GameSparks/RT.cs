// Stand-in for the GameSparks real-time SDK (GameSparks.RT: GameSparksRTUnity, GameSparksRT, RTPacket,
// RTData; the SDK and its servers are not available here): a real-time session on this machine only.
// A session is named by the FindMatchResponse's accessToken, host and port; peers that Connect to the
// same one get peer ids 1, 2, ... in order. Connect tells the peer onReady(true) and every other peer
// of the session onPlayerConnect(newPeerId); SendData gives each other peer of the session (or only
// the target peers named) an RTPacket {OpCode, copy of Data} through onPacket. Everything
// arrives on the next frame (GSLocalServer's queue). Configuring a connected peer again leaves its
// session first (the others hear onPlayerDisconnect).
// GameSparksRTUnity.Instance is the game's one peer; the public constructor lets a test make more peers
// in one process.
using System;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.RT
{
	public class GameSparksRT
	{
		public enum DeliveryIntent
		{
			RELIABLE
		}
	}

	public class RTData : IDisposable
	{
		readonly Dictionary<uint, object> _values = new Dictionary<uint, object>();

		public static RTData Get()
		{
			return new RTData();
		}

		public RTData SetInt(uint index, int value) { _values[index] = value; return this; }
		public RTData SetFloat(uint index, float value) { _values[index] = value; return this; }
		public RTData SetString(uint index, string value) { _values[index] = value; return this; }

		public int? GetInt(uint index)
		{
			object value;
			return _values.TryGetValue(index, out value) && value is int ? (int?)(int)value : null;
		}

		public float? GetFloat(uint index)
		{
			object value;
			return _values.TryGetValue(index, out value) && value is float ? (float?)(float)value : null;
		}

		public string GetString(uint index)
		{
			object value;
			return _values.TryGetValue(index, out value) ? value as string : null;
		}

		// Back to the pool in the SDK: the values are gone.
		public void Dispose()
		{
			_values.Clear();
		}

		internal RTData Copy()
		{
			var copy = new RTData();
			foreach (var pair in _values) copy._values[pair.Key] = pair.Value;
			return copy;
		}
	}

	public class RTPacket
	{
		public int OpCode { get; set; }
		public RTData Data { get; set; }
	}

	public class GameSparksRTUnity
	{
		sealed class Session
		{
			public readonly List<GameSparksRTUnity> peers = new List<GameSparksRTUnity>();
			public int lastPeerId;
		}

		static readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();
		static GameSparksRTUnity _instance;

		public static GameSparksRTUnity Instance
		{
			get
			{
				if (_instance == null) _instance = new GameSparksRTUnity();
				return _instance;
			}
		}

		string _sessionKey;
		Session _session;
		Action<int> _onPlayerConnect;
		Action<int> _onPlayerDisconnect;
		Action<bool> _onReady;
		Action<RTPacket> _onPacket;

		public GameSparksRTUnity()
		{
		}

		/// <summary>This peer's id in its session; null until connected.</summary>
		public int? PeerId { get; private set; }

		public void Configure(FindMatchResponse response, Action<int> onPlayerConnect, Action<int> onPlayerDisconnect, Action<bool> onReady, Action<RTPacket> onPacket)
		{
			Leave();
			_sessionKey = response == null ? null : response.AccessToken + "@" + response.Host + ":" + response.Port;
			_onPlayerConnect = onPlayerConnect;
			_onPlayerDisconnect = onPlayerDisconnect;
			_onReady = onReady;
			_onPacket = onPacket;
		}

		public void Connect()
		{
			if (_sessionKey == null || _session != null) return;
			Session session;
			if (!_sessions.TryGetValue(_sessionKey, out session)) _sessions[_sessionKey] = session = new Session();
			_session = session;
			int peerId = ++session.lastPeerId;
			PeerId = peerId;
			session.peers.Add(this);

			GSLocalServer.Post(() => { if (_session == session && _onReady != null) _onReady(true); });
			foreach (GameSparksRTUnity other in session.peers)
			{
				if (other == this) continue;
				GameSparksRTUnity peer = other;
				GSLocalServer.Post(() => { if (peer._session == session && peer._onPlayerConnect != null) peer._onPlayerConnect(peerId); });
			}
		}

		public int SendData(int opCode, GameSparksRT.DeliveryIntent intent, RTData data, params int[] targetPlayers)
		{
			if (_session == null) return -1;
			Session session = _session;
			RTData sent = data == null ? new RTData() : data.Copy();
			foreach (GameSparksRTUnity other in session.peers)
			{
				if (other == this) continue;
				if (targetPlayers != null && targetPlayers.Length > 0 && Array.IndexOf(targetPlayers, other.PeerId.Value) < 0) continue;
				GameSparksRTUnity peer = other;
				GSLocalServer.Post(() =>
				{
					if (peer._session == session && peer._onPacket != null)
					{
						peer._onPacket(new RTPacket { OpCode = opCode, Data = sent.Copy() });
					}
				});
			}
			return 0;
		}

		void Leave()
		{
			if (_session == null) return;
			Session session = _session;
			int peerId = PeerId.Value;
			session.peers.Remove(this);
			_session = null;
			PeerId = null;
			foreach (GameSparksRTUnity other in session.peers)
			{
				GameSparksRTUnity peer = other;
				GSLocalServer.Post(() => { if (peer._session == session && peer._onPlayerDisconnect != null) peer._onPlayerDisconnect(peerId); });
			}
		}

		// For GSLocalServer.Reset: every session and the game's instance are forgotten.
		internal static void ResetSessions()
		{
			foreach (Session session in _sessions.Values)
			{
				foreach (GameSparksRTUnity peer in session.peers)
				{
					peer._session = null;
					peer.PeerId = null;
				}
			}
			_sessions.Clear();
			_instance = null;
		}
	}
}
