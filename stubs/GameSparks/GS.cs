// Stand-in for the GameSparks SDK's GS static class (GameSparks.Core; the SDK and its server are not
// available here): the availability / sign-in state and handlers the game uses. GS turns Available on
// the first frame (UnityEngine.Player.onFrame) after its handlers are set and then calls
// GameSparksAvailable(true); a sign-in request (see GSLocalServer) sets Authenticated and
// GSPlatform.UserId and calls GameSparksAuthenticated(userId).
using System;

namespace GameSparks.Core
{
	public interface IGSPlatform
	{
		string UserId { get; }
	}

	public static class GS
	{
		sealed class Platform : IGSPlatform
		{
			public string UserId { get; set; }
		}

		static readonly Platform _platform = new Platform();
		static Action<bool> _gameSparksAvailable;
		static Action<string> _gameSparksAuthenticated;

		public static Action<bool> GameSparksAvailable
		{
			get { return _gameSparksAvailable; }
			set { _gameSparksAvailable = value; GSLocalServer.Hook(); }
		}

		public static Action<string> GameSparksAuthenticated
		{
			get { return _gameSparksAuthenticated; }
			set { _gameSparksAuthenticated = value; GSLocalServer.Hook(); }
		}

		public static bool Available { get; private set; }

		public static bool Authenticated { get; private set; }

		public static IGSPlatform GSPlatform { get { return _platform; } }

		// Called by GSLocalServer at the start of each frame.
		internal static void Tick()
		{
			if (!Available && (_gameSparksAvailable != null || _gameSparksAuthenticated != null))
			{
				Available = true;
				if (_gameSparksAvailable != null) _gameSparksAvailable(true);
			}
		}

		internal static void SignIn(string userId)
		{
			_platform.UserId = userId;
			Authenticated = true;
			if (_gameSparksAuthenticated != null) _gameSparksAuthenticated(userId);
		}

		// Back to "not yet available, nobody signed in"; the handlers stay set.
		internal static void ResetState()
		{
			Available = false;
			Authenticated = false;
			_platform.UserId = null;
		}
	}
}
