/*
 * Inspector references for the authors panel: a scroll view plus three durations that default to
 * 2, 20 and 2.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Campaign
{
    public class ViewPanel_Authors : View_Panel<ViewPanel_Authors>
    {
        public UIScrollView panelScrollView;

        public float authorsShowTime = 2.0f;
        public float authorsPlayTime = 20.0f;
        public float authorsHideTime = 2.0f;
    }
}
