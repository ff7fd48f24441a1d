/*
 * Mediator for the options panel opened during a level: it shows the view only when the layout
 * switches to Common_Options and hides it on any other layout. OnBind wires sliders and the blood
 * toggle to Common.Options, then copies the stored option values into the view, and OnFree removes
 * the same handlers. The mission info label is rebuilt each time a level finishes loading.
 */
using MiroLor.JalreRa;
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
	public class MediatorPanel_LevelPause : Mediator_Panel<ViewPanel_LevelPause>
	{
		public MediatorPanel_LevelPause()
		{
		}

		protected override void OnBind()
		{
			base.OnBind();

			SetDelegate(view.sliderSound, "OnChangeSliderSound");
			SetDelegate(view.sliderMusic, "OnChangeSliderMusic");

			SetDelegate(view.toggleBlood, "OnChangeToggleBlood");

			Common.SwitchLayout.onSwitchLayout += OnSwitchLayout;
	
			// Subscribed here and removed in OnFree, so the label refreshes on every level load
			// while the panel is bound.
			Level.levelLoaded.Listener += UpdateLabelMissionInfo;

			if(view.widgetLock) UIEventListener.Get(view.widgetLock).onClick += OnClickLock;

			view.sliderSoundValue = Common.Options.soundVolume.value;
			view.sliderMusicValue = Common.Options.musicVolume.value;

			// The option stores the switch as an int, so only 1 reads as checked.
			view.toggleBloodValue = Common.Options.bloodSwitch.value == 1;
		}
		
		protected override void OnFree()
		{
			base.OnFree();

			DelDelegate(view.sliderSound);
			DelDelegate(view.sliderMusic);

			DelDelegate(view.toggleBlood);

			Common.SwitchLayout.onSwitchLayout -= OnSwitchLayout;
	
			Level.levelLoaded.Listener -= UpdateLabelMissionInfo;

			if(view.widgetLock) UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
		}
		
		private void UpdateLabelMissionInfo()
		{
			string difficultyTitle = Level.mission.GetDifficultyTitle(Level.currDifficulty);
			string formatTapToContinue = Localization.Get("LevelStatus_TapToContinue");

			view.labelMissionInfoText = string.Format(formatTapToContinue, difficultyTitle, Level.mission.num);
		}
		
		/// <summary>
		/// Time.time of the last slider click sound, used to throttle it.
		/// </summary>
		private float tClip;

		private void OnChangeSliderSound()
		{
			Common.Options.soundVolume.value = UIProgressBar.current.value;

			// Plays the click at most once per 0.1 s while dragging: a change at 5.03 after a
			// click at 5.00 only updates the volume.
			if(view.acSlider && (Time.time - tClip) > 0.1f)
			{
				tClip = Time.time;

				ShadowTools.PlayAudioClip(view.acSlider, 1f, 0f);
			}
		}

		private void OnChangeSliderMusic()
		{
			Common.Options.musicVolume.value = UIProgressBar.current.value;
		}
		
		private void OnChangeToggleBlood()
		{
			Common.Options.bloodSwitch.value = UIToggle.current.value ? 1 : 0;
		}

		private void OnClickLock(GameObject go)
		{
			Common.SwitchLayout.Show(Layout_Name.Gameplay_Field);
		}
		
		private void OnSwitchLayout(Layout_Name layout)
		{
			switch (layout)
			{
				case Layout_Name.Common_Options: view.Show(); break;

				default: view.Hide(); break;
			}
		}
		
		private void Update()
		{

		}
	}
}
