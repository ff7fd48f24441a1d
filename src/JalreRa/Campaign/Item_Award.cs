/*
 * An award entry in the awards list. On each change it copies icons, texts and progress from the
 * award model, and greys the level icons above the reached level. While the item is initialised,
 * the model's reward-complete event is routed to the shared Common.PurchaseProduct.Execute.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Campaign
{
    public class Item_Award : Item<ModelItem_Award>
    {
        public UISprite iconAward = null;
        public UISprite iconDifficulty = null;
        public UISprite iconLevel1 = null;
        public UISprite iconLevel2 = null;
        public UISprite iconLevel3 = null;
        public UISprite iconLevel4 = null;
        public UISprite iconLevel5 = null;
        public UILabel labelHeader = null;
        public UILabel labelReward = null;
        public UILabel labelDescription = null;
        public UISlider sliderLevelProgress = null;

        public string iconAwardName
        {
            set
            {
                if (iconAward)
                {
                    iconAward.spriteName = value;
                }
            }
        }
        public string iconDifficultyName
        {
            set
            {
                if (iconDifficulty)
                {
                    iconDifficulty.spriteName = value;
                }
            }
        }
        public string header
        {
            set
            {
                if (labelHeader)
                {
                    labelHeader.text = value;
                }
            }
        }
        public string reward
        {
            set
            {
                if (labelReward)
                {
                    labelReward.text = value;
                }
            }
        }
        public string description
        {
            set
            {
                if (labelDescription)
                {
                    labelDescription.text = value;
                }
            }
        }
        public float sliderLevelProgressValue
        {
            set
            {
                if (sliderLevelProgress)
                {
                    sliderLevelProgress.value = value;
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // The subscription must be paired with the removal in OnFree. Otherwise the model
            // keeps invoking the command after the item is gone, and a second Init without Free
            // would subscribe it twice.
            _model.onRewardProgressComplete += Common.PurchaseProduct.Execute;
        }

        protected override void OnFree()
        {
            base.OnFree();

            _model.onRewardProgressComplete -= Common.PurchaseProduct.Execute;
        }

        protected override void OnChange()
        {
            base.OnChange();

            iconAwardName = _model.iconName;
            iconDifficultyName = _model.iconDifficulty;
            // Each icon is white once the level reaches its index. At level 3, icons 1 to 3 are
            // white and icons 4 and 5 are gray.
            iconLevel1.color = _model.level >= 1 ? Color.white : Color.gray;
            iconLevel2.color = _model.level >= 2 ? Color.white : Color.gray;
            iconLevel3.color = _model.level >= 3 ? Color.white : Color.gray;
            iconLevel4.color = _model.level >= 4 ? Color.white : Color.gray;
            iconLevel5.color = _model.level >= 5 ? Color.white : Color.gray;
            header = _model.headerText;
            reward = _model.stringCurrentReward;
            description = _model.descriptionText;
            // The model's percentage is scaled to the slider's 0 to 1 range, so 75 becomes 0.75.
            sliderLevelProgressValue = _model.levelPercentCompleted * 0.01f;
        }

        private void OnClickTest(GameObject go)
        {
            if (_model != null)
            {
                // The counter is increased by one fifteenth of the model's finish value.
                _model.IncCounter(_model.finish / 15);
            }
        }
    }
}
