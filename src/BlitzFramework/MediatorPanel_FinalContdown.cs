/*
 * Shows a countdown panel when the layout switches to the multiplayer final countdown, and hides
 * it for any other layout. Once the view's animation reports state 1, it counts five seconds down
 * each Update. It then switches to the gameplay field and sets the level difficulty to Simple.
 */
using MiroLor.JalreRa;
using MiroLor.JalreRa.Gameplay;
using UnityEngine;


namespace MiroLor.BlitzFramework
{
	public class MediatorPanel_FinalContdown : Mediator_Panel<ViewPanel_FinalCountdown>
	{
		private float countdownTimer;


		protected override void OnBind()
		{
			base.OnBind();
			
			SwitchLayout.onSwitchLayout += OnSwitchLayout;

			view.onEndAnimationClip += OnEndShow;
			
			
			// A negative value keeps Update idle until OnEndShow arms the timer, and any value at
			// or below zero stops the counting.
			countdownTimer = -1;
			
			view.header.text  = Localization.Get("FinalCountdownViewPanel_Header");
			view.message.text = Localization.Get("FinalCountdownViewPanel_Message");
		}

		protected override void OnFree()
		{
			base.OnFree();
			
			SwitchLayout.onSwitchLayout -= OnSwitchLayout;

			view.onEndAnimationClip -= OnEndShow;
		}

		

		void OnSwitchLayout(Layout_Name layout)
		{
			switch (layout)
			{
				case Layout_Name.Multiplayer_FinalCountdown:
					view.Show();
					break;
					
				default:
					view.Hide();
					break;
			}
		}
		
		
		void Update()
		{
			if (countdownTimer > 0.0f)
			{
				countdownTimer -= Time.deltaTime;
				// The cast truncates, so 4.99 seconds shows "4" and the final fraction of a second
				// shows "0".
				view.counter.text = string.Format("{0}", (int)countdownTimer);
				
				if (countdownTimer <= 0.0f)
				{
					// Runs only on the frame that takes the timer from above zero to zero or
					// below, so the switch happens once.
					SwitchLayout.Show(Layout_Name.Gameplay_Field);
					Gameplay.Level.currDifficulty = ModelItem_Mission.Difficulty.Simple;
				}
			}
		}

		private void OnEndShow(int state)
		{
			switch (state)
			{
			case 1:
				// Only state 1 starts the countdown; states 0 and all others leave the timer
				// unchanged.
				countdownTimer = 5.0f;
				break;
			case 0:
				break;
			default:
				break;
			}
		}
		
	}
}
