/*
 * Sets up and starts the gameplay scene. Binding registers the shared Gameplay models and pairs
 * each gameplay panel view with its mediator. Launch loads the level for the current mission and
 * picks the first layout to show. Missions 1 to 4 each check one named tutorial and open the
 * tutorial layout when that tutorial is found and not yet completed; otherwise the start layout is
 * shown. The test-input hook adds keys for toggling AI seats, choosing the human player, forcing a
 * battle result and changing game speed.
 */
#region

using UnityEngine;

#endregion

namespace MiroLor.JalreRa.Gameplay
{
/**
 * Gameplay's Root
 * 
 * This class is EntryPoint
 */
	public class ContextView_Gameplay : ContextView_Common
	{
		public ContextView_Gameplay()
		{
		}

		protected override void OnBinding()
		{
			base.OnBinding();

			// Fills Gameplay.Level, which OnLaunch and UpdateInputTest read; until Binding runs,
			// that static property is null.
			Gameplay.Binding();

			View<ViewPanel_Navigator>.Bind<MediatorPanel_Navigator>();
			View<ViewPanel_LevelField>.Bind<MediatorPanel_LevelField>();
			View<ViewPanel_LevelStart>.Bind<MediatorPanel_LevelStart>();
			View<ViewPanel_LevelEnd>.Bind<MediatorPanel_LevelEnd>();
			View<ViewPanel_Options>.Bind<MediatorPanel_Options>();
			View<ViewPanel_Notes>.Bind<MediatorPanel_Notes>();
			View<ViewPanel_LevelTutorial>.Bind<MediatorPanel_LevelTutorial>();
		}

		protected override void OnLaunch()
		{
			base.OnLaunch();

			// The field layout is recorded as the main layout, and the branches below then show
			// either the tutorial or the start layout.
			Common.SwitchLayout.mainLayout = Layout_Name.Gameplay_Field;

			// 선택된 미션에 대하여 레벨 정보 로드
			var mission = Common.Missions.currentMission;
			Gameplay.Level.Load(mission);

			/**
			 * Mission_1
			 */

			if (mission.num == 1)
			{
				var tutorialSingleAttack = Common.Tutorials.GetItem("Tutorial_M001_SingleAttack");
				// A tutorial counts as pending only when it exists and its sidCompleted value is
				// 0. A missing tutorial falls through to the start layout.
				if (tutorialSingleAttack != null &&
				    tutorialSingleAttack.sidCompleted.value == 0)
				{
					// The tutorial layout is shown first, and then the tutorial itself is
					// dispatched.
					Common.SwitchLayout.Show(Layout_Name.Gameplay_Tutorial);
					Common.ShowTutorial.Dispatch(tutorialSingleAttack);
				}
				else
				{
					Common.SwitchLayout.Show(Layout_Name.Gameplay_Start);
				}
			}
				/**
				 * Mission_2
				 */
			else if (mission.num == 2)
			{
				var tutorialDoubleAttack = Common.Tutorials.GetItem("Tutorial_M002_DoubleAttack");
				if (tutorialDoubleAttack != null &&
				    tutorialDoubleAttack.sidCompleted.value == 0)
				{
					Common.SwitchLayout.Show(Layout_Name.Gameplay_Tutorial);
					Common.ShowTutorial.Dispatch(tutorialDoubleAttack);
				}
				else
				{
					Common.SwitchLayout.Show(Layout_Name.Gameplay_Start);
				}
			}
				/**
				 * Mission_3
				 */
			else if (mission.num == 3)
			{
				var tutorialForgeShow = Common.Tutorials.GetItem("Tutorial_M003_ForgeShow");
				if (tutorialForgeShow != null &&
				    tutorialForgeShow.sidCompleted.value == 0)
				{
					Common.SwitchLayout.Show(Layout_Name.Gameplay_Tutorial);
					Common.ShowTutorial.Dispatch(tutorialForgeShow);
				}
				else
				{
					Common.SwitchLayout.Show(Layout_Name.Gameplay_Start);
				}
			}
				/**
				 * Mission_4
				 */
			else if (mission.num == 4)
			{
				var tutorialStableShow = Common.Tutorials.GetItem("Tutorial_M004_StableShow");
				if (tutorialStableShow != null &&
				    tutorialStableShow.sidCompleted.value == 0)
				{
					Common.SwitchLayout.Show(Layout_Name.Gameplay_Tutorial);
					Common.ShowTutorial.Dispatch(tutorialStableShow);
				}
				else
				{
					Common.SwitchLayout.Show(Layout_Name.Gameplay_Start);
				}
			}
			else
			{
				// Any mission number outside 1 to 4 has no tutorial check and goes straight to the
				// start layout.
				Common.SwitchLayout.Show(Layout_Name.Gameplay_Start);
			}
		}

		protected override void Start()
		{
			base.Start();
		}

		protected override void UpdateInput()
		{
			base.UpdateInput();
		}

		protected override void UpdateInputTest()
		{
			base.UpdateInputTest();

			// Q, W, E and R flip the AI flag of players 1 to 4, so index 0 of players is not
			// touched by these keys.
			if (Input.GetKeyDown(KeyCode.Q)) Gameplay.Level.players[1].AI = !Gameplay.Level.players[1].AI;
			if (Input.GetKeyDown(KeyCode.W)) Gameplay.Level.players[2].AI = !Gameplay.Level.players[2].AI;
			if (Input.GetKeyDown(KeyCode.E)) Gameplay.Level.players[3].AI = !Gameplay.Level.players[3].AI;
			if (Input.GetKeyDown(KeyCode.R)) Gameplay.Level.players[4].AI = !Gameplay.Level.players[4].AI;

			// A, S, D and F set humanID to 1 to 4, and G sets it to 0.
			if (Input.GetKeyDown(KeyCode.A)) Gameplay.Level.humanID = 1;
			if (Input.GetKeyDown(KeyCode.S)) Gameplay.Level.humanID = 2;
			if (Input.GetKeyDown(KeyCode.D)) Gameplay.Level.humanID = 3;
			if (Input.GetKeyDown(KeyCode.F)) Gameplay.Level.humanID = 4;
			if (Input.GetKeyDown(KeyCode.G)) Gameplay.Level.humanID = 0;

			// Z and X force the battle to be won or lost through the level's cheat methods.
			if (Input.GetKeyDown(KeyCode.Z)) Gameplay.Level.CheatWonBattle();
			if (Input.GetKeyDown(KeyCode.X)) Gameplay.Level.CheatLostBattle();

			// Keys 1, 2, 3, 4 and 8 set Time.timeScale to that factor, which speeds up everything
			// that runs on Time.deltaTime. For example, at 4 a 3-second timer ends after 0.75 real
			// seconds.
			if (Input.GetKeyDown(KeyCode.Alpha1))
			{
				Time.timeScale = 1;
			}
			if (Input.GetKeyDown(KeyCode.Alpha2))
			{
				Time.timeScale = 2;
			}
			if (Input.GetKeyDown(KeyCode.Alpha3))
			{
				Time.timeScale = 3;
			}
			if (Input.GetKeyDown(KeyCode.Alpha4))
			{
				Time.timeScale = 4;
			}
			if (Input.GetKeyDown(KeyCode.Alpha8))
			{
				Time.timeScale = 8;
			}
		}

	}
}
