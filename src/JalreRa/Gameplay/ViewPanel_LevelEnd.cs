/*
 * Holds the level-end panel's widgets: standings rows for killed units and captured buildings,
 * header and status labels, and replay and next buttons.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
	public class ViewPanel_LevelEnd : View_Panel<ViewPanel_LevelEnd>
	{
		public Item_StandingsPlayers itemKilledUnits;
		
		public Item_StandingsPlayers itemCapturedBuildings;
	
		public UILabel labelHeader;
		
		public UILabel labelStatus;
		
		public UIButton buttonReplay;
		public UIButton buttonNext;
	}
}
