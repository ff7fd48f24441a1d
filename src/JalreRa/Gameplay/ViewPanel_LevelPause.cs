/*
 * Exposes the pause panel's mission label, music and sound sliders, and blood toggle through
 * write-only properties. Each setter does nothing when its widget is missing. The slider and
 * toggle setters assign only when the new value differs from the current one, so an unchanged
 * value is never written back.
 */
namespace MiroLor.JalreRa.Gameplay
{	
	using UnityEngine;

	public class ViewPanel_LevelPause : View_Panel<ViewPanel_LevelPause>
	{
		public UILabel labelMissionInfo;

		public UISlider	sliderMusic;
		public UISlider	sliderSound;

		public UIToggle	toggleBlood;
		
		public AudioClip acSlider;

		//-----------------------------------------------------------------

		public string labelMissionInfoText
		{
			set
			{
				if( labelMissionInfo != null )
					labelMissionInfo.text = value;
			}
		}

		//-----------------------------------------------------------------

		public float sliderSoundValue
		{
			set
			{
				if( sliderSound != null && sliderSound.value != value )
					sliderSound.value = value;
			}
		}

		public float sliderMusicValue
		{
			set
			{
				if( sliderMusic != null && sliderMusic.value != value )
					sliderMusic.value = value;
			}
		}

		public bool toggleBloodValue
		{
			set
			{
				if( toggleBlood != null && toggleBlood.value != value )
					toggleBlood.value = value;
			}
		}
	}
}
