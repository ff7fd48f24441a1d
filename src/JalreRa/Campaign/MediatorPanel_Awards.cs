/*
 * Mediator for the awards panel. On bind it rebuilds the item list with one Item_Award per award
 * model, and on free it frees every item. The view is shown only for the Campaign_Awards layout.
 * Each frame it turns the wrapping scroll view's horizontal offset into a scrollbar value from 0
 * to 1 that cycles once per full pass through the list.
 */
namespace MiroLor.JalreRa.Campaign
{
    public class MediatorPanel_Awards : Mediator_Panel<ViewPanel_Awards>
    {
        private UICenterOnChild _centerOnChild = null;
        private UIWrapContent _wrapContent = null;
        /// <summary>
        /// The item count is recorded when the grid is built, for use in the scrollbar math. It
        /// stays 0 if the list or the prefab is missing.
        /// </summary>
        private int _itemListCount = 0;

        protected override void OnBind()
        {
            base.OnBind();

            _centerOnChild = view.itemList.GetComponent<UICenterOnChild>();
            _wrapContent = view.itemList.GetComponent<UIWrapContent>();

            InitGrid();

            Common.SwitchLayout.onSwitchLayout += OnSwitchLayout;

            if (_centerOnChild)
            {
                _centerOnChild.onCenter += OnCenterGrid;
            }
        }

        protected override void OnFree()
        {
            base.OnFree();

            FreeGrid();

            Common.SwitchLayout.onSwitchLayout -= OnSwitchLayout;

            if (_centerOnChild)
            {
                _centerOnChild.onCenter -= OnCenterGrid;
            }
        }

        private void InitGrid()
        {
            System.Collections.Generic.Dictionary<string, ModelItem_Award>.ValueCollection models = MiroLor.Awards.valueCollection;
            if (view.itemList && view.itemPrefab)
            {
                // Existing children are destroyed first, so binding again does not duplicate
                // entries.
                ShadowTools.DestroyAllChildren(view.itemList);
                foreach (ModelItem_Award model in models)
                {
                    Item_Award item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_Award>();
                    item.Init(model);
                }
                _itemListCount = models.Count;
            }
        }

        private void FreeGrid()
        {
            if (view.itemList)
            {
                // The true argument includes inactive items, so every built item is freed.
                Item_Award[] items = view.itemList.GetComponentsInChildren<Item_Award>(true);
                foreach (Item_Award item in items)
                {
                    item.Free();
                }
            }
        }

        private void OnCenterGrid(UnityEngine.GameObject centeredObject)
        {
        }

        private void OnSwitchLayout(Layout_Name layout)
        {
            switch (layout)
            {
                case Layout_Name.Campaign_Awards:
                    {
                        view.Show();
                        break;
                    }
                default:
                    {
                        view.Hide();
                        break;
                    }
            }
        }

        private void Update()
        {
            if (view.scrollView && view.scrollBar && _wrapContent)
            {
                // With an item size of 200 and 5 items, the size is 1000. An x of -250 gives 0.25.
                // An x of 1250 gives -1.25, which wraps to 1 + (-0.25) = 0.75.
                float size = _wrapContent.itemSize * _itemListCount;
                float value = -view.scrollView.transform.localPosition.x / size;
                if (value >= 0.0f)
                {
                    value %= 1.0f;
                }
                else
                {
                    // The remainder of a negative value is negative, so it is added to 1 to keep
                    // the result in the 0 to 1 range.
                    value = 1.0f + value % 1.0f;
                }
                view.scrollBar.value = value;
            }
        }
    }
}
