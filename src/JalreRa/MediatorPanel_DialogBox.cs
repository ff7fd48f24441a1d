namespace MiroLor.JalreRa
{
    /// <summary>
    /// Dialog box: shows the dialog held by Common.Dialogs when ShowDialog is dispatched. A button
    /// hides it, switches to the dialog's next layout and then reports the button. Layout switches
    /// leave it alone, since callers switch layout right after dispatching.
    /// </summary>
    public class MediatorPanel_DialogBox : Mediator_Panel<ViewPanel_DialogBox>
    {
        private bool _accept = false;
        private bool _reject = false;
        private bool _verify = false;

        protected override void OnBind()
        {
            base.OnBind();

            SetDelegate(view.buttonAccept, "OnClickButtonAccept");
            SetDelegate(view.buttonReject, "OnClickButtonReject");
            SetDelegate(view.buttonVerify, "OnClickButtonVerify");

            view.onStartAnimationClip += OnStartAnimationClip;

            Common.ShowDialog.Listener += OnShowDialog;
        }

        protected override void OnFree()
        {
            base.OnFree();

            DelDelegate(view.buttonAccept);
            DelDelegate(view.buttonReject);
            DelDelegate(view.buttonVerify);

            view.onStartAnimationClip -= OnStartAnimationClip;

            Common.ShowDialog.Listener -= OnShowDialog;
        }

        private void OnShowDialog(bool accept, bool reject, bool verify)
        {
            _accept = accept;
            _reject = reject;
            _verify = verify;

            view.header = Common.Dialogs.header;
            view.message = Common.Dialogs.message;
            view.mainColor = Common.Dialogs.mainColor;
            view.iconName = Common.Dialogs.iconName;

            SetButtons();

            view.Show();
        }

        /// <summary>
        /// The show clip switches every child of the panel on, so the buttons are set again once
        /// it starts.
        /// </summary>
        private void OnStartAnimationClip(int state)
        {
            if (state == 1)
            {
                SetButtons();
            }
        }

        private void SetButtons()
        {
            view.accept = _accept;
            view.reject = _reject;
            view.verify = _verify;
        }

        private void OnClickButtonAccept()
        {
            OnButton(ModelHost_Dialogs.Buttons.Accept);
        }

        private void OnClickButtonReject()
        {
            OnButton(ModelHost_Dialogs.Buttons.Reject);
        }

        private void OnClickButtonVerify()
        {
            OnButton(ModelHost_Dialogs.Buttons.Verify);
        }

        /// <summary>
        /// The callback runs last, so it may switch to another layout than the dialog's next one;
        /// it is taken before the switch, in case a panel reacting to the switch sets up a new
        /// dialog.
        /// </summary>
        private void OnButton(ModelHost_Dialogs.Buttons button)
        {
            System.Action<ModelHost_Dialogs.Buttons> onButton = Common.Dialogs.onButton;

            view.Hide();

            Common.SwitchLayout.Show(Common.Dialogs.nextLayout);

            if (onButton != null)
            {
                onButton(button);
            }
        }
    }
}
