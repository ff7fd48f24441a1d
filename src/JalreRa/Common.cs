/*
 * Static service locator for the game. Binding creates the shared framework instances and then
 * caches the singletons for players, options, wallet, dialogs, content hosts, commands and
 * signals. Every property below stays null until Binding has run. ContextView_Common.OnBinding
 * calls it during Awake, before any launch logic.
 */
using System;
using UnityEngine;
using MiroLor.BlitzFramework;

namespace MiroLor.JalreRa
{
    public static class Common
    {
        public enum Version
        {
            V000,
            V100,
            V110
        }

        public enum Prefs
        {
            Version
        }

        public enum Scenes
        {
            Main,
            Menu,
            Game
        }

        /// <summary>
        /// The two framework Instance calls run first, before any model, host, command or signal
        /// singleton is read and stored.
        /// </summary>
        public static void Binding()
        {
            MiroLor.Instance();
            global::MiroLor.BlitzFramework.BlitzFramework.Instance();

            Player = Model_Player.instance;
            Options = Model_Options.instance;
            Wallet = Model_Wallet.instance;
            Dialogs = ModelHost_Dialogs.instance;

            Heroes = ModelHost_Heroes.instance;
            Notes = ModelHost_Notes.instance;
            Missions = ModelHost_Missions.instance;
            Tutorials = ModelHost_Tutorials.instance;

            // Reading Command_PurchaseProduct.instance here triggers its OnInstance, which
            // subscribes it to the store purchase events.
            PurchaseProduct = Command_PurchaseProduct.instance;
            SwitchLayout = Command_SwitchLayout.instance;

            ShowTutorial = Signal_ShowTutorial.instance;
            ShowDialog = Signal_ShowDialog.instance;
        }

        /// <summary>
        /// Fixed skin name returned on every read.
        /// </summary>
        public static string skin => "LowPoly";

        public static Model_Player Player { get; private set; }
        public static Model_Options Options { get; private set; }
        public static Model_Wallet Wallet { get; private set; }
        public static ModelHost_Dialogs Dialogs { get; private set; }

        public static ModelHost_Heroes Heroes { get; private set; }
        public static ModelHost_Notes Notes { get; private set; }
        public static ModelHost_Missions Missions { get; private set; }
        public static ModelHost_Tutorials Tutorials { get; private set; }

        public static Command_PurchaseProduct PurchaseProduct { get; private set; }
        public static Command_SwitchLayout SwitchLayout { get; private set; }

        public static Signal_ShowTutorial ShowTutorial { get; private set; }
        public static Signal_ShowDialog ShowDialog { get; private set; }
    }
}
