using System;

namespace MiroLor.JalreRa
{
    /// <summary>
    /// Asks the dialog box to show the dialog held by ModelHost_Dialogs; the flags say which of the
    /// accept, reject and verify buttons it shows.
    /// </summary>
    public class Signal_ShowDialog
    {
        private static Signal_ShowDialog _instance;

        public Action<bool, bool, bool> Listener;

        public static Signal_ShowDialog instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Signal_ShowDialog();
                    ShadowDebug.Log("Signal_ShowDialog::instance was created");
                }
                return _instance;
            }
        }

        public void Dispatch(bool accept, bool reject, bool verify)
        {
            if (Listener != null) Listener(accept, reject, verify);
        }
    }
}
