/*
 * Lazily created singleton that holds the contents of the current dialog: header, message, icon,
 * color, the layout to show next, and a button callback. FromJSON reads nothing, and ToJSON
 * returns a new, empty baked object.
 */
using UnityEngine;

namespace MiroLor.JalreRa
{
    public class ModelHost_Dialogs
    {
        public enum Buttons
        {
            Accept,
            Reject,
            Verify
        }

        private static ModelHost_Dialogs _instance;
        /// <summary>
        /// The first read creates the instance with an opaque white main color, and later reads
        /// return that same object.
        /// </summary>
        public static ModelHost_Dialogs instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ModelHost_Dialogs();
                    _instance.mainColor = new Color32(255, 255, 255, 255);

                    ShadowDebug.Log("ModelHost_Dialogs::instance was created");
                }

                return _instance;
            }
        }

        public Layout_Name nextLayout;

        public string header { get; set; }
        public string message { get; set; }
        public string iconName { get; set; }
        public Color32 mainColor { get; set; }

        /// <summary>
        /// Receives whichever of Accept, Reject or Verify the user pressed.
        /// </summary>
        public System.Action<Buttons> onButton;

        public void FromJSON(JSONObject jo)
        {
        }

        public JSONObject ToJSON()
        {
            var node = new JSONObject(JSONObject.Type.OBJECT);
            node.Bake();

            return node;
        }
    }
}
