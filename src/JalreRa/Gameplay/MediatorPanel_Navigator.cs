/*
 * Mediator for the in-level navigator bar. It turns menu buttons into layout switches or
 * confirmation dialogs, plays a map track chosen at random and switches to a victory or defeat
 * track at the end. It keeps audio volumes in line with the options. Losing focus or being paused
 * while the battle is running opens the Common_Options layout. Each dialog is set up by filling
 * the shared Common.Dialogs fields before ShowDialog is dispatched, and the chosen button comes
 * back through the onButton callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MiroLor.JalreRa;

namespace MiroLor.JalreRa.Gameplay
{
	public class MediatorPanel_Navigator : Mediator_Panel<ViewPanel_Navigator>
	{
		public MediatorPanel_Navigator()
		{
		}

		protected override void OnBind()
		{
			base.OnBind();

			SetDelegate(view.buttonCampaign, "OnClickButtonCampaign");
			SetDelegate(view.buttonManual, "OnClickButtonManual");
			SetDelegate(view.buttonOptions, "OnClickButtonOptions");
			SetDelegate(view.buttonRestart, "OnClickButtonRestart");
			SetDelegate(view.buttonPlay, "OnClickButtonPlay");

			MiroLor.applicationFocus.Listener += OnFocus;
			MiroLor.applicationPause.Listener += OnPause;

			Common.SwitchLayout.onSwitchLayout += OnSwitchLayout;

			Level.levelPassed.Listener += OnVictory;
			Level.levelFailed.Listener += OnDefeat;

			Common.Options.onChange += OnChangeOptions;


			if(view.audioSourceMusic)
			{
				// Results 0, 1 and 2 each pick one map clip, started after 0.5 s. If the picked
				// clip is unassigned, no music starts.
				int randomTrack = ShadowMath.RandomValue(3);

				if(randomTrack == 0 && view.musicMap1) { view.audioSourceMusic.clip = view.musicMap1; view.audioSourceMusic.PlayDelayed(0.5f); }
				if(randomTrack == 1 && view.musicMap2) { view.audioSourceMusic.clip = view.musicMap2; view.audioSourceMusic.PlayDelayed(0.5f); }
				if(randomTrack == 2 && view.musicMap3) { view.audioSourceMusic.clip = view.musicMap3; view.audioSourceMusic.PlayDelayed(0.5f); }
			}




			if(view.audioSourceMusic)
			{
				// Unity lets this source ignore AudioListener.volume, so the music volume option
				// is applied to the source alone. The sound volume option goes to the global
				// listener.
				view.audioSourceMusic.ignoreListenerVolume = true;

				view.audioSourceMusic.volume = Common.Options.musicVolume.value;
			}

			AudioListener.volume = Common.Options.soundVolume.value;
		}
		
		protected override void OnFree()
		{
			base.OnFree();

			DelDelegate(view.buttonCampaign);
			DelDelegate(view.buttonManual);
			DelDelegate(view.buttonOptions);
			DelDelegate(view.buttonRestart);
			DelDelegate(view.buttonPlay);


			MiroLor.applicationFocus.Listener -= OnFocus;
			MiroLor.applicationPause.Listener -= OnPause;

			Common.SwitchLayout.onSwitchLayout -= OnSwitchLayout;

			Level.levelPassed.Listener -= OnVictory;
			Level.levelFailed.Listener -= OnDefeat;

			Common.Options.onChange -= OnChangeOptions;
		}
		
		/// <summary>
		/// Reapplies both volumes whenever any option changes, using the same split as OnBind.
		/// </summary>
		private void OnChangeOptions()
		{
			if (view.audioSourceMusic)
				view.audioSourceMusic.volume = Common.Options.musicVolume.value;

			AudioListener.volume = Common.Options.soundVolume.value;
		}

		private void OnClickButtonManual()
		{
			Common.SwitchLayout.Show(Layout_Name.Common_Notes);
		}
		
		private void OnClickButtonOptions()
		{
			Common.SwitchLayout.Show(Layout_Name.Common_Options);
		}
		
		private void OnClickButtonPlay()
		{
			Common.SwitchLayout.Show(Layout_Name.Gameplay_Field);
		}
		
		private void OnClickButtonCampaign()
		{
			// All six dialog fields are overwritten before each dispatch, so no settings from an
			// earlier dialog carry over.
			Common.Dialogs.header = Localization.Get("DialogBox_Header_LevelExit");
			Common.Dialogs.message = Localization.Get("DialogBox_Message_LevelExit");
			Common.Dialogs.mainColor = ShadowPalette.White;
			Common.Dialogs.iconName = "Button_Login";
			Common.Dialogs.onButton = OnButtonLevelExit;
			Common.Dialogs.nextLayout = Layout_Name.Common_Options;

			Common.ShowDialog.Dispatch(true, true, false);

			// Gameplay_Navigator hits the default case in OnSwitchLayout, so the bar's buttons
			// keep their current visibility while the dialog is up.
			Common.SwitchLayout.Show(Layout_Name.Gameplay_Navigator);
		}

		private void OnButtonLevelExit(ModelHost_Dialogs.Buttons button)
		{
			switch (button)
			{
				case ModelHost_Dialogs.Buttons.Accept: { SceneManager.LoadScene("Campaign"); } break;

				case ModelHost_Dialogs.Buttons.Reject: { } break;
			}
		}

		private void OnClickButtonRestart()
		{
			Common.Dialogs.header = Localization.Get("DialogBox_Header_LevelRestart");
			Common.Dialogs.message = Localization.Get("DialogBox_Message_LevelRestart");
			Common.Dialogs.mainColor = ShadowPalette.White;
			Common.Dialogs.iconName = "Button_Restart";
			Common.Dialogs.onButton = OnButtonLevelRestart;
			Common.Dialogs.nextLayout = Layout_Name.Common_Options;
			
			Common.ShowDialog.Dispatch(true, true, false);
			
			Common.SwitchLayout.Show(Layout_Name.Gameplay_Navigator);
		}
		private void OnButtonLevelRestart(ModelHost_Dialogs.Buttons button)
		{
			switch (button)
			{
				case ModelHost_Dialogs.Buttons.Accept:
				{
					// A first win has moved the current mission on, so the restart names this one.
					Common.Missions.currMissionNum = Level.mission.num;
					SceneManager.LoadScene("Gameplay");

					// The counter is incremented once for each confirmed restart.
					Common.Player.sidEventSpecialPackHelp.value++;
				}
				break;

				case ModelHost_Dialogs.Buttons.Reject: { } break;
			}
		}
		
		private void OnCallbackDialogGameExit(ModelHost_Dialogs.Buttons button)
		{
			switch (button)
			{
				// Only Accept quits; Reject just lets the dialog close.
				case ModelHost_Dialogs.Buttons.Accept: { Application.Quit(); } break;

				case ModelHost_Dialogs.Buttons.Reject: { } break;
			}
		}

		private void OnVictory()
		{
			// Stops the map track so the result clip replaces it, starting after 0.5 s.
			if(view.audioSourceMusic)
			{
				view.audioSourceMusic.Stop();
				view.audioSourceMusic.clip = view.musicVictory;
				view.audioSourceMusic.PlayDelayed(0.5f);
			}
		}
		
		private void OnDefeat()
		{
			if(view.audioSourceMusic)
			{
				view.audioSourceMusic.Stop();
				view.audioSourceMusic.clip = view.musicDefeat;
				view.audioSourceMusic.PlayDelayed(0.5f);
			}
		}

		private void OnFocus(bool focus)
		{
			// Runs only when focus is lost during an unpaused battle. The Common_Options layout it
			// opens is the one where the pause panel shows itself.
			if(focus) return;
			
			if(Level.battleIsPaused) return;

			Common.SwitchLayout.Show(Layout_Name.Common_Options);
		}
		
		private void OnPause(bool pause)
		{
			if(!pause) return;

			// Same rule as OnFocus, but applied when the application is paused.
			if(Level.battleIsPaused) return;

			Common.SwitchLayout.Show(Layout_Name.Common_Options);
		}

		private void OnSwitchLayout(Layout_Name layout)
		{

			switch (layout)
			{
				// Gameplay layouts hide all five buttons. Notes and Options show them, and any
				// other layout leaves them as they are.
				case Layout_Name.Gameplay_Field:
				case Layout_Name.Gameplay_Start:
				case Layout_Name.Gameplay_Defeat:
				case Layout_Name.Gameplay_Victory:
				case Layout_Name.Gameplay_Tutorial:
				{
					NGUITools.SetActiveSelf(view.buttonCampaign.gameObject, false);
					NGUITools.SetActiveSelf(view.buttonManual.gameObject, false);
					NGUITools.SetActiveSelf(view.buttonOptions.gameObject, false);
					NGUITools.SetActiveSelf(view.buttonRestart.gameObject, false);
					NGUITools.SetActiveSelf(view.buttonPlay.gameObject, false);
				}
				break;

				case Layout_Name.Common_Notes:
				case Layout_Name.Common_Options:
				{
					NGUITools.SetActiveSelf(view.buttonCampaign.gameObject, true);
					NGUITools.SetActiveSelf(view.buttonManual.gameObject, true);
					NGUITools.SetActiveSelf(view.buttonOptions.gameObject, true);
					NGUITools.SetActiveSelf(view.buttonRestart.gameObject, true);
					NGUITools.SetActiveSelf(view.buttonPlay.gameObject, true);
				}
				break;
				
				default: break;
			}
		}
		
		private void Update()
		{
			// Escape opens the game exit dialog, set up the same way as the campaign and restart
			// dialogs.
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				Common.Dialogs.header = Localization.Get("DialogBox_Header_GameExit");
				Common.Dialogs.message = Localization.Get("DialogBox_Message_GameExit");
				Common.Dialogs.mainColor = ShadowPalette.White;
				Common.Dialogs.iconName = "Button_Login";
				Common.Dialogs.onButton = OnCallbackDialogGameExit;
				Common.Dialogs.nextLayout = Layout_Name.Common_Options;

				Common.ShowDialog.Dispatch(true, true, false);

				Common.SwitchLayout.Show(Layout_Name.Gameplay_Navigator);
			}
		}
	}
}
