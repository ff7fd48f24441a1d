/*
 * Mission list references, plus Blur, which sets animator state 2 so the map stays visible behind
 * other layouts.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Campaign
{
    public class ViewPanel_Map : View_Panel<ViewPanel_Map>
    {
        public GameObject itemPrefab;
        public GameObject itemList;

        public UIScrollView scrollView;

        public virtual void Blur()
        {
            SetAnimatorState(2);    
        }
    }
}
