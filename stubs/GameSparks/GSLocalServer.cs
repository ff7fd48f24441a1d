// Stand-in for the GameSparks server (not rebuilt; the SDK and its cloud service are not available
// here): a plain in-process server behind the request stand-ins. It answers every request through its
// Send(callback) on the next frame (the queue runs at the start of each frame, from
// UnityEngine.Player.onFrame). Its players (accounts, saved data, virtual goods) outlive the game, as
// a server does: they are kept in a file beside the prefs file ($JALRERA_PREFS, else playerprefs.json
// beside the binaries), named after it with ".gamesparks.json" for ".json", read at first use and
// written after each frame that changed them. Who is signed in is the running game's own and is not
// kept.
//
// Players and sign-in:
//   DeviceAuthenticationRequest  signs in the device player. The device id is kept in PlayerPrefs
//                                under "GameSparks.DeviceId" (made the first time); a device the
//                                server has not seen yet gets a new player (NewPlayer true).
//   RegistrationRequest          makes a user-name account and signs it in (user name taken:
//                                error {"USERNAME":"TAKEN"}).
//   AuthenticationRequest        signs in a user-name account with the right password (else error
//                                {"DETAILS":"UNRECOGNISED"}).
//   A sign-in sets GS.Authenticated and GS.GSPlatform.UserId and calls GS.GameSparksAuthenticated(userId)
//   before the request's own callback runs.
//   GameCenter/Steam/FacebookConnectRequest answer an error: that account is not signed in here.
//
// LogEventRequest (saved data for the cloud prefs, per player; the player must be signed in, else
// error {"authentication":"NOTAUTHORIZED"}). The event key is "<Bucket>_<Op>"; the attributes set
// with SetEventAttribute are the data:
//   <Bucket>_Put or <Bucket>_Set  stores each attribute (name -> value) in the player's bucket,
//                                 replacing a value kept under the same name.
//   <Bucket>_Get                  answers the whole bucket in the response's ScriptData (a GSData;
//                                 empty when nothing is kept). Attributes are ignored.
//   <Bucket>_Del                  removes the named attributes from the bucket, or the whole bucket
//                                 when the request names none.
//   any other key                 answers ok and keeps nothing.
//   E.g. "PlayerPrefs_Put" with attribute "Award_X.Counter"=3, then "PlayerPrefs_Get" answers
//   ScriptData {"Award_X.Counter":3}. Values come back as they went over JSON (numbers as double).
//
// AccountDetailsRequest answers VirtualGoods (shortCode -> count, boxed double); nothing can be bought
// here, so it is empty unless a test calls AddVirtualGood. Every *BuyGoodsRequest answers an error:
// the receipt can't be verified here. MatchmakingRequest answers ok and is recorded in
// MatchmakingRequests (a match on this machine only; see GameSparks.RT for the real-time session).
//
// Test hooks: Reset, Restart, AddVirtualGood, GetSavedData, MatchmakingRequests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameSparks.Core
{
	public static class GSLocalServer
	{
		public const string DeviceIdKey = "GameSparks.DeviceId";

		public class MatchmakingRecord
		{
			public string MatchShortCode;
			public long? Skill;
			public string Action;
		}

		internal sealed class Account
		{
			public string UserId;
			public string DisplayName;
			public string UserName;
			public string Password;
			public string DeviceId;
			public readonly Dictionary<string, Dictionary<string, object>> Buckets = new Dictionary<string, Dictionary<string, object>>();
			public readonly Dictionary<string, int> VirtualGoods = new Dictionary<string, int>();
		}

		static readonly List<Account> _accounts = new List<Account>();
		static readonly List<Action> _queue = new List<Action>();
		static readonly List<MatchmakingRecord> _matchmaking = new List<MatchmakingRecord>();
		static int _userCount;
		static int _deviceCount;
		static Account _current;
		static bool _loaded;
		static bool _dirty;

		#region test hooks

		/// <summary>Every MatchmakingRequest answered so far, in order.</summary>
		public static IReadOnlyList<MatchmakingRecord> MatchmakingRequests { get { return _matchmaking; } }

		/// <summary>Forgets all players, pending answers, matchmaking records and real-time sessions;
		/// GS goes back to not available and not signed in (its handlers stay set).</summary>
		public static void Reset()
		{
			Drop();
			_loaded = true;
			_dirty = false;
			if (File.Exists(FilePath)) File.Delete(FilePath);
		}

		/// <summary>As a new run of the game on this machine: GS goes back to not available and not
		/// signed in, pending answers, matchmaking records and real-time sessions are dropped; the
		/// server's players are read back from its file at first use.</summary>
		public static void Restart()
		{
			if (_dirty) Save();
			Drop();
			_loaded = false;
		}

		// Forgets the players, pending answers, matchmaking records and sessions held in memory.
		static void Drop()
		{
			_accounts.Clear();
			_queue.Clear();
			_matchmaking.Clear();
			_userCount = 0;
			_deviceCount = 0;
			_current = null;
			GS.ResetState();
			GameSparks.RT.GameSparksRTUnity.ResetSessions();
		}

		/// <summary>Gives a player (the signed-in one when userId is null) count more of a virtual good.</summary>
		public static void AddVirtualGood(string shortCode, int count = 1, string userId = null)
		{
			Load();
			Account account = userId == null ? _current : _accounts.Find(a => a.UserId == userId);
			if (account == null) throw new InvalidOperationException("GSLocalServer.AddVirtualGood: no such player");
			int have;
			account.VirtualGoods.TryGetValue(shortCode, out have);
			account.VirtualGoods[shortCode] = have + count;
			Save();
		}

		/// <summary>A copy of what a player (the signed-in one when userId is null) keeps in a bucket,
		/// or null when there is no such player or bucket.</summary>
		public static GSData GetSavedData(string bucket, string userId = null)
		{
			Load();
			Account account = userId == null ? _current : _accounts.Find(a => a.UserId == userId);
			Dictionary<string, object> data;
			if (account == null || !account.Buckets.TryGetValue(bucket, out data)) return null;
			return new GSData(GSJson.Wire(data));
		}

		#endregion

		#region frame queue

		internal static void Hook()
		{
			UnityEngine.Player.onFrame -= Tick;
			UnityEngine.Player.onFrame += Tick;
		}

		// Runs action at the start of the next frame.
		internal static void Post(Action action)
		{
			Hook();
			_queue.Add(action);
		}

		static void Tick()
		{
			Load();
			GS.Tick();

			var due = new List<Action>(_queue);
			_queue.Clear();
			int next = 0;
			try
			{
				while (next < due.Count)
				{
					Action action = due[next++];
					action();
				}
			}
			finally
			{
				// Should an answer's callback throw, the answers after it still come, next frame.
				if (next < due.Count) _queue.InsertRange(0, due.GetRange(next, due.Count - next));
				if (_dirty) Save();
			}
		}

		#endregion

		#region the server's file

		static string FilePath
		{
			get
			{
				string prefs = Environment.GetEnvironmentVariable("JALRERA_PREFS");
				if (string.IsNullOrEmpty(prefs)) prefs = Path.Combine(AppContext.BaseDirectory, "playerprefs.json");
				return Path.ChangeExtension(prefs, null) + ".gamesparks.json";
			}
		}

		static void Load()
		{
			if (_loaded) return;
			_loaded = true;
			if (!File.Exists(FilePath)) return;
			var data = (Dictionary<string, object>)GSJson.Parse(File.ReadAllText(FilePath));
			_userCount = (int)(double)data["userCount"];
			_deviceCount = (int)(double)data["deviceCount"];
			foreach (Dictionary<string, object> a in (List<object>)data["accounts"])
			{
				var account = new Account
				{
					UserId = (string)a["userId"],
					DisplayName = (string)a["displayName"],
					UserName = (string)a["userName"],
					Password = (string)a["password"],
					DeviceId = (string)a["deviceId"]
				};
				foreach (var bucket in (Dictionary<string, object>)a["buckets"]) account.Buckets[bucket.Key] = (Dictionary<string, object>)bucket.Value;
				foreach (var good in (Dictionary<string, object>)a["virtualGoods"]) account.VirtualGoods[good.Key] = (int)(double)good.Value;
				_accounts.Add(account);
			}
		}

		static void Save()
		{
			_dirty = false;
			var accounts = new List<object>();
			foreach (Account account in _accounts)
			{
				var goods = new Dictionary<string, object>();
				foreach (var pair in account.VirtualGoods) goods[pair.Key] = (double)pair.Value;
				var buckets = new Dictionary<string, object>();
				foreach (var pair in account.Buckets) buckets[pair.Key] = pair.Value;
				accounts.Add(new Dictionary<string, object>
				{
					{ "userId", account.UserId }, { "displayName", account.DisplayName }, { "userName", account.UserName },
					{ "password", account.Password }, { "deviceId", account.DeviceId }, { "buckets", buckets }, { "virtualGoods", goods }
				});
			}
			var data = new Dictionary<string, object> { { "userCount", (double)_userCount }, { "deviceCount", (double)_deviceCount }, { "accounts", accounts } };
			File.WriteAllText(FilePath, GSJson.Serialize(data));
		}

		#endregion

		#region answers

		static Dictionary<string, object> Response(string type)
		{
			return new Dictionary<string, object> { { "@class", "." + type } };
		}

		static Dictionary<string, object> Error(string type, string key, object value)
		{
			var response = Response(type);
			response["error"] = new Dictionary<string, object> { { key, value } };
			return response;
		}

		static string NewUserId()
		{
			return (++_userCount).ToString("x24", CultureInfo.InvariantCulture);
		}

		static Dictionary<string, object> SignIn(string type, Account account, bool newPlayer)
		{
			_current = account;
			GS.SignIn(account.UserId);
			var response = Response(type);
			response["authToken"] = "local-" + account.UserId;
			response["userId"] = account.UserId;
			response["newPlayer"] = newPlayer;
			if (account.DisplayName != null) response["displayName"] = account.DisplayName;
			return response;
		}

		internal static Dictionary<string, object> DeviceAuthentication()
		{
			string deviceId = UnityEngine.PlayerPrefs.GetString(DeviceIdKey, "");
			if (string.IsNullOrEmpty(deviceId))
			{
				deviceId = "device-" + (++_deviceCount).ToString("x8", CultureInfo.InvariantCulture);
				UnityEngine.PlayerPrefs.SetString(DeviceIdKey, deviceId);
				_dirty = true;
			}
			Account account = _accounts.Find(a => a.DeviceId == deviceId);
			bool newPlayer = account == null;
			if (newPlayer)
			{
				account = new Account { UserId = NewUserId(), DeviceId = deviceId };
				_accounts.Add(account);
				_dirty = true;
			}
			return SignIn("AuthenticationResponse", account, newPlayer);
		}

		internal static Dictionary<string, object> Registration(string displayName, string userName, string password)
		{
			const string type = "RegistrationResponse";
			if (string.IsNullOrEmpty(userName)) return Error(type, "USERNAME", "REQUIRED");
			if (string.IsNullOrEmpty(password)) return Error(type, "PASSWORD", "REQUIRED");
			if (_accounts.Exists(a => a.UserName == userName)) return Error(type, "USERNAME", "TAKEN");
			var account = new Account { UserId = NewUserId(), UserName = userName, Password = password, DisplayName = displayName };
			_accounts.Add(account);
			_dirty = true;
			return SignIn(type, account, true);
		}

		internal static Dictionary<string, object> Authentication(string userName, string password)
		{
			const string type = "AuthenticationResponse";
			Account account = _accounts.Find(a => a.UserName != null && a.UserName == userName && a.Password == password);
			if (account == null) return Error(type, "DETAILS", "UNRECOGNISED");
			return SignIn(type, account, false);
		}

		internal static Dictionary<string, object> Connect(string platform)
		{
			return Error("AuthenticationResponse", "authentication", "The " + platform + " account is not signed in here");
		}

		internal static Dictionary<string, object> LogEvent(string eventKey, Dictionary<string, object> attributes)
		{
			const string type = "LogEventResponse";
			if (_current == null) return Error(type, "authentication", "NOTAUTHORIZED");
			if (string.IsNullOrEmpty(eventKey)) return Error(type, "eventKey", "REQUIRED");

			var response = Response(type);
			int cut = eventKey.LastIndexOf('_');
			if (cut < 0) return response;
			string bucketName = eventKey.Substring(0, cut);
			string op = eventKey.Substring(cut + 1);
			Dictionary<string, object> bucket;
			_current.Buckets.TryGetValue(bucketName, out bucket);
			Dictionary<string, object> sent = GSJson.Wire(attributes);

			switch (op)
			{
				case "Put":
				case "Set":
					if (bucket == null) _current.Buckets[bucketName] = bucket = new Dictionary<string, object>();
					foreach (var pair in sent) bucket[pair.Key] = pair.Value;
					_dirty = true;
					break;
				case "Get":
					response["scriptData"] = bucket ?? new Dictionary<string, object>();
					break;
				case "Del":
					if (bucket != null)
					{
						if (sent.Count == 0) _current.Buckets.Remove(bucketName);
						else foreach (string key in sent.Keys) bucket.Remove(key);
						_dirty = true;
					}
					break;
			}
			return response;
		}

		internal static Dictionary<string, object> AccountDetails()
		{
			const string type = "AccountDetailsResponse";
			if (_current == null) return Error(type, "authentication", "NOTAUTHORIZED");
			var response = Response(type);
			response["userId"] = _current.UserId;
			if (_current.DisplayName != null) response["displayName"] = _current.DisplayName;
			var goods = new Dictionary<string, object>();
			foreach (var pair in _current.VirtualGoods) goods[pair.Key] = (double)pair.Value;
			response["virtualGoods"] = goods;
			return response;
		}

		internal static Dictionary<string, object> BuyGoods()
		{
			return Error("BuyVirtualGoodResponse", "verificationError", "The receipt can't be verified here (no store server)");
		}

		internal static Dictionary<string, object> Matchmaking(string matchShortCode, long? skill, string action)
		{
			_matchmaking.Add(new MatchmakingRecord
			{
				MatchShortCode = matchShortCode,
				Skill = skill,
				Action = action
			});
			return Response("MatchmakingResponse");
		}

		#endregion
	}
}
