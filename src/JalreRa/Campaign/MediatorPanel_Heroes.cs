/*
 * Builds a horizontally scrolling list of hero items from Heroes.valueCollection and turns each
 * item's skill-up and boost-up clicks into dialogs. If the player has enough coins, the dialog
 * asks to confirm the upgrade; if not, it offers the shop instead. OnBind builds the grid and
 * subscribes to layout switches and centering, and OnFree removes the same subscriptions, so the
 * two must stay paired. A click stores the hero's name in Heroes.ssdCurrentHeroName before the
 * dialog opens. The accept callbacks then work on Heroes.currentHero rather than on the clicked
 * model. Update keeps the scroll bar in step with the scroll view's horizontal offset, wrapped
 * into the range 0 to 1.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Campaign
{
    public class MediatorPanel_Heroes : Mediator_Panel <ViewPanel_Heroes>
    {
        /// <summary>
        /// Optional component on the item container; it is checked for null before its onCenter
        /// event is used.
        /// </summary>
        UICenterOnChild _centerOnChild;
        /// <summary>
        /// Optional component on the item container; Update reads its itemSize and does nothing
        /// while it is missing.
        /// </summary>
        UIWrapContent _wrapContent;

        /// <summary>
        /// Number of hero models at the last grid build; stays 0 if the grid was never built
        /// because the container or prefab was missing.
        /// </summary>
        int _itemListCount;

        protected override void OnBind()
        {
            base.OnBind();

            _centerOnChild = view.itemList.GetComponent <UICenterOnChild>();
            _wrapContent = view.itemList.GetComponent <UIWrapContent>();

            // Builds the grid before subscribing, so no layout or centering callback can arrive
            // while items are still being added.
            InitGrid();

            SwitchLayout.onSwitchLayout += OnSwitchLayout;

            if (_centerOnChild)
            {
                _centerOnChild.onCenter += OnCenterGrid;
            }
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
        }

        /// <summary>
        /// Destroys any existing children, then adds one item per hero model and wires both of its
        /// click events to this mediator. Nothing is built, and _itemListCount keeps its old value,
        /// when either the container or the prefab is missing.
        /// </summary>
        void InitGrid()
        {
            var models = Heroes.valueCollection;

            if (view.itemList && view.itemPrefab)
            {
                // Clearing first means a second bind replaces the items instead of stacking
                // duplicates.
                view.itemList.DestroyAllChildren();

                foreach (var model in models)
                {
                    var item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_Hero>();

                    item.Init(model);
                    item.onClickButtonSkillUp += OnClickButtonSkillUp;
                    item.onClickButtonBoostUp += OnClickButtonBoostUp;
                }

                _itemListCount = models.Count;
            }
        }

        void FreeGrid()
        {
            if (view.itemList)
            {
                // Passing true also collects inactive children, so hidden items are unsubscribed
                // and freed too.
                var items = view.itemList.GetComponentsInChildren <Item_Hero>(true);

                foreach (var item in items)
                {
                    item.onClickButtonSkillUp -= OnClickButtonSkillUp;
                    item.onClickButtonBoostUp -= OnClickButtonBoostUp;
                    item.Free();
                }
            }
        }

        void OnCenterGrid(GameObject centeredObject)
        {
        }

        /// <summary>
        /// Compares the coin balance with the next skill price and fills the shared Dialogs
        /// settings for one of two dialogs: a confirmation or a no-money offer. Both dialogs return
        /// to Campaign_Heroes afterwards, and the panel hides while the dialog is up. The accept
        /// callback checks the price again, because the balance can change while the dialog is
        /// open.
        /// </summary>
        void OnClickButtonSkillUp(ModelItem_Hero model)
        {
            Heroes.ssdCurrentHeroName.value = model.name;

            int priceCoins = model.skillNextPriceCoins;

            if (Wallet.sidCashCoins.value >= priceCoins)
            {
                Dialogs.header   = model.skillHeader;
                // The localization key is "NoteText_Skill" followed by the skill's name, e.g.
                // "NoteText_SkillArmyArmor" for Enum_Skills.ArmyArmor.
                var skillText    = Localization.Get("NoteText_Skill" + model.skill);
                // Fills the localized template's {0}, {1} and {2} with the current parameters, the
                // next parameters and the coin price.
                var modifyText   = string.Format(Localization.Get("DialogBox_Message_SkillUp"), model.skillCurrParams, model.skillNextParams, priceCoins);
                Dialogs.message  = skillText + "\n" + modifyText;
                Dialogs.mainColor = model.color;
                Dialogs.iconName = model.skillSpriteName;
                Dialogs.onButton = OnButtonDialogSkillUp;
                Dialogs.nextLayout = Layout_Name.Campaign_Heroes;

                ShowDialog.Dispatch(true, true, false);

                view.Hide();
            }
            else
            {
                Dialogs.header   = Localization.Get("DialogBox_Header_NoMoney");
                Dialogs.message  = Localization.Get("DialogBox_Message_NoMoney");
                Dialogs.mainColor = model.color;
                Dialogs.iconName = "Button_Shop";
                Dialogs.onButton = OnButtonNoMoney;
                Dialogs.nextLayout = Layout_Name.Campaign_Heroes;

                ShowDialog.Dispatch(true, true, false);

                view.Hide();
            }
        }

        /// <summary>
        /// Same flow as the skill-up handler, but it uses the boost price, texts, icon and
        /// callback.
        /// </summary>
        void OnClickButtonBoostUp(ModelItem_Hero model)
        {
            Heroes.ssdCurrentHeroName.value = model.name;

            int priceCoins = model.boostNextPriceCoins;

            if (Wallet.sidCashCoins.value >= priceCoins)
            {
                Dialogs.header   = model.boostHeader;
                var boostText    = Localization.Get("NoteText_Boost" + model.boost);
                var modifyText   = string.Format(Localization.Get("DialogBox_Message_BoostUp"), model.boostCurrParams, model.boostNextParams, priceCoins);
                Dialogs.message  = boostText + "\n" + modifyText;
                Dialogs.mainColor = model.color;
                Dialogs.iconName = model.boostSpriteName;
                Dialogs.onButton = OnButtonDialogBoostUp;
                Dialogs.nextLayout = Layout_Name.Campaign_Heroes;

                ShowDialog.Dispatch(true, true, false);

                view.Hide();
            }
            else
            {
                Dialogs.header = Localization.Get("DialogBox_Header_NoMoney");
                Dialogs.message = Localization.Get("DialogBox_Message_NoMoney");
                Dialogs.mainColor = model.color;
                Dialogs.iconName = "Button_Shop";
                Dialogs.onButton = OnButtonNoMoney;
                Dialogs.nextLayout = Layout_Name.Campaign_Heroes;
            
                ShowDialog.Dispatch(true, true, false);
            
                view.Hide();
            }
        }

        /// <summary>
        /// Only Accept does anything. If the current hero can still afford it, the next skill price
        /// is deducted and the hero's skill goes up by one. The overall skill-up award counter and
        /// the counter for that skill are each incremented by one. Reject and Verify leave
        /// everything unchanged.
        /// </summary>
        void OnButtonDialogSkillUp(ModelHost_Dialogs.Buttons button)
        {
            switch (button)
            {
                case ModelHost_Dialogs.Buttons.Accept:
                {
                    var model = Heroes.currentHero;

                    // Rechecked here because coins may have been spent between opening the dialog
                    // and accepting it; if they fall short, nothing is charged or raised.
                    if (Wallet.sidCashCoins.value >= model.skillNextPriceCoins)
                    {
                        Wallet.sidCashCoins.DecValue(model.skillNextPriceCoins);

                        model.sidCurrentSkill.IncValue(1);

                        Awards.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_All, 1);
                        
                        // Picks the per-skill award counter; a skill value outside these six only
                        // advances the overall counter.
                        switch(model.skill)
                        {
                            case Enum_Skills.ArmyArmor:    Awards.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_AA,  1); break;
                            case Enum_Skills.ArmyPower:    Awards.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_AP,  1); break;
                            case Enum_Skills.ArmySpeed:    Awards.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_AS,  1); break;
                            case Enum_Skills.BuildingArmor:Awards.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_BA,  1); break;
                            case Enum_Skills.BuildingPower:Awards.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_BP,  1); break;
                            case Enum_Skills.BuildingSpeed:Awards.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_BS,  1); break;
                        }
                    }
                }
                break;

                case ModelHost_Dialogs.Buttons.Reject:
                break;
                
                case ModelHost_Dialogs.Buttons.Verify:
                break;
            }
        }

        /// <summary>
        /// Mirrors the skill-up callback for boosts: it deducts the next boost price, raises
        /// sidCurrentBoost by one, and increments the overall and per-boost award counters.
        /// </summary>
        void OnButtonDialogBoostUp(ModelHost_Dialogs.Buttons button)
        {
            switch (button)
            {
                case ModelHost_Dialogs.Buttons.Accept:
                {
                    var model = Heroes.currentHero;

                    if (Wallet.sidCashCoins.value >= model.boostNextPriceCoins)
                    {
                        Wallet.sidCashCoins.DecValue(model.boostNextPriceCoins);

                        model.sidCurrentBoost.IncValue(1);

                        Awards.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_All, 1);
                
                        switch(model.boost)
                        {
                            case Enum_Boosts.ArmyArmor:    Awards.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_AA,  1); break;
                            case Enum_Boosts.ArmyPower:    Awards.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_AP,  1); break;
                            case Enum_Boosts.ArmySpeed:    Awards.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_AS,  1); break;
                            case Enum_Boosts.BuildingArmor:Awards.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_BA,  1); break;
                            case Enum_Boosts.BuildingPower:Awards.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_BP,  1); break;
                            case Enum_Boosts.BuildingSpeed:Awards.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_BS,  1); break;
                        }
                    }
                }
                break;

                case ModelHost_Dialogs.Buttons.Reject:
                break;

                case ModelHost_Dialogs.Buttons.Verify:
                break;
            }
        }

        /// <summary>
        /// Accepting the no-money dialog opens the products layout; any other button just closes
        /// it.
        /// </summary>
        void OnButtonNoMoney(ModelHost_Dialogs.Buttons button)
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
        /// The panel is visible only on the Campaign_Heroes layout and is hidden on every other
        /// one.
        /// </summary>
        void OnSwitchLayout(Layout_Name layout)
        {
            switch (layout)
            {
                case Layout_Name.Campaign_Heroes: view.Show(); break;
                default:                          view.Hide(); break;
            }
        }

        void Update()
        {
            if (view.scrollView && view.scrollBar && _wrapContent)
            {
                // Total width of all items, e.g. an itemSize of 200 and 5 heroes give 1000.
                float contentWidth = _wrapContent.itemSize * _itemListCount;
                // Scrolling left moves the view to negative x, so the sign is flipped; with the
                // width above, x = -300 gives 0.3.
                float value        = -view.scrollView.transform.localPosition.x / contentWidth;

                // Wraps the value into the range 0 to 1. For example, x = 300 gives -0.3, which
                // becomes 1 + (-0.3) = 0.7, and x = -1200 gives 1.2, which wraps to 0.2. An offset
                // of exactly +1000 gives -1, which lands on 1, not 0.
                if (value >= 0) value %= 1;
                else value = 1 + (value % 1);

                view.scrollBar.value = value;
            }
        }
    }
}
