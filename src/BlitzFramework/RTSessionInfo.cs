using System.Collections.Generic;

using MiroLor.JalreRa;

namespace MiroLor.BlitzFramework
{
	/// <summary>
	/// What a real-time session needs: where to connect (port, host, access token) and the players
	/// of the match, each with the boost and skill tables it sends when it comes online.
	/// </summary>
	public class RTSessionInfo
	{
		public int		PortID;
		public string	HostURL;
		public string	AccessToken;

		public List<RTPlayer> PlayerList = new List<RTPlayer>();

		public class RTPlayer
		{
			public string	Id;
			public int		PeerID;
			public bool		IsOnline { get; set; }

			// Indexed by Enum_Boosts / Enum_Skills (8 entries each).
			public float[]	PlayerCurrBoostValue	= new float[(int)Enum_Boosts.Count];
			public float[]	PlayerCurrBoostDuration	= new float[(int)Enum_Boosts.Count];
			public float[]	PlayerCurrSkillValue	= new float[(int)Enum_Skills.Count];
		}
	}
}
