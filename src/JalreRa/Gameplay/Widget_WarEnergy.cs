/*
 * Drives the war-energy panel. It has a progress bar whose glow runs only while the bar is full, a
 * use button, and three army boost buttons that tween in and out. Awake binds the use button to
 * toggle all three tweens with staggered delays, and HideBoosts sends all three backward. The
 * setters do nothing when their widget is unassigned.
 */
using System;
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
    public class Widget_WarEnergy : MonoBehaviour
    {
        public UIProgressBar progressBar;
        public UIButton buttonUse;

        public ParticleSystem vfxGlow;

        public Button_Boost buttonBoostArmyArmor;
        public Button_Boost buttonBoostArmyPower;
        public Button_Boost buttonBoostArmySpeed;

        /// <summary>
        /// World position of the bar's thumb, or the origin when no bar is assigned.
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
                    // Values below 1 stop the glow on the effect and its children, and 1 or more
                    // plays it; for example, 0.99 stops and 1 plays.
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
            // Always plays backward with each button's reverse delay: armor at once, power after
            // 0.1 s, speed after 0.2 s.
            ButtonBoostTweenerPlay(false, buttonBoostArmyArmor, .2f, 0);
            ButtonBoostTweenerPlay(false, buttonBoostArmyPower, .1f, .1f);
            ButtonBoostTweenerPlay(false, buttonBoostArmySpeed, .0f, .2f);
        }

        private void Awake()
        {
            if(buttonUse)
            {
                // Clearing first leaves the toggle as the only click handler. The delegate binds
                // by method name, so renaming OnClickButtonToggle breaks the binding.
                buttonUse.onClick.Clear();
                buttonUse.onClick.Add(new EventDelegate(this,"OnClickButtonToggle"));
            }
        }

        private void OnClickButtonToggle()
        {
            // Forward delays start speed, power and armor at 0, 0.1 and 0.2 s; reverse delays run
            // them in the opposite order, armor first.
            ButtonBoostTweenerToggle(buttonBoostArmyArmor, .2f, 0);
            ButtonBoostTweenerToggle(buttonBoostArmyPower, .1f, .1f);
            ButtonBoostTweenerToggle(buttonBoostArmySpeed, .0f, .2f);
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
                // The delay is chosen after toggling, so the tweener keeps the delay that matches
                // its new direction.
                buttonBoost.tweener.Toggle();
                Debug.Log(buttonBoost.tweener.direction.ToString());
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
