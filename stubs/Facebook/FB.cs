// Stand-in for the Facebook SDK for Unity (Facebook.Unity; not available here): plain and never logged
// in. Init marks the SDK initialized and calls back at once; a login answers cancelled, a share
// answers an error; app events are dropped; there is no access token.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	public class AccessToken
	{
		// Nobody is logged in here.
		public static AccessToken CurrentAccessToken { get { return null; } }

		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
		public string TokenString { get; private set; }
	}

	public static class FB
	{
		const string NotHere = "Facebook is not available here";

		sealed class Result : ILoginResult, IShareResult
		{
			public string Error { get; set; }
			public bool Cancelled { get; set; }
			public string PostId { get { return null; } }
		}

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get { return false; } }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null) callback(new Result { Cancelled = true });
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			if (callback != null) callback(new Result { Error = NotHere });
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
		}
	}
}
