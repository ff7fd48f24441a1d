/*
 * Options panel view with write-only setters for the header text, the sound and music sliders, and
 * the blood toggle. Each value setter skips a missing widget and writes only when the new value
 * differs from the current one, so setting an unchanged value leaves the widget untouched.
 */
using UnityEngine;

namespace MiroLor.JalreRa
{
    public class ViewPanel_Options : View_Panel<ViewPanel_Options>
    {
        public UILabel labelHeader;

        public UISlider sliderSound;

        public UISlider sliderMusic;

        public UIToggle toggleBlood;

        public AudioClip acSlider;

        public ViewPanel_Options() : base()
        {
        }

        public string header
        {
            set
            {
                if (labelHeader)
                {
                    labelHeader.text = value;
                }
            }
        }

        public float sliderSoundValue
        {
            set
            {
                // Uses exact float equality, so a value that differs only by rounding is still
                // written.
                if (sliderSound && sliderSound.value != value)
                {
                    sliderSound.value = value;
                }
            }
        }

        public float sliderMusicValue
        {
            set
            {
                if (sliderMusic && sliderMusic.value != value)
                {
                    sliderMusic.value = value;
                }
            }
        }

        public bool toggleBloodValue
        {
            set
            {
                if (toggleBlood && toggleBlood.value != value)
                {
                    toggleBlood.value = value;
                }
            }
        }
    }
}
