/*
 * Drives the war-trophy panel, the counterpart for building boosts. It has a progress bar with a
 * glow shown only while full, a use button, and three building boost buttons that tween in and
 * out. Awake wires the use button to toggle the three tweens with staggered delays, and HideBoosts
 * plays them all backward. Each setter is skipped when its widget is missing.
 */
using System;
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
    public class Widget_WarTrophy : MonoBehaviour
    {
        public UIProgressBar progressBar;
        public UIButton buttonUse;

        public ParticleSystem vfxGlow;
        public Button_Boost buttonBoostBuildingArmor;
        public Button_Boost buttonBoostBuildingPower;
        public Button_Boost buttonBoostBuildingSpeed;

        /// <summary>
        /// Returns the thumb's world position, or Vector3.zero without a bar.
        /// </summary>
        public Vector3 thumbPosition
        {
            get
            {
                if(progressBar)
                {
                    return progressBar.thumb.transform.position;
                }
                else
                {
                    return Vector3.zero;
                }
            }
        }
        public float progressBarValue
        {
            set
            {
                if(progressBar)
                {
                    progressBar.value = value;
                    // The glow on the effect and its children plays only at a value of 1 or more;
                    // 0.5 stops it.
                    if(value<1)
                    {
                        vfxGlow.Stop(true);
                    }
                    else
                    {
                        vfxGlow.Play(true);
                    }
                }
            }
        }
        /// <summary>
        /// Writes isEnabled only when it differs from the requested value.
        /// </summary>
        public bool buttonUseEnable
        {
            set
            {
                if(buttonUse && buttonUse.isEnabled != value)
                {
                    buttonUse.isEnabled = value;
                }
            }
        }

        public void HideBoosts()
        {
            // Sends every boost backward using its reverse delay: armor first, power after 0.1 s,
            // speed after 0.2 s.
            ButtonBoostTweenerPlay(false, buttonBoostBuildingArmor, .2f, 0);
            ButtonBoostTweenerPlay(false, buttonBoostBuildingPower, .1f, .1f);
            ButtonBoostTweenerPlay(false, buttonBoostBuildingSpeed, .0f, .2f);
        }

        private void Awake()
        {
            if(buttonUse)
            {
                // The handler list is cleared so only the toggle remains. EventDelegate finds
                // OnClickButtonToggle by its name, so that method must keep its name.
                buttonUse.onClick.Clear();
                buttonUse.onClick.Add(new EventDelegate(this,"OnClickButtonToggle"));
            }
        }

        private void OnClickButtonToggle()
        {
            // Opening starts speed, then power, then armor, 0.1 s apart, and closing runs armor,
            // power, speed.
            ButtonBoostTweenerToggle(buttonBoostBuildingArmor, .2f, 0);
            ButtonBoostTweenerToggle(buttonBoostBuildingPower, .1f, .1f);
            ButtonBoostTweenerToggle(buttonBoostBuildingSpeed, .0f, .2f);
        }

        private void ButtonBoostTweenerPlay(bool forward,  Button_Boost buttonBoost, float forwardDelay, float reverseDelay)
        {
            if(buttonBoost && buttonBoost.tweener)
            {
                if(forward)
                {
                    buttonBoost.tweener.delay = forwardDelay;
                    buttonBoost.tweener.Play(true);
                }
                else
                {
                    buttonBoost.tweener.delay = reverseDelay;
                    buttonBoost.tweener.Play(false);
                }
            }
        }
        private void ButtonBoostTweenerToggle(Button_Boost buttonBoost, float forwardDelay, float reverseDelay)
        {
            if(buttonBoost && buttonBoost.tweener)
            {
                // The direction is read after Toggle, so the delay left on the tweener belongs to
                // the direction it now plays.
                buttonBoost.tweener.Toggle();
                if(buttonBoost.tweener.direction == AnimationOrTween.Direction.Forward)
                {
                    buttonBoost.tweener.delay = forwardDelay;
                }
                if(buttonBoost.tweener.direction == AnimationOrTween.Direction.Reverse)
                {
                    buttonBoost.tweener.delay = reverseDelay;
                }
            }
        }
    }
}
