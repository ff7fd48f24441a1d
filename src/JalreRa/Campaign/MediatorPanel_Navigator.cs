/*
 * Runs the campaign navigation bar. It routes each button to a layout switch, a scene load or a
 * dialog. It also keeps music and sound volume, coin and star counts, the mission info text and
 * the shop buttons in step with events from Options, Wallet, Missions and the internet status.
 * OnBind subscribes and pushes the initial values, and OnFree removes the same subscriptions and
 * button delegates. The exit button and the Escape key both open the same quit confirmation. The
 * play button uses the same mission 22 gate as the map panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MiroLor.JalreRa.Campaign
{
    public class MediatorPanel_Navigator : Mediator_Panel <ViewPanel_Navigator>
    {
        protected override void OnBind()
        {
            base.OnBind();

            SwitchLayout.onSwitchLayout    += OnSwitchLayout;

            Options.onChange               += OnChangeOptions;
            Wallet.onChange                += OnChangeWallet;
            Missions.onChangeCurrentMission += OnChangeCurrentMission;

            internetStatus.Listener        += OnChangeInternetStatus;

            // Each string names a handler method in this class, so renaming a handler means
            // changing its string too.
            SetDelegate(view.buttonInfo, "OnClickButtonInfo");
            SetDelegate(view.buttonShopOn, "OnClickButtonShopOn");
            SetDelegate(view.buttonShopOff, "OnClickButtonShopOff");
            SetDelegate(view.buttonExit, "OnClickButtonExit");
            SetDelegate(view.buttonHeroes, "OnClickButtonHeroes");
            SetDelegate(view.buttonMap, "OnClickButtonMap");
            SetDelegate(view.buttonPlay, "OnClickButtonPlay");
            SetDelegate(view.buttonAwards, "OnClickButtonAwards");
            SetDelegate(view.buttonOptions, "OnClickButtonOptions");
            SetDelegate(view.buttonAuthors, "OnClickButtonAuthors");
            SetDelegate(view.buttonProfile, "OnClickButtonProfile");
            SetDelegate(view.buttonMultiplayer, "OnClickButtonMultiplayer");
            
            if (view.audioSourceMusic)
            {
                // Exempts the music source from AudioListener.volume, so the music setting and the
                // sound setting work independently.
                view.audioSourceMusic.ignoreListenerVolume = true;
                view.audioSourceMusic.volume = Options.musicVolume.value;
            }

            AudioListener.volume = Options.soundVolume.value;

            view.itemWalletCurrencyCoins.cash = Wallet.sidCashCoins.value;
            view.itemWalletCurrencyStars.cash = Wallet.sidCashStars.value;

            // Applies the current connectivity once at bind time instead of waiting for the next
            // status event.
            OnChangeInternetStatus(internetPossiblyAvailable);

            NGUITools.SetActiveSelf(view.buttonExit.gameObject, false);
            
            view.buttonMultiplayer.gameObject.SetActive(false);
        }

        protected override void OnFree()
        {
            base.OnFree();

            SwitchLayout.onSwitchLayout    -= OnSwitchLayout;
            
            Options.onChange               -= OnChangeOptions;
            Wallet.onChange                -= OnChangeWallet;
            Missions.onChangeCurrentMission -= OnChangeCurrentMission;

            internetStatus.Listener        -= OnChangeInternetStatus;

            DelDelegate(view.buttonInfo);
            DelDelegate(view.buttonShopOn);
            DelDelegate(view.buttonShopOff);
            DelDelegate(view.buttonExit);
            DelDelegate(view.buttonHeroes);
            DelDelegate(view.buttonMap);
            DelDelegate(view.buttonPlay);
            DelDelegate(view.buttonAwards);
            DelDelegate(view.buttonOptions);
            DelDelegate(view.buttonAuthors);
            DelDelegate(view.buttonProfile);
            DelDelegate(view.buttonMultiplayer);
        }

        /// <summary>
        /// Any options change reapplies both volumes; the music part is skipped when there is no
        /// music source.
        /// </summary>
        void OnChangeOptions()
        {
            if (view.audioSourceMusic)
                view.audioSourceMusic.volume = Options.musicVolume.value;
            AudioListener.volume         = Options.soundVolume.value;
        }

        void OnChangeWallet()
        {
            view.itemWalletCurrencyCoins.cash = Wallet.sidCashCoins.value;
            view.itemWalletCurrencyStars.cash = Wallet.sidCashStars.value;
        }

        /// <summary>
        /// Builds text such as "#5 - title : status" from the mission, followed by a second line
        /// with the reward text.
        /// </summary>
        void OnChangeCurrentMission(ModelItem_Mission model)
        {
            var levelTitle = model.nextDifficultyTitle;
            var levelStatus = model.lastMissionStatus;

            view.itemMissionInfo.infoText = string.Format(
                "#{0} - {1} : {2}\n{3}", model.num, levelTitle, levelStatus, model.formatItemMissionReward);
        }

        /// <summary>
        /// Fills the shared Dialogs settings for the quit confirmation, shows it, and switches to
        /// the Gameplay_Navigator layout; the dialog's nextLayout is Campaign_Map.
        /// </summary>
        void OnClickButtonExit()
        {
            Dialogs.header      = Localization.Get("DialogBox_Header_GameExit");
            Dialogs.message     = Localization.Get("DialogBox_Message_GameExit");
            Dialogs.mainColor   = ShadowPalette.White;
            Dialogs.iconName    = "Button_Login";
            Dialogs.onButton    = OnCallbackDialogGameExit;
            Dialogs.nextLayout  = Layout_Name.Campaign_Map;

            ShowDialog.Dispatch(true, true, false);
            SwitchLayout.Show(Layout_Name.Gameplay_Navigator);
        }

        void OnClickButtonInfo()
        {
            SwitchLayout.Show(Layout_Name.Common_Notes);
        }

        void OnClickButtonShopOn()
        {
            SwitchLayout.Show(Layout_Name.Campaign_Products);
        }

        void OnClickButtonShopOff()
        {
        }

        void OnClickButtonHeroes()
        {
            SwitchLayout.Show(Layout_Name.Campaign_Heroes);
        }

        void OnClickButtonMap()
        {
            SwitchLayout.Show(Layout_Name.Campaign_Map);
        }

        /// <summary>
        /// Mission 22 with Wallet.sidLevelPack1 at 0 shows the level pack offer and switches to
        /// Campaign_Navigator; any other case loads the Gameplay scene.
        /// </summary>
        void OnClickButtonPlay()
        {
            if (Wallet.sidLevelPack1.value == 0 && Missions.currMissionNum == 22)
            {
                Dialogs.header     = Localization.Get("DialogBox_Header_LevelPack_1");
                Dialogs.message    = Localization.Get("DialogBox_Message_LevelPack_1");
                Dialogs.mainColor  = ShadowPalette.White;
                Dialogs.iconName   = "Button_CoinsPack_4";
                Dialogs.onButton   = OnButtonDialogLevelPack1;
                Dialogs.nextLayout = Layout_Name.Campaign_Map;

                ShowDialog.Dispatch(true, true, false);

                SwitchLayout.Show(Layout_Name.Campaign_Navigator);
            }
            else
            {
                SceneManager.LoadScene("Gameplay");
            }
        }

        void OnButtonDialogLevelPack1(ModelHost_Dialogs.Buttons button)
        {
            switch (button)
            {
                case ModelHost_Dialogs.Buttons.Accept:
                    SwitchLayout.Show(Layout_Name.Campaign_Products);
                break;

                case ModelHost_Dialogs.Buttons.Reject:
                break;
            }
        }

        void OnClickButtonAwards()
        {
            SwitchLayout.Show(Layout_Name.Campaign_Awards);
        }

        void OnClickButtonOptions()
        {
            SwitchLayout.Show(Layout_Name.Common_Options);
        }

        void OnClickButtonAuthors()
        {
            SwitchLayout.Show(Layout_Name.Campaign_Authors);
        }

        void OnClickButtonProfile()
        {
            SwitchLayout.Show(Layout_Name.Common_Profile);
        }

        void OnClickButtonMultiplayer()
        {
            SceneManager.LoadScene("Multiplayer");
        }

        /// <summary>
        /// Exactly one of the two shop buttons is active at a time. The offline one is also
        /// disabled, so it cannot be pressed.
        /// </summary>
        void OnChangeInternetStatus(bool online)
        {
            if (online)
            {
                NGUITools.SetActiveSelf(view.buttonShopOn.gameObject, true);
                NGUITools.SetActiveSelf(view.buttonShopOff.gameObject, false);
            }
            else
            {
                NGUITools.SetActiveSelf(view.buttonShopOn.gameObject, false);
                NGUITools.SetActiveSelf(view.buttonShopOff.gameObject, true);
                view.buttonShopOff.isEnabled = false;
            }
        }

        /// <summary>
        /// The play button appears only on the map layout; every other layout shows the map button
        /// in its place.
        /// </summary>
        void OnSwitchLayout(Layout_Name layout)
        {
            switch (layout)
            {
                case Layout_Name.Campaign_Map:
                    NGUITools.SetActiveSelf(view.buttonPlay.gameObject, true);
                    NGUITools.SetActiveSelf(view.buttonMap.gameObject,  false);
                break;

                default:
                    NGUITools.SetActiveSelf(view.buttonPlay.gameObject, false);
                    NGUITools.SetActiveSelf(view.buttonMap.gameObject,  true);
                break;
            }
        }

        /// <summary>
        /// Accept quits the application; Reject just closes the dialog.
        /// </summary>
        void OnCallbackDialogGameExit(ModelHost_Dialogs.Buttons button)
        {
            switch (button)
            {
                case ModelHost_Dialogs.Buttons.Accept:
                    Application.Quit();
                break;

                case ModelHost_Dialogs.Buttons.Reject:
                break;
            }
        }

        /// <summary>
        /// Escape opens the same quit dialog as the exit button, with the same settings.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Dialogs.header      = Localization.Get("DialogBox_Header_GameExit");
                Dialogs.message     = Localization.Get("DialogBox_Message_GameExit");
                Dialogs.mainColor   = ShadowPalette.White;
                Dialogs.iconName    = "Button_Login";
                Dialogs.onButton    = OnCallbackDialogGameExit;
                Dialogs.nextLayout  = Layout_Name.Campaign_Map;

                ShowDialog.Dispatch(true, true, false);
                SwitchLayout.Show(Layout_Name.Gameplay_Navigator);
            }
        }
    }
}
