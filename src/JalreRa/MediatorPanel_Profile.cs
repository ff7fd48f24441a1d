/*
 * Runs the profile panel. On bind it hooks the reset and restore buttons, the view's
 * animation-start event, layout switching, the Cloud authentication event and the lock widget, and
 * OnFree removes the same hooks. The player ID shown comes from one of two places: the Cloud
 * authentication callback, or, when the show animation reports state 1, the GameSparks platform
 * user id, provided GameSparks and the social service are both authenticated. Reset asks for
 * confirmation in a dialog; accepting restores default player prefs and reloads the Campaign
 * scene. Update polls GameSparks every frame to decide which of the two buttons is enabled.
 */
using UnityEngine;
using GameSparks.Core;
using UnityEngine.SceneManagement;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using GameSparks.RT;
using GameSparks.Api.Responses;

namespace MiroLor.JalreRa
{
    public class MediatorPanel_Profile : Mediator_Panel<ViewPanel_Profile>
    {
        public MediatorPanel_Profile() : base()
        {
        }

        protected override void OnBind()
        {
            base.OnBind();

            SetDelegate(view.buttonReset, "OnClickButtonReset");
            SetDelegate(view.buttonRestore, "OnClickButtonRestore");

            view.onStartAnimationClip += OnStartShow;

            Common.SwitchLayout.onSwitchLayout += OnSwitchLayout;

            Cloud.onAuthenticate += OnAuthenticateServer;

            if (view.widgetLock)
                UIEventListener.Get(view.widgetLock).onClick += OnClickLock;
        }

        protected override void OnFree()
        {
            base.OnFree();

            DelDelegate(view.buttonReset);
            DelDelegate(view.buttonRestore);

            view.onStartAnimationClip -= OnStartShow;

            Common.SwitchLayout.onSwitchLayout -= OnSwitchLayout;

            Cloud.onAuthenticate -= OnAuthenticateServer;

            if (view.widgetLock)
                UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
        }

        private void OnAuthenticateServer(string name)
        {
            // The name passed in by the event is shown as the ID. The label text is always the
            // fixed string below.
            view.playerID = name;
            view.playerDisplayName = "Player ID";
        }

        private void OnClickLock(GameObject go)
        {
            Common.SwitchLayout.ShowMain();
        }

        private void OnClickButtonRestore()
        {
            // Only starts authentication. The displayed ID is updated later, when Cloud raises
            // onAuthenticate and OnAuthenticateServer runs.
            MiroLor.Cloud.Authentication();
        }

        private void OnClickButtonReset()
        {
            // The dialog is set up on the shared Common.Dialogs model before the dispatch that
            // shows it. onButton sends the player's answer to OnCallbackDialogGameReset.
            Common.Dialogs.header = Localization.Get("DialogBox_Header_GameProgressReset");
            Common.Dialogs.message = Localization.Get("DialogBox_Message_GameProgressReset");
            Common.Dialogs.mainColor = ShadowPalette.White;
            Common.Dialogs.iconName = "Button_Restart";
            Common.Dialogs.onButton = OnCallbackDialogGameReset;
            Common.Dialogs.nextLayout = Layout_Name.Campaign_Map;
            Common.ShowDialog.Dispatch(true, true, false);

            // The profile panel hides while the confirmation dialog is showing.
            view.Hide();
        }

        private void OnCallbackDialogGameReset(ModelHost_Dialogs.Buttons button)
        {
            switch (button)
            {
                case ModelHost_Dialogs.Buttons.Accept:
                    {
                        // Default prefs are restored first and then the Campaign scene is
                        // reloaded. Choosing Reject changes nothing.
                        MiroLor.Cloud.DefPlayerPrefs();

                        SceneManager.LoadScene("Campaign");

                        break;
                    }
                case ModelHost_Dialogs.Buttons.Reject:
                    {
                        break;
                    }
            }
        }

        private void OnClickButtonSignIn()
        {
            if (view.toggleSignIn)
            {
                ShadowDebug.Log("!AUTH! " + view.email);
            }
        }

        private void OnClickButtonSignUp()
        {
            if (view.toggleSignUp)
            {
            }
        }

        private void OnStartShow(int state)
        {
            switch (state)
            {
                case 1:
                    {
                        // Only animation state 1 fills the ID. Other states leave the current
                        // values as they are.
                        if (GS.Available && GS.Authenticated && MiroLor.Social.isAuthenticated)
                        {
                            view.playerID = GS.GSPlatform.UserId;
                            view.playerDisplayName = "Player ID";
                        }

                        break;
                    }
            }
        }

        private void OnSwitchLayout(Layout_Name layout)
        {
            switch (layout)
            {
                case Layout_Name.Common_Profile:
                    {
                        view.Show();
                        break;
                    }

                default:
                    {
                        view.Hide();
                        break;
                    }
            }
        }

        private void Update()
        {
            // The two states never hold at once. Reset needs an authenticated session and restore
            // needs an unauthenticated one, and when GameSparks is unavailable both buttons are
            // disabled.
            var resetState = GS.Available && GS.Authenticated;

            // isEnabled is written only when the value changes, not on every frame.
            if (view.buttonReset.isEnabled != resetState)
                view.buttonReset.isEnabled = resetState;

            var restoreState = GS.Available && !GS.Authenticated;

            if (view.buttonRestore.isEnabled != restoreState)
                view.buttonRestore.isEnabled = restoreState;
        }
    }
}
