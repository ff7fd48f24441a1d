/*
 * Gives one shared signal that carries a tutorial item; its listening and dispatching members come
 * from Signal<ModelItem_Tutorial>.
 */
namespace MiroLor.JalreRa
{
    /// <summary>
    /// Asks the tutorial panel to show one tutorial.
    /// </summary>
    public class Signal_ShowTutorial : Signal<ModelItem_Tutorial>
    {
        private static Signal_ShowTutorial _instance;

        public static Signal_ShowTutorial instance
        {
            get
            {
                // Created and logged on first read, so every caller shares one object.
                if (_instance == null)
                {
                    _instance = new Signal_ShowTutorial();
                    ShadowDebug.Log("Signal_ShowTutorial::instance was created");
                }
                return _instance;
            }
        }
    }
}
