/*
 * Lists the products that have not been bought yet as a horizontal strip, placing each item one
 * itemSize to the right of the last. A buy click reaches Store.Buy only when the internet flag,
 * the GameSparks service and the store are all available. When the view's show animation reports
 * state 1, cloud authentication starts. Going offline while this panel is current opens a warning
 * dialog and hides the panel. Update maps the scroll offset onto the scroll bar in the same way as
 * the heroes panel.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Campaign
{
    public class MediatorPanel_Products : Mediator_Panel <ViewPanel_Products>
    {
        UICenterOnChild _centerOnChild;
        UIWrapContent _wrapContent;

        int _itemListCount;

        protected override void OnBind()
        {
            base.OnBind();

            _centerOnChild = view.itemList.GetComponent <UICenterOnChild>();
            _wrapContent = view.itemList.GetComponent <UIWrapContent>();

            InitGrid();

            SwitchLayout.onSwitchLayout += OnSwitchLayout;

            if (_centerOnChild)
            {
                _centerOnChild.onCenter += OnCenterGrid;
            }

            view.onStartAnimationClip += OnStartShow;

            internetStatus.Listener   += OnChangeInternetStatus;
        }

        protected override void OnFree()
        {
            base.OnFree();

            FreeGrid();

            SwitchLayout.onSwitchLayout -= OnSwitchLayout;

            if (_centerOnChild)
            {
                _centerOnChild.onCenter -= OnCenterGrid;
            }

            view.onStartAnimationClip -= OnStartShow;

            internetStatus.Listener -= OnChangeInternetStatus;
        }

        void InitGrid()
        {
            var models = Products.valueCollection;

            if (view.itemList && view.itemPrefab)
            {
                view.itemList.DestroyAllChildren();

                // Positions advance by itemSize only for shown products, so skipped purchases
                // leave no gap, e.g. an itemSize of 300 gives 0, 300, 600.
                var x = 0f;

                foreach (var model in models)
                {
                    if (model.purchased) continue;

                    var item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_Product>();

                    item.transform.localPosition = new Vector3(x,0,0);

                    item.Init(model);
                    item.onClickButtonBuy += OnClickButtonBuy;

                    x += _wrapContent.itemSize;
                }

                // Counts every model, purchased ones included, so the content width in Update
                // covers them as well.
                _itemListCount = models.Count;
            }
        }

        void FreeGrid()
        {
            if (view.itemList)
            {
                // Passing true also includes inactive items, so every item is freed and
                // unsubscribed.
                Item_Product[] items = view.itemList.GetComponentsInChildren <Item_Product>(true);

                foreach (var item in items)
                {
                    item.Free();
                    item.onClickButtonBuy -= OnClickButtonBuy;
                }
            }
        }

        void OnCenterGrid(GameObject centeredObject)
        {
        }

        /// <summary>
        /// All three conditions must hold; otherwise the click is ignored without feedback.
        /// </summary>
        void OnClickButtonBuy (ModelItem_Product info)
        {
            bool online = MiroLor.internetPossiblyAvailable && 
                          GameSparks.Core.GS.Available &&
                          Store.isInitialized;

            if(online)
            {
                Store.Buy(info);
            }
        }

        /// <summary>
        /// Only state 1 from the view's animation start triggers authentication; all other states
        /// are ignored.
        /// </summary>
        void OnStartShow(int state)
        {
            switch(state)
            {
                case 1:
                    Cloud.Authentication();
                break;
            }
        }

        void OnChangeInternetStatus(bool online)
        {
            // Reacts only to losing the connection while this panel is the current one; a status
            // change at any other time is ignored.
            if(online == false && view.activeCurrent == true)
            {
                Dialogs.header     = Localization.Get("DialogBox_Header_InternetStatusFail");
                Dialogs.message    = Localization.Get("DialogBox_Message_InternetStatusFail");
                Dialogs.mainColor  = ShadowPalette.White;
                Dialogs.iconName   = "Button_ShopWarning";
                Dialogs.onButton   = OnCallbackDialogInternetStatusFail;
                Dialogs.nextLayout = Layout_Name.Campaign_Map;

                ShowDialog.Dispatch(false, false, true);

                view.Hide();
            }
        }

        void OnCallbackDialogInternetStatusFail(ModelHost_Dialogs.Buttons button)
        {
            switch(button)
            {
                case ModelHost_Dialogs.Buttons.Verify:
                break;
            }
        }

        /// <summary>
        /// The panel is visible only on the Campaign_Products layout.
        /// </summary>
        void OnSwitchLayout(Layout_Name layout)
        {
            switch(layout)
            {
                case Layout_Name.Campaign_Products: view.Show(); break;
                default:                            view.Hide(); break;
            }
        }

        void Update()
        {
            if (view.scrollView && view.scrollBar && _wrapContent)
            {
                // Same wrap-into-0-to-1 mapping as the heroes panel, e.g. an itemSize of 300 with
                // 4 models and x = -450 gives 450 / 1200 = 0.375.
                float contentWidth = _wrapContent.itemSize * _itemListCount;
                float value        = -view.scrollView.transform.localPosition.x / contentWidth;

                if (value >= 0) value %= 1;
                else value = 1 + (value % 1);

                view.scrollBar.value = value;
            }
        }
    }
}
