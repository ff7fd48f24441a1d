namespace MiroLor.JalreRa
{
    /// <summary>
    /// A tutorial pop-up: the animator state it plays and its text; whether it was seen is stored
    /// server-side per tutorial name.
    /// </summary>
    public class ModelItem_Tutorial : ModelItem<ModelItem_Tutorial>
    {
        public enum Prefs
        {
            Completed
        }

        public ServerIData sidCompleted;

        public override void FromJSON(JSONObject jo)
        {
            base.FromJSON(jo);

            animationName = jo["Animation"].str;
            stringText = Localization.Get("TutorialText_" + name);

            sidCompleted = new ServerIData(this, name + "." + Prefs.Completed, 0);
        }

        public string animationName { get; private set; }

        public string stringText { get; private set; }
    }
}
