/*
 * Hero item prefab, the container MediatorPanel_Heroes fills with it, and the scroll view and bar
 * it keeps in step.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Campaign
{
    public class ViewPanel_Heroes : View_Panel<ViewPanel_Heroes>
    {
        public GameObject itemPrefab;
        public GameObject itemList;

        public UIScrollView scrollView;
        public UIScrollBar  scrollBar;
    }
}
