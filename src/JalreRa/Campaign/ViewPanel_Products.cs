/*
 * Unity view panel holding references to an item prefab, the list that contains its items, and a
 * scroll view with its bar.
 */
using MiroLor.JalreRa;
using MiroLor.JalreRa.Campaign;
using UnityEngine;

namespace MiroLor.JalreRa.Campaign
{
    public class ViewPanel_Products : View_Panel<ViewPanel_Products>
    {
        public GameObject itemPrefab;
        public GameObject itemList;

        public UIScrollView scrollView;
        public UIScrollBar scrollBar;
    }
}
