/*
 * Holds a label and a write-only infoText that sets it, skipping the write when no label is
 * assigned.
 */
using GameSparks.Core;
using UnityEngine;

namespace MiroLor.JalreRa.Campaign
{
    public class Item_MissionInfo : MonoBehaviour
    {
        public UILabel labelInfo = null;

        public string infoText
        {
            set
            {
                if (labelInfo)
                {
                    labelInfo.text = value;
                }
            }
        }
    }
}
