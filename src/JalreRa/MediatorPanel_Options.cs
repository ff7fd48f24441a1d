/*
 * Connects the options panel to the shared option values. On bind it wires the slider and toggle
 * callbacks by method name, copies the stored sound, music and blood values into the widgets, and
 * subscribes to layout switching and to clicks on the lock widget. On free it removes each of
 * those hooks. Slider and toggle changes are written straight back into Common.Options. The panel
 * is visible only while the active layout is Common_Options.
 */
using UnityEngine;

namespace MiroLor.JalreRa
{
    public class MediatorPanel_Options : Mediator_Panel<ViewPanel_Options>
    {
        private float tClip = 0;

        public MediatorPanel_Options() : base()
        {
        }

        protected override void OnBind()
        {
            base.OnBind();

            Common.SwitchLayout.onSwitchLayout += OnSwitchLayout;

            if (view.widgetLock)
                UIEventListener.Get(view.widgetLock).onClick += OnClickLock;


            // The strings must match the handler method names below exactly, because each callback
            // is looked up by name on this object.
            SetDelegate(view.sliderSound, "OnChangeSliderSound");
            SetDelegate(view.sliderMusic, "OnChangeSliderMusic");
            SetDelegate(view.toggleBlood, "OnChangeToggleBlood");
            // Slider values are stored on the same 0 to 1 scale as the widget. bloodSwitch is an
            // int, and only 1 counts as on.
            view.sliderSoundValue = Common.Options.soundVolume.value;
            view.sliderMusicValue = Common.Options.musicVolume.value;
            view.toggleBloodValue = Common.Options.bloodSwitch.value == 1;
        }

        protected override void OnFree()
        {
            base.OnFree();

            Common.SwitchLayout.onSwitchLayout -= OnSwitchLayout;

            if (view.widgetLock)
                UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;

            DelDelegate(view.sliderSound);
            DelDelegate(view.sliderMusic);
            DelDelegate(view.toggleBlood);
        }

        private void OnClickLock(GameObject go)
        {
            Common.SwitchLayout.ShowMain();
        }

        private void OnChangeSliderSound()
        {
            // UIProgressBar.current is the widget that raised this event, which is the sound
            // slider.
            Common.Options.soundVolume.value = UIProgressBar.current.value;

            // Limits the click sound to one play per 0.1 s of game time. For example, drags at
            // t=1.00 and t=1.05 give one sound, and a drag at t=1.11 plays it again.
            if (view.acSlider && Time.time - tClip > 0.1f)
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
            // Stored as 1 or 0, matching the == 1 test used when the panel is bound.
            Common.Options.bloodSwitch.value = UIToggle.current.value ? 1 : 0;
        }

        private void OnSwitchLayout(Layout_Name layout)
        {
            // Any layout other than Common_Options hides the panel, including layouts this panel
            // does not know about.
            switch (layout)
            {
                case Layout_Name.Common_Options:
                    {
                        view.Show();
                        break;
                    }

                default:
                    {
                        view.Hide();
                        break;
                    }
            }
        }

        private void Update()
        {
        }
    }
}
