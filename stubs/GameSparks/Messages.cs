// Stand-in for the GameSparks SDK's ScriptMessage (GameSparks.Api.Messages; the SDK and its server are
// not available here): the listener the game sets. The in-process server sends no script messages.
using System;

namespace GameSparks.Api.Messages
{
	public class ScriptMessage
	{
		public static Action<ScriptMessage> Listener;
	}
}
