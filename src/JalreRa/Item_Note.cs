/*
 * Note list entry that copies a note model's three icons and three texts into its sprites and
 * labels whenever the model changes. Any sprite or label left unassigned is skipped.
 */
namespace MiroLor.JalreRa
{
    public class Item_Note : Item<ModelItem_Note>
    {
        public UISprite spriteIcon1;
        public UISprite spriteIcon2;
        public UISprite spriteIcon3;

        public UILabel labelText1;
        public UILabel labelText2;
        public UILabel labelText3;

        protected override void OnChange()
        {
            base.OnChange();

            SetIcon(spriteIcon1, _model.icon1);
            SetIcon(spriteIcon2, _model.icon2);
            SetIcon(spriteIcon3, _model.icon3);

            SetText(labelText1, _model.descText1);
            SetText(labelText2, _model.descText2);
            SetText(labelText3, _model.descText3);
        }

        private void SetIcon(UISprite sprite, string icon)
        {
            // Unity's bool conversion also treats a destroyed sprite as absent.
            if (sprite)
                sprite.spriteName = icon;
        }

        private void SetText(UILabel label, string text)
        {
            if (label)
                label.text = text;
        }
    }
}
