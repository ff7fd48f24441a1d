/*
 * Holds inspector references for a scrolling notes list: the item prefab, the parent object for
 * items, and the scroll view and bar. It has no behaviour of its own.
 */
using UnityEngine;

namespace MiroLor.JalreRa
{
    public class ViewPanel_Notes : View_Panel<ViewPanel_Notes>
    {
        public GameObject itemPrefab;

        public GameObject itemList;

        public UIScrollView scrollView;

        public UIScrollBar scrollBar;

        public ViewPanel_Notes() : base()
        {
        }
    }
}
