/*
 * Builds a scrolling list of mission buttons from Missions.list and keeps Missions.currMissionNum
 * in step with clicks and toggles. While the grid is built, it remembers the button of the current
 * mission so that OnInit can scroll that button to the centre. Clicking a mission loads the
 * Gameplay scene directly, unless it is mission 22 and Wallet.sidLevelPack1 is 0; in that case a
 * purchase dialog leads to the products layout. On any layout other than the map, the panel blurs
 * instead of hiding.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Campaign
{
    public class MediatorPanel_Map : Mediator_Panel <ViewPanel_Map>
    {
        protected UICenterOnChild _centerOnChild;
        /// <summary>
        /// Transform of the button whose mission number matched currMissionNum during InitGrid. It
        /// stays null when none matched, and the last match wins if several do.
        /// </summary>
        protected Transform       _centerItem;

        protected override void OnBind()
        {
            base.OnBind();

            _centerOnChild = view.itemList.GetComponent <UICenterOnChild>();

            InitGrid();

            if (_centerOnChild)
            {
                _centerOnChild.onCenter += OnCenter;
            }

            SwitchLayout.onSwitchLayout += OnSwitchLayout;
        }

        protected override void OnInit()
        {
            base.OnInit();
            
            if(view.scrollView && _centerItem)
            {
                 // Moves the view left by the item's local x, e.g. an item at x = 600 shifts the
                 // content by -600, bringing that item to the origin.
                 view.scrollView.MoveRelative(new Vector3(-_centerItem.localPosition.x, 0, 0));
            }
        }

        protected override void OnFree()
        {
            base.OnFree();

            FreeGrid();

            if (_centerOnChild)
            {
                _centerOnChild.onCenter -= OnCenter;
            }

            SwitchLayout.onSwitchLayout -= OnSwitchLayout;
        }

        /// <summary>
        /// Recreates the buttons from scratch: each one is initialised from its mission model and
        /// wired to the click and toggle handlers here.
        /// </summary>
        void InitGrid()
        {
            var models = Missions.list;

            if (view.itemList && view.itemPrefab)
            {
                view.itemList.DestroyAllChildren();

                foreach (var model in models)
                {
                    var item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<ItemButton_Mission>();

                    item.Init(model);
                    item.onClickButton += OnClickButtonMission;
                    item.onChangeToggle += OnClickToggleMission;

                    if(Missions.currMissionNum == model.num)
                    {
                        _centerItem = item.transform;
                    }
                }
            }
        }

        void FreeGrid()
        {
            if (view.itemList)
            {
                // Passing true also includes inactive buttons, so every button is freed and
                // unsubscribed.
                var items = view.itemList.GetComponentsInChildren <ItemButton_Mission>(true);

                foreach (var item in items)
                {
                    item.Free();
                    item.onClickButton   -= OnClickButtonMission;
                    item.onChangeToggle -= OnClickToggleMission;
                }
            }
        }

        void OnCenter(GameObject centeredObject)
        {
            if (centeredObject)
            {
            }
        }

        /// <summary>
        /// Sets the current mission first, so both the dialog path and the Gameplay scene see the
        /// clicked mission.
        /// </summary>
        void OnClickButtonMission(ModelItem_Mission info)
        {
            Missions.currMissionNum = info.num;

            // Mission 22 is gated on Wallet.sidLevelPack1: while it is 0, the offer dialog opens
            // instead of the scene.
            if (Wallet.sidLevelPack1.value == 0 && Missions.currMissionNum == 22)
            {
                Dialogs.header     = Localization.Get("DialogBox_Header_LevelPack_1");
                Dialogs.message    = Localization.Get("DialogBox_Message_LevelPack_1");
                Dialogs.mainColor  = ShadowPalette.White;
                Dialogs.iconName   = "Button_CoinsPack_4";
                Dialogs.onButton   = OnButtonDialogLevelPack1;
                Dialogs.nextLayout = Layout_Name.Campaign_Map;

                ShowDialog.Dispatch(true, true, false);

                // Blurs rather than hides, so the map stays behind the dialog.
                view.Blur();
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Gameplay");
            }
        }

        void OnButtonDialogLevelPack1(ModelHost_Dialogs.Buttons button)
        {
            switch (button)
            {
                case ModelHost_Dialogs.Buttons.Accept:
                    SwitchLayout.Show(Layout_Name.Campaign_Products);
                break;

                case ModelHost_Dialogs.Buttons.Reject:
                break;
            }
        }

        /// <summary>
        /// Only a toggle switching on selects its mission; switching off leaves currMissionNum
        /// unchanged.
        /// </summary>
        void OnClickToggleMission(ModelItem_Mission info, bool status)
        {
            if(status)
            {
                Missions.currMissionNum = info.num;
            }
        }

        void OnSwitchLayout(Layout_Name layout)
        {
            switch(layout)
            {
                case Layout_Name.Campaign_Map: view.Show (); break;
                default:                       view.Blur (); break;
            }
        }
    }
}
