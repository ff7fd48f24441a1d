// Stand-in for SteamManager (the Steamworks.NET sample script, global namespace; Steam is not available
// here): Steam never initializes.
public class SteamManager
{
	public static bool Initialized { get { return false; } }
}
