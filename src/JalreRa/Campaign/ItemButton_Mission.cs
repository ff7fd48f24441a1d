/*
 * A mission button on the campaign map. It places itself at the mission model's point, shows the
 * mission number, and forwards clicks and toggle changes to callbacks set by its owner. Its
 * visibility and sprite follow the model's availability and difficulty on every change.
 */
using System;
using UnityEngine;

namespace MiroLor.JalreRa.Campaign
{
    public class ItemButton_Mission : Item<ModelItem_Mission>
    {
        public UISprite sprite = null;
        public UIButton button = null;
        public UIToggle toggle = null;
        public UILabel label = null;

        public Action<ModelItem_Mission> onClickButton = null;
        public Action<ModelItem_Mission, bool> onChangeToggle = null;

        public string spriteName
        {
            set
            {
                if (sprite)
                {
                    sprite.spriteName = value;
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // The model y is negated for the UI's upward y axis, so a point of (100, 40) is placed
            // at local (100, -40).
            transform.localPosition = new Vector2(_model.point.x, -_model.point.y);
            label.text = _model.num.ToString();
            if (button)
            {
                button.onClick.Add(new EventDelegate(this, "OnClickButton"));
            }
            if (toggle)
            {
                // The current mission is preselected before the listener is added, so this initial
                // selection does not reach onChangeToggle.
                if (Common.Missions.currMissionNum == _model.num)
                {
                    toggle.value = true;
                }

                toggle.onChange.Add(new EventDelegate(this, "OnChangeToggle"));
            }
        }

        /// <summary>
        /// Clear removes every delegate on these controls, not only the ones added in OnInit.
        /// </summary>
        protected override void OnFree()
        {
            base.OnFree();

            if (button)
            {
                button.onClick.Clear();
            }
            if (toggle)
            {
                toggle.onChange.Clear();
            }
        }

        protected override void OnChange()
        {
            base.OnChange();

            // The button is hidden whenever availability is 0 or below.
            NGUITools.SetActiveSelf(gameObject, _model.sidAvailability.value > 0);

            spriteName = _model.nextSpriteDifficultyName;
        }

        private void OnClickButton()
        {
            if (onClickButton != null)
            {
                onClickButton(_model);
            }
        }

        private void OnChangeToggle()
        {
            if (onChangeToggle != null)
            {
                onChangeToggle(_model, UIToggle.current.value);
            }
        }
    }
}
