namespace MiroLor.JalreRa
{
    /// <summary>
    /// A note of up to three icons, each with a text given as a localization key; an absent field
    /// gives an empty string.
    /// </summary>
    public class ModelItem_Note : ModelItem<ModelItem_Note>
    {
        public override void FromJSON(JSONObject jo)
        {
            base.FromJSON(jo);

            icon1 = GetString(jo, "Icon1");
            icon2 = GetString(jo, "Icon2");
            icon3 = GetString(jo, "Icon3");

            descText1 = GetText(jo, "Text1");
            descText2 = GetText(jo, "Text2");
            descText3 = GetText(jo, "Text3");
        }

        public string icon1 { get; private set; }
        public string icon2 { get; private set; }
        public string icon3 { get; private set; }

        public string descText1 { get; private set; }
        public string descText2 { get; private set; }
        public string descText3 { get; private set; }

        private static string GetString(JSONObject jo, string key)
        {
            JSONObject field = jo[key];

            return field != null && field.IsString ? field.str : string.Empty;
        }

        private static string GetText(JSONObject jo, string key)
        {
            string text = GetString(jo, key);

            return text.Length > 0 ? Localization.Get(text) : text;
        }
    }
}
