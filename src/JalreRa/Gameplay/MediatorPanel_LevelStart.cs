/*
 * Mediator for the mission briefing panel, shown only on the Gameplay_Start layout. When a level
 * loads, it preselects one difficulty toggle from the mission's stored difficulty value and writes
 * the header. Each toggle change rewrites the shared status label with that difficulty's title,
 * status and rewards, and updates the toggle's icon. Pressing play copies the selected toggle into
 * Level.currDifficulty and switches to the field layout. Back loads the Campaign scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MiroLor.JalreRa;

namespace MiroLor.JalreRa.Gameplay
{
	public class MediatorPanel_LevelStart : Mediator_Panel<ViewPanel_LevelStart>
	{
		public MediatorPanel_LevelStart()
		{
		}

		protected override void OnBind()
		{
			base.OnBind();

			SetDelegate(view.buttonBack, "OnClickButtonBack");
			SetDelegate(view.buttonPlay, "OnClickButtonPlay");

			AddDelegate(view.toggleSimple, "OnChangeSimple");
			AddDelegate(view.toggleNormal, "OnChangeNormal");
			AddDelegate(view.toggleExpert, "OnChangeExpert");
			AddDelegate(view.toggleBrutal, "OnChangeBrutal");
			AddDelegate(view.toggleUnreal, "OnChangeUnreal");

			// OnBind and OnFree add and remove the same handlers in matching pairs.
			view.onStartAnimationClip += OnStartShow;

			Common.SwitchLayout.onSwitchLayout += OnSwitchLayout;

			Level.levelLoaded.Listener += UpdateItemDifficulties;
			Level.levelLoaded.Listener += UpdateLabelHeader;
		}

		protected override void OnFree()
		{
			base.OnFree();

			DelDelegate(view.buttonBack);
			DelDelegate(view.buttonPlay);

			DelDelegate(view.toggleSimple);
			DelDelegate(view.toggleNormal);
			DelDelegate(view.toggleExpert);
			DelDelegate(view.toggleBrutal);
			DelDelegate(view.toggleUnreal);

			view.onStartAnimationClip -= OnStartShow;

			Common.SwitchLayout.onSwitchLayout -= OnSwitchLayout;

			Level.levelLoaded.Listener -= UpdateItemDifficulties;
			Level.levelLoaded.Listener -= UpdateLabelHeader;
		}

		private void UpdateItemDifficulties()
		{
			// Exactly one toggle is set from sidDifficulty + 1: a stored value of -1 selects
			// Simple, 1 selects Expert, and any value of 3 or more selects Unreal.
			view.toggleSimple.value = (Level.mission.sidDifficulty.value + 1) == 0;
			view.toggleNormal.value = (Level.mission.sidDifficulty.value + 1) == 1;
			view.toggleExpert.value = (Level.mission.sidDifficulty.value + 1) == 2;
			view.toggleBrutal.value = (Level.mission.sidDifficulty.value + 1) == 3;
			view.toggleUnreal.value = (Level.mission.sidDifficulty.value + 1) >= 4;
		}

		private void UpdateLabelHeader()
		{
			if(view.labelHeader)
			{
				view.labelHeader.text = string.Format("{0} #{1}", Localization.Get("Label_Briefing"), Level.mission.num);
			}
		}
		
		/// <summary>
		/// Gets the label text from the mission model for one difficulty and writes it to the label
		/// only if the toggle is currently on.
		/// </summary>
		private void UpdateLabelStatus(UIToggle toggle, UILabel label, ModelItem_Mission.Difficulty difficulty)
		{
			if(toggle != null)
			{
				UISprite icon = toggle.tween.GetComponent<UISprite>();

				if(icon != null)
				{
					// The icon depends on whether the stored mission difficulty has reached this
					// difficulty: a stored value of 2 gives "Button_Restart" for difficulties cast
					// to 0 through 2 and "Button_Missions" above that.
					bool accepted = Level.mission.sidDifficulty.value >= (int)difficulty;
			
					icon.spriteName = accepted ? "Button_Restart" : "Button_Missions";
				}
			}
	

			// Toggles in a group raise change events both when they turn off and when they turn
			// on, so only the toggle that is now selected writes the shared status label.
			if(toggle.value == false) return;

			if(label != null)
			{
				string textTitleDifficulty = string.Empty;
				
				// The tag number is one above the enum's int value, so a difficulty cast to 1
				// produces "[Difficulty_2]".
				int difficultyValue = (int)difficulty + 1;
				
				textTitleDifficulty = string.Format("[Difficulty_{0}]", difficultyValue);

				int rewardCoins = Level.mission.GetRewardCoins(difficulty);
				int rewardStars = Level.mission.GetRewardStars(difficulty);

				string difficultyTitle = Level.mission.GetDifficultyTitle(difficulty);

				string missionStatus = Level.mission.GetMissionStatus(difficulty);
		
				// Argument order follows the mission detail format: title, status, tag, coins,
				// stars.
				label.text = string.Format(ModelItem_Mission.FormatItemMissionDetail, difficultyTitle, missionStatus, textTitleDifficulty, rewardCoins, rewardStars);
			}
		}
		
		/// <summary>
		/// Each handler passes UIToggle.current, the toggle that raised the event, together with
		/// the difficulty it stands for.
		/// </summary>
		private void OnChangeSimple() { UpdateLabelStatus(UIToggle.current, view.labelStatus, ModelItem_Mission.Difficulty.Simple); }
		private void OnChangeNormal() { UpdateLabelStatus(UIToggle.current, view.labelStatus, ModelItem_Mission.Difficulty.Normal); }
		private void OnChangeExpert() { UpdateLabelStatus(UIToggle.current, view.labelStatus, ModelItem_Mission.Difficulty.Expert); }
		private void OnChangeBrutal() { UpdateLabelStatus(UIToggle.current, view.labelStatus, ModelItem_Mission.Difficulty.Brutal); }
		private void OnChangeUnreal() { UpdateLabelStatus(UIToggle.current, view.labelStatus, ModelItem_Mission.Difficulty.Unreal); }

		private void OnClickButtonBack()
		{
			SceneManager.LoadScene("Campaign");
		}
		
		private void OnClickButtonPlay()
		{
			// These checks run in sequence, so if several toggles were on, the last one checked
			// wins. If none is on, currDifficulty keeps its previous value.
			if(view.toggleSimple.value) Level.currDifficulty = ModelItem_Mission.Difficulty.Simple;
			if(view.toggleNormal.value) Level.currDifficulty = ModelItem_Mission.Difficulty.Normal;
			if(view.toggleExpert.value) Level.currDifficulty = ModelItem_Mission.Difficulty.Expert;
			if(view.toggleBrutal.value) Level.currDifficulty = ModelItem_Mission.Difficulty.Brutal;
			if(view.toggleUnreal.value) Level.currDifficulty = ModelItem_Mission.Difficulty.Unreal;

			Common.SwitchLayout.Show(Layout_Name.Gameplay_Field);
		}
		
		private void OnClickBlocker(GameObject go)
		{
			Common.SwitchLayout.Show(Layout_Name.Gameplay_Field);
		}

		private void OnStartShow(int state)
		{
			switch (state)
			{
				case 1: break;
			}
		}

		private void OnSwitchLayout(Layout_Name layout)
		{
			switch (layout)
			{
				// Any other layout, including the field that play switches to, hides the briefing.
				case Layout_Name.Gameplay_Start: view.Show(); break;

				default: view.Hide(); break;
			}
		}
	}
}
