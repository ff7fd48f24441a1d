// Stand-in for Steamworks.NET (Steamworks namespace; Steam is not available here): plain, Steam not
// running. Calls answer empty / false / zero ids, and callbacks never fire.
namespace Steamworks
{
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultInvalidParam = 8
	}

	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value) { m_AppId = value; }
	}

	public struct HAuthTicket
	{
		public static readonly HAuthTicket Invalid = new HAuthTicket();
	}

	public struct CSteamID
	{
		public ulong m_SteamID;

		public CSteamID(ulong id) { m_SteamID = id; }
	}

	public struct CGameID
	{
		public ulong m_GameID;

		public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }

		public static explicit operator ulong(CGameID that) { return that.m_GameID; }
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		Callback() { }

		// Steam is not running: func is never called, so it is not kept.
		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T>();
		}
	}

	public static class SteamUser
	{
		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			pcbTicket = 0;
			return HAuthTicket.Invalid;
		}

		public static CSteamID GetSteamID()
		{
			return new CSteamID(0);
		}
	}

	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			return string.Empty;
		}
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID()
		{
			return new AppId_t(0);
		}
	}

	/// <summary>
	/// Every call here returns false or an empty result and changes nothing. In Steamworks.NET
	/// these calls go to the running Steam client, so no stats or achievements are ever requested,
	/// set or stored here.
	/// </summary>
	public static class SteamUserStats
	{
		public static bool RequestCurrentStats() { return false; }

		public static bool SetAchievement(string pchName) { return false; }

		public static bool StoreStats() { return false; }

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = false;
			return false;
		}

		public static string GetAchievementDisplayAttribute(string pchName, string pchKey) { return string.Empty; }

		public static bool ResetAllStats(bool bAchievementsToo) { return false; }
	}
}
