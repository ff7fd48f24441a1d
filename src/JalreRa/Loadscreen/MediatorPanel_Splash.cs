/*
 * Connects the splash view to layout switching. On bind it subscribes to layout changes and to the
 * view's hide event and shows the version text; on free it removes the same two handlers.
 * Switching to Loadscreen_Splash shows the main panel and any other layout hides it. When the hide
 * finishes, the next scene is chosen from two player flags.
 */
namespace MiroLor.JalreRa.Loadscreen
{
	using System;
	using UnityEngine;
	using UnityEngine.SceneManagement;

	public class MediatorPanel_Splash : Mediator_Layout< ViewPanel_Splash >
	{
		//---------------------------------

		protected override void OnBind()
		{
			base.OnBind();

			Common .SwitchLayout  .onSwitchLayout += OnSwitchLayout;
			view                  .onHide         += OnHidePanel;

			view.version = string.Format( "Version {0}", MiroLor.Version );
		}

		//---------------------------------

		protected override void OnFree()
		{
			base.OnFree();

			Common.SwitchLayout .onSwitchLayout -= OnSwitchLayout;
			view                .onHide         -= OnHidePanel;
		}

		//---------------------------------

		private void OnHidePanel()
		{
			// Campaign loads when sidEventSpecialV110 is 0 or sidEventFirstLaunch is 1. Gameplay
			// loads only when the first flag is non-zero and the second is not 1.
			if( Common.Player.sidEventSpecialV110.value == 0 || Common.Player.sidEventFirstLaunch.value == 1 )
				SceneManager.LoadScene( "Campaign" );
			else
				SceneManager.LoadScene( "Gameplay" );
		}

		//---------------------------------

		private void OnDialogSteamNotRunning( ModelHost_Dialogs.Buttons button )
		{
			// Only Verify quits the application; every other button does nothing.
			switch( button )
			{
				case ModelHost_Dialogs.Buttons.Verify:
					Application.Quit();
					break;
			}
		}

		//---------------------------------

		private void OnSwitchLayout( Layout_Name layout )
		{
			switch( layout )
			{
				case Layout_Name.Loadscreen_Splash:
					view.ShowPanelMain();
					break;

				default:
					view.HidePanelMain();
					break;
			}
		}
	}
}
