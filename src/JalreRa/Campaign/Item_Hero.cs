/*
 * A hero card. On init it loads a 3D model prefab chosen by the hero's name under the model widget
 * and fills the static texts and colors. It also wires the skill and boost upgrade buttons to
 * callbacks set by the owner. On each model change it rewrites the skill and boost names with
 * their current parameters, levels and prices. When a track is at its maximum, its price shows "-"
 * and its button is disabled.
 */
using System;
using UnityEngine;

namespace MiroLor.JalreRa.Campaign
{
    public class Item_Hero : Item<ModelItem_Hero>
    {
        public UIWidget widgetModel = null;
        public UILabel labelHeader = null;
        public UILabel labelSkillName = null;
        public UILabel labelBoostName = null;
        public UILabel labelSkillLevel = null;
        public UILabel labelBoostLevel = null;
        public UILabel labelSkillPrice = null;
        public UILabel labelBoostPrice = null;
        public UISprite spriteSkill = null;
        public UISprite spriteBoost = null;
        public UIButton buttonSkillUp = null;
        public UIButton buttonBoostUp = null;

        public Action<ModelItem_Hero> onClickButtonSkillUp = null;
        public Action<ModelItem_Hero> onClickButtonBoostUp = null;

        /// <summary>
        /// The same color goes to all seven labels, and any label that is not assigned is skipped.
        /// </summary>
        public Color colorHero
        {
            set
            {
                if (labelHeader)
                {
                    labelHeader.color = value;
                }
                if (labelSkillName)
                {
                    labelSkillName.color = value;
                }
                if (labelBoostName)
                {
                    labelBoostName.color = value;
                }
                if (labelSkillLevel)
                {
                    labelSkillLevel.color = value;
                }
                if (labelBoostLevel)
                {
                    labelBoostLevel.color = value;
                }
                if (labelSkillPrice)
                {
                    labelSkillPrice.color = value;
                }
                if (labelBoostPrice)
                {
                    labelBoostPrice.color = value;
                }
            }
        }
        public string headerText
        {
            set
            {
                if(labelHeader)
                {
                    labelHeader.text = value;
                }
            }
        }
        public string skillLevelText
        {
            set
            {
                if (labelSkillLevel)
                {
                    labelSkillLevel.text = value;
                }
            }
        }
        public string boostLevelText
        {
            set
            {
                if (labelBoostLevel)
                {
                    labelBoostLevel.text = value;
                }
            }
        }
        public string skillPriceText
        {
            set
            {
                if (labelSkillPrice)
                {
                    labelSkillPrice.text = value;
                }
            }
        }
        public string boostPriceText
        {
            set
            {
                if (labelBoostPrice)
                {
                    labelBoostPrice.text = value;
                }
            }
        }
        public string skillName
        {
            set
            {
                if (labelSkillName)
                {
                    labelSkillName.text = value;
                }
            }
        }
        public string boostName
        {
            set
            {
                if (labelBoostName)
                {
                    labelBoostName.text = value;
                }
            }
        }
        public string skillSpriteName
        {
            set
            {
                if (spriteSkill)
                {
                    spriteSkill.spriteName = value;
                }
            }
        }
        public string boostSpriteName
        {
            set
            {
                if (spriteBoost)
                {
                    spriteBoost.spriteName = value;
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (widgetModel)
            {
                // The path has no separator before the name, so a hero named X loads
                // "Prefabs/Item_ModelX". If no prefab exists at that path, nothing is added.
                GameObject prefabItem_Model = Resources.Load<GameObject>("Prefabs/Item_Model" + _model.name);
                if (prefabItem_Model)
                {
                    GameObject go = NGUITools.AddChild(widgetModel.gameObject, prefabItem_Model);
                    go.name = "Item_" + "Model";
                    // The instance is offset by -90 in y and -100 in z and turned 180 degrees
                    // about y.
                    go.transform.localPosition = new Vector3(0.0f, -90f, -100.0f);
                    go.transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);

                    SkinnedMeshRenderer[] smr = go.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                    // Skinned meshes do not take part in NGUI's widget draw order. Each one is
                    // given a sorting order 10 above the enclosing panel's, so it draws over that
                    // panel's widgets.
                    UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
                    foreach (SkinnedMeshRenderer meshRenderer in smr)
                    {
                        meshRenderer.sortingOrder = panel.sortingOrder + 10;
                    }
                }
            }
            colorHero = _model.color;
            headerText = _model.title;
            // These plain headers are overwritten in OnChange, which adds the current parameters
            // to them.
            skillName = _model.skillHeader;
            boostName = _model.boostHeader;
            skillSpriteName = _model.skillSpriteName;
            boostSpriteName = _model.boostSpriteName;
            if (buttonSkillUp)
            {
                // Clearing before adding keeps a repeated Init from stacking a second handler. It
                // also drops any other delegates on the button.
                buttonSkillUp.onClick.Clear();
                buttonSkillUp.onClick.Add(new EventDelegate(this, "OnClickButtonSkillUp"));
            }
            if (buttonBoostUp)
            {
                buttonBoostUp.onClick.Clear();
                buttonBoostUp.onClick.Add(new EventDelegate(this, "OnClickButtonBoostUp"));
            }
        }

        protected override void OnFree()
        {
            base.OnFree();

            if (buttonSkillUp)
            {
                buttonSkillUp.onClick.Clear();
            }
            if (buttonBoostUp)
            {
                buttonBoostUp.onClick.Clear();
            }
        }
        protected override void OnChange()
        {
            base.OnChange();

            // The result is two lines: the header, a colon, then the current parameters below it.
            skillName = string.Format("{0}:\n{1}", _model.skillHeader, _model.skillCurrParams);
            boostName = string.Format("{0}:\n{1}", _model.boostHeader, _model.boostCurrParams);
            skillLevelText = _model.skillLevelHeader;
            boostLevelText = _model.boostLevelHeader;
            // A maxed track shows "-" instead of a price, and its button below is disabled to
            // match.
            skillPriceText = _model.IsSkillMax() ? "-" : _model.skillPriceParams;
            boostPriceText = _model.IsBoostMax() ? "-" : _model.boostPriceParams;
            buttonSkillUp.isEnabled = !_model.IsSkillMax();
            buttonBoostUp.isEnabled = !_model.IsBoostMax();
        }

        /// <summary>
        /// The click is forwarded with this card's model, and nothing happens if no callback is
        /// set.
        /// </summary>
        private void OnClickButtonSkillUp()
        {
            if (onClickButtonSkillUp != null)
            {
                onClickButtonSkillUp(_model);
            }
        }

        private void OnClickButtonBoostUp()
        {
            if (onClickButtonBoostUp != null)
            {
                onClickButtonBoostUp(_model);
            }
        }
    }
}
