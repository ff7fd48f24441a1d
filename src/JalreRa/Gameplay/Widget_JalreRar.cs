/*
 * Shows a time string on a label; setting timeText does nothing when no label is assigned.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
    public class Widget_JalreRar : MonoBehaviour
    {
        public UILabel labelTime;

        public string timeText
        {
            set
            {
                if(labelTime)
                {
                    labelTime.text = value;
                }
            }
        }
    }
}
