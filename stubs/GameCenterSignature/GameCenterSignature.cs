// Stand-in for GameCenterSignature (a native iOS plug-in wrapper, global namespace; Game Center is not
// available here): Generate always answers OnFailed("not available").
public static class GameCenterSignature
{
	public delegate void OnSucceeded(string publicKeyUrl, ulong timestamp, string signature, string salt, string playerID, string bundleID);

	public delegate void OnFailed(string reason);

	public static void Generate(OnSucceeded onSucceeded, OnFailed onFailed)
	{
		if (onFailed != null) onFailed("not available");
	}
}
