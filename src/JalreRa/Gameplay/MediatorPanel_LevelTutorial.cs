/*
 * Mediator for the tutorial panel. ShowTutorial signals mark the tutorial completed, play its
 * animator state and show its text. The view is visible only on the Gameplay_Tutorial layout, and
 * the close button returns to the field layout.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
	public class MediatorPanel_LevelTutorial : Mediator_Panel<ViewPanel_LevelTutorial>
	{
		public MediatorPanel_LevelTutorial()
		{
		}

		protected override void OnBind()
		{
			base.OnBind();

			Common.SwitchLayout.onSwitchLayout += OnSwitchLayout;
	
			Common.ShowTutorial.Listener += ShowTutorial;
	
			SetDelegate(view.buttonClose, "OnClickButtonClose");
		}
		
		protected override void OnFree()
		{
			base.OnFree();

			Common.SwitchLayout.onSwitchLayout -= OnSwitchLayout;
	
			Common.ShowTutorial.Listener -= ShowTutorial;

			DelDelegate(view.buttonClose);
		}

		private void OnClickButtonClose()
		{
			Common.SwitchLayout.Show(Layout_Name.Gameplay_Field);
		}

		private void ShowTutorial(ModelItem_Tutorial tutorial)
		{
			// The completion flag is raised to at least 1 before the tutorial is displayed.
			tutorial.sidCompleted.MaxValue(1);

			view.PlayAnimatorState (tutorial.animationName);

			view.text.text = tutorial.stringText;
		}

		private void OnSwitchLayout(Layout_Name layout)
		{
			switch (layout)
			{
				case Layout_Name.Gameplay_Tutorial: view.Show(); break;

				default: view.Hide(); break;
			}
		}

		private void Update()
		{
			if(Input.GetKeyDown(KeyCode.G))
			{
				// The G key dispatches this one named tutorial through the same signal, so it goes
				// through ShowTutorial above.
				Common.ShowTutorial.Dispatch(Common.Tutorials.GetItem("Tutorial_M001_GroupAttack"));
			}
		}
	}
}
