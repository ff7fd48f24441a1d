/*
 * Inspector references for an awards list: item prefab, item container, scroll view and scroll
 * bar.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Campaign
{
    public class ViewPanel_Awards : View_Panel<ViewPanel_Awards>
    {
        public GameObject itemPrefab;
        public GameObject itemList;

        public UIScrollView scrollView;
        public UIScrollBar  scrollBar;
    }
}
