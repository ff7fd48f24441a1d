/*
 * Sets up the load-screen context. Binding runs the base binding, then Loadscreen.Binding, then
 * pairs ViewPanel_Splash with MediatorPanel_Splash. Input handling quits the application when
 * Escape is pressed.
 */
namespace MiroLor.JalreRa.Loadscreen
{
	public class ContextView_Loadscreen : ContextView_Common
	{
		//---------------------------------

		protected override void OnBinding()
		{
			base.OnBinding();

			Loadscreen.Binding();

			View< ViewPanel_Splash >.Bind< MediatorPanel_Splash >();
		}

		//---------------------------------

		protected override void OnLaunch()
		{
			base.OnLaunch();
		}

		//---------------------------------

		protected override void UpdateInput()
		{
			base.UpdateInput();

			if( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Escape ))
				UnityEngine.Application.Quit();
		}
	}
}
