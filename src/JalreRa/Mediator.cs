/*
 * Base of every mediator: View.Bind adds it to the view's object, sets its view and calls Bind,
 * after which Unity's Start and OnDestroy drive the remaining hooks. Subclasses override the hooks
 * and reach the shared models through the static properties.
 */
using UnityEngine;

namespace MiroLor.JalreRa
{
    /// <summary>
    /// Drives one view: OnBind runs as it is bound, OnInit before its first frame, OnFree when its
    /// object goes (before the view's own OnFree). It reaches the shared models and services by
    /// their plain names.
    /// </summary>
    public class Mediator<TVIEW> : MonoBehaviour where TVIEW : View<TVIEW>
    {
        /// <summary>
        /// Set by View.Bind before Bind runs, so OnBind and every later hook can use it.
        /// </summary>
        public TVIEW view;

        internal void Bind()
        {
            OnBind();
        }

        protected virtual void OnBind()
        {
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnFree()
        {
        }

        private void Start()
        {
            // Unity calls Start before the object's first frame, and Bind has already run from
            // View.Bind, so OnInit comes after OnBind.
            OnInit();
        }

        private void OnDestroy()
        {
            OnFree();
            // Unity's bool test is false for an unset or destroyed view, so view.OnFree is skipped
            // then.
            if (view) view.OnFree();
        }

        /// <summary>
        /// Each property reads its source on every access and caches nothing.
        /// </summary>
        protected static Command_SwitchLayout SwitchLayout { get { return Common.SwitchLayout; } }
        protected static Model_Options Options { get { return Common.Options; } }
        protected static Model_Wallet Wallet { get { return Common.Wallet; } }
        protected static ModelHost_Missions Missions { get { return Common.Missions; } }
        protected static ModelHost_Heroes Heroes { get { return Common.Heroes; } }
        protected static ModelHost_Dialogs Dialogs { get { return Common.Dialogs; } }
        protected static Signal_ShowDialog ShowDialog { get { return Common.ShowDialog; } }
        protected static ModelHost_Awards Awards { get { return MiroLor.Awards; } }
        protected static ModelHost_Products Products { get { return MiroLor.Products; } }
        protected static IServiceStore Store { get { return MiroLor.Store; } }
        protected static IServiceCloud Cloud { get { return MiroLor.Cloud; } }
        protected static Signal<bool> internetStatus { get { return MiroLor.internetStatus; } }
        protected static bool internetPossiblyAvailable { get { return MiroLor.internetPossiblyAvailable; } }
        protected static Gameplay.Model_Level Level { get { return Gameplay.Gameplay.Level; } }
    }
}
