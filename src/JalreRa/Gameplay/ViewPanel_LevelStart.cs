/*
 * Holds references to the level-start panel's five difficulty toggles, its header and status
 * labels, and its back and play buttons. It has no behaviour of its own.
 */
namespace MiroLor.JalreRa.Gameplay
{	
	using UnityEngine;

	public class ViewPanel_LevelStart : View_Panel<ViewPanel_LevelStart>
	{
		public UIToggle toggleSimple;
		public UIToggle toggleNormal;
		public UIToggle toggleExpert;
		public UIToggle toggleBrutal;
		public UIToggle toggleUnreal;

		public UILabel labelHeader;
		public UILabel labelStatus;
		public UIButton buttonBack;
		public UIButton buttonPlay;
	}
}
