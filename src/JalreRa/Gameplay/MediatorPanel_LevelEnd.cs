/*
 * Mediates the level-end panel. A switch to the victory or defeat layout fills the header and
 * status labels, then shows the panel; any other layout hides it. When the level reports passed or
 * failed, it plays per-player counters for killed units and captured buildings for players 1 to 4.
 * Replay reloads the Gameplay scene for the same mission, and next loads the Campaign scene.
 * OnBind subscribes each handler and OnFree removes each one, so the two lists must stay paired.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MiroLor.JalreRa.Gameplay
{
	public class MediatorPanel_LevelEnd: Mediator_Panel<ViewPanel_LevelEnd>
	{
	//--------------------------------------------------------------------------
	//---  UNITY METHODS  ------------------------------------------------------
	//--------------------------------------------------------------------------
		
		protected override void OnBind()
		{
			base.OnBind();
			
			// The strings name the click handlers defined below.
			SetDelegate(view.buttonReplay, "OnClickButtonReplay");
			SetDelegate(view.buttonNext,   "OnClickButtonNext");
			
			// Both outcomes call the same handler, so the stats play whether the level was won or
			// lost.
			Gameplay.Level.levelPassed.Listener += UpdateToolbarStats;
			Gameplay.Level.levelFailed.Listener += UpdateToolbarStats;
			
			Common.SwitchLayout.onSwitchLayout += OnSwitchLayout;
		}
		
		protected override void OnFree()
		{
			base.OnFree();
			
			DelDelegate(view.buttonReplay);
			DelDelegate(view.buttonNext);
			
			Gameplay.Level.levelPassed.Listener -= UpdateToolbarStats;
			Gameplay.Level.levelFailed.Listener -= UpdateToolbarStats;

			Common.SwitchLayout.onSwitchLayout -= OnSwitchLayout;
		}
		 
	//--------------------------------------------------------------------------
	//---  PRIVATE METHODS  ----------------------------------------------------
	//--------------------------------------------------------------------------
		
		private void UpdateLabelHeader(bool victory)
		{
			if (view.labelHeader)
			{
				// Produces the localized victory or defeat label, then " #" and the mission
				// number, such as "<label> #7" for mission 7.
				view.labelHeader.text = string.Format("{0} #{1}", Localization.Get(victory ? "Label_Victory" : "Label_Defeat"), Gameplay.Level.mission.num);
			}
		}
		
		private void UpdateLabelStatus(bool victory)
		{
			if (view.labelStatus)
			{
				string difficultyTag = string.Empty;

				// Turns the difficulty enum into a 1-based tag: an enum value of 0 gives
				// "[Difficulty_1]".
				int difficultyNumber = (int)Gameplay.Level.currDifficulty + 1;
				difficultyTag = string.Format("[Difficulty_{0}]", difficultyNumber);

				if (victory)
				{
					// A victory reads the coin and star rewards for the current difficulty. A
					// defeat shows zero for both, with the same title, status and tag.
					int        coins      = Gameplay.Level.mission.GetRewardCoins(Gameplay.Level.currDifficulty);
					int        stars      = Gameplay.Level.mission.GetRewardStars(Gameplay.Level.currDifficulty);
					string     difficultyTitle = Gameplay.Level.mission.GetDifficultyTitle(Gameplay.Level.currDifficulty);
					string     status     = Gameplay.Level.mission.GetMissionStatus(Gameplay.Level.currDifficulty);
					// The format string receives five arguments in order: title, status, tag,
					// coins, stars.
					view.labelStatus.text = string.Format(ModelItem_Mission.FormatItemMissionDetail, difficultyTitle, status, difficultyTag, coins, stars);
				}
				else
				{
					int coins              = 0;
					int stars              = 0;
					string difficultyTitle = Gameplay.Level.mission.GetDifficultyTitle(Gameplay.Level.currDifficulty);
					string status          = Gameplay.Level.mission.GetMissionStatus(Gameplay.Level.currDifficulty);
					view.labelStatus.text = string.Format(ModelItem_Mission.FormatItemMissionDetail,difficultyTitle,status,difficultyTag,coins,stars);
                }
			}
		}
		
		private void UpdateToolbarStats()
		{
			if (view.itemKilledUnits)
			{
				// Players are addressed by number from 1 to 4, and each counter is converted to
				// float for the item's Play call.
				float val1 = Gameplay.Level.Player(1).GetCounter(LevelVO_Player.Counters.KilledUnits_All);
				float val2 = Gameplay.Level.Player(2).GetCounter(LevelVO_Player.Counters.KilledUnits_All);
				float val3 = Gameplay.Level.Player(3).GetCounter(LevelVO_Player.Counters.KilledUnits_All);
				float val4 = Gameplay.Level.Player(4).GetCounter(LevelVO_Player.Counters.KilledUnits_All);
			
				view.itemKilledUnits.Play(val1, val2, val3, val4, 2.0f);
			}
		
			if (view.itemCapturedBuildings)
			{
				float val1 = Gameplay.Level.Player(1).GetCounter(LevelVO_Player.Counters.CapturedBuildings_All);
				float val2 = Gameplay.Level.Player(2).GetCounter(LevelVO_Player.Counters.CapturedBuildings_All);
				float val3 = Gameplay.Level.Player(3).GetCounter(LevelVO_Player.Counters.CapturedBuildings_All);
				float val4 = Gameplay.Level.Player(4).GetCounter(LevelVO_Player.Counters.CapturedBuildings_All);
			
				view.itemCapturedBuildings.Play(val1, val2, val3, val4, 2.0f);
			}
		}
		
	//--------------------------------------------------------------------------
	//---  CONTROLLER METHODS  -------------------------------------------------
	//--------------------------------------------------------------------------
		
		private void OnClickButtonReplay()
		{
			// Records this level's mission number as the current one before the scene reloads.
			// sidEventSpecialPackHelp is incremented once per replay.
			Common.Missions.currMissionNum = Gameplay.Level.mission.num;

			Common.Player.sidEventSpecialPackHelp.value++;
			SceneManager.LoadScene("Gameplay");
		}
		
		private void OnClickButtonNext()
		{
			// Loads the Campaign scene without changing the current mission number.
			SceneManager.LoadScene("Campaign");
		}

		private void OnSwitchLayout(Layout_Name layout)
		{
			switch (layout)
			{
			case Layout_Name.Gameplay_Victory:
				// The labels are filled before Show, so the panel appears with the current
				// mission's values.
				UpdateLabelHeader(true);
				UpdateLabelStatus(true);
				view.Show();
				break;
			case Layout_Name.Gameplay_Defeat:
				UpdateLabelHeader(false);
				UpdateLabelStatus(false);
				view.Show();
				break;
			default:
				view.Hide();
				break;
			}
		}
	}
}
