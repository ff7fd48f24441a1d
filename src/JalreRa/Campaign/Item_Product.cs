/*
 * A store entry. It shows a product's header, description and icon, and forwards Buy clicks to the
 * owner's callback with its model. Once the product is purchased, it deactivates itself and asks
 * the enclosing wrap content to re-sort and re-lay out the remaining entries.
 */
using System;
using UnityEngine;

namespace MiroLor.JalreRa.Campaign
{
    public class Item_Product : Item<ModelItem_Product>
    {
        public UILabel labelHeader = null;
        public UILabel labelDescription = null;
        public UISprite spriteProduct = null;
        public UIButton buttonBuy = null;

        public Action<ModelItem_Product> onClickButtonBuy = null;

        public string headerText
        {
            set
            {
                if (labelHeader)
                {
                    labelHeader.text = value;
                }
            }
        }
        public string descriptionText
        {
            set
            {
                if (labelDescription)
                {
                    labelDescription.text = value;
                }
            }
        }
        public string productSpriteName
        {
            set
            {
                if (spriteProduct)
                {
                    spriteProduct.spriteName = value;

                    // GetComponentsInChildren includes spriteProduct itself and inactive children.
                    // Every sprite under it therefore ends up with the same sprite name.
                    UISprite[] childSprites = spriteProduct.GetComponentsInChildren<UISprite>(true);
                    foreach (UISprite child in childSprites)
                    {
                        child.spriteName = value;
                    }
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (buttonBuy)
            {
                buttonBuy.onClick.Clear();
                // Clearing before adding keeps a repeated Init from firing the purchase callback
                // twice per click.
                buttonBuy.onClick.Add(new EventDelegate(this, "OnClickButtonBuy"));
            }
        }

        protected override void OnFree()
        {
            base.OnFree();

            if (buttonBuy)
            {
                buttonBuy.onClick.Clear();
            }
        }

        protected override void OnChange()
        {
            base.OnChange();

            headerText = _model.headerText;
            descriptionText = _model.descriptionText;
            productSpriteName = _model.spriteIconName;

            // A purchased product is deactivated rather than destroyed, so a later change to the
            // model can show it again.
            NGUITools.SetActive(gameObject, !_model.purchased);

            UIWrapContent wrapContent = NGUITools.FindInParents<UIWrapContent>(gameObject);
            if (wrapContent)
            {
                // The entries are sorted first so that WrapContent lays them out in their current
                // order, which now excludes the deactivated entry.
                wrapContent.SortBasedOnScrollMovement();
                wrapContent.WrapContent();
            }
        }

        private void OnClickButtonBuy()
        {
            if (onClickButtonBuy != null)
            {
                onClickButtonBuy(_model);
            }
        }
    }
}
