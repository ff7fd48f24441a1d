/*
 * Static hub that builds and exposes the app's services, model hosts and commands, polls network
 * reachability and relays GameSparks callbacks. Instance must run first. It loads the version
 * string, hooks the GameSparks delegates, then creates the services, the model hosts and finally
 * the commands, which subscribe to store and social events as they are created. When GameSparks
 * reports it is available, the social service authenticates. On authentication the store is
 * initialized with the product models and the cloud flags are updated. Reachability changes reach
 * listeners through the internetStatus signal.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using UnityEngine;
using UnityEngine.Purchasing.Security;

using GameSparks.Core;
using GameSparks.Api.Messages;

namespace MiroLor
{
    public class MiroLor
    {
        //--------------------------------------------------------
        // Setup
        //--------------------------------------------------------
        public static void Instance()
        {
            TextAsset ta = Resources.Load<TextAsset>("Version");
            if (ta != null) { Version = ta.text; }
            else Version = "0.0.0.0";
            
            Util_PlayerPrefsMD5.keys = new string[] { "<KEY_1>", "<KEY_2>", "<KEY_3>", "<KEY_4>", "<KEY_5>" };

            // The GameSparks callbacks are hooked before any service exists. They only read the
            // static properties when they fire.
            GS.GameSparksAvailable = GameSparksAvailable;
            GS.GameSparksAuthenticated = GameSparksAuthenticated;
            ScriptMessage.Listener = ScriptMessageListener;

            // Services are created before the commands below, because each command subscribes to
            // an event on Store or Social as soon as it is created.
            Store = ServiceStore<ServiceStore_Google>.instance;
            Social = ServiceSocial<ServiceSocial_Google>.instance;
            Cloud = ServiceCloud<ServiceCloud_Google>.instance;
            Analytics = ServiceAnalytics_Unity.instance;

            // Localization is set up before the model hosts are built, since loading the awards
            // reads a localized status string.
            Localization = ServiceLocalization_Local.instance;

            // Creating a host loads its item definitions from a JSON resource.
            Products = ModelHost<ModelHost_Products, ModelItem_Product>.instance;
            Awards = ModelHost<ModelHost_Awards, ModelItem_Award>.instance;

            // Reading instance is what creates each command and subscribes it to its event.
            LoadedAchievements = Command<Command_LoadedAchievements>.instance;
            InitializedProducts = Command<Command_InitializedProducts>.instance;
        }
        //--------------------------------------------------------
        // Internet Connection
        //====================================================
        public static bool internetPossiblyAvailable = false;
        //--------------------------------------------------------
        public static IEnumerator CheckInternetStatus()
        {
            // Coroutine that never ends; it must be started from a MonoBehaviour and polls once a
            // second. The flag starts false, so the first reachable poll dispatches true. If the
            // network is unreachable at start, nothing is dispatched until it appears.
            while (true)
            {
                yield return new WaitForSeconds(1.0f);

                // Reachability only says a network route exists, not that any server answers.
                bool internetPossiblyAvailableNow = Application.internetReachability != NetworkReachability.NotReachable;

                // Only transitions dispatch, so a steady state sends nothing.
                if (!internetPossiblyAvailableNow && internetPossiblyAvailable) InternetIsNotAvailable();
                if (internetPossiblyAvailableNow && !internetPossiblyAvailable) InternetAvailable();
            }
        }
        private static void InternetIsNotAvailable()
        {
            // Repeats the caller's check so the signal fires only on a real change.
            if (internetPossiblyAvailable)
            {
                // The flag is updated before Dispatch, so listeners that read it see the new
                // state.
                internetPossiblyAvailable = false;
                internetStatus.Dispatch(false);

                ShadowDebug.Log("Common::InternetIsNotAvailable done");
            }
        }
        private static void InternetAvailable()
        {
            if (!internetPossiblyAvailable)
            {
                internetPossiblyAvailable = true;
                internetStatus.Dispatch(true);

                ShadowDebug.Log("Common::InternetAvailable done");
            }
        }
        //--------------------------------------------------------
        // Unity Signals
        //====================================================
        public static Signal<bool> applicationFocus = new Signal<bool>();
        public static Signal<bool> applicationPause = new Signal<bool>();
        public static Signal<bool> internetStatus = new Signal<bool>();
        public static Signal applicationQuit = new Signal();
        //--------------------------------------------------------
        // Game Sparks
        //=====================================================
        private static void GameSparksAvailable(bool result)
        {
            // Authentication with the social service starts only when GameSparks reports it is
            // available.
            if (result)
            {
                Social.Authenticate();
                if (String.IsNullOrEmpty(GS.GSPlatform.UserId)) {
                    
                }
                ShadowDebug.Log("GameSparksAvailable: Worked");
            }
            else ShadowDebug.Log("GameSparksAvailable: Didnt Work");
        }
        private static void GameSparksAuthenticated(string name)
        {
            // Store initialization waits for GameSparks authentication and receives every product
            // model loaded by the products host.
            Store.Initialize(Products.valueCollection);

            // authDone is raised before UniPlayerPrefs runs and authWait is cleared only
            // afterwards. Listeners get the player name last.
            Cloud.authDone.value = 1;
            Cloud.UniPlayerPrefs();

            Cloud.authWait.value = 0;

            if (Cloud.onAuthenticate != null) Cloud.onAuthenticate(name);
            
            ShadowDebug.Log("GameSparksAuthenticated: " + name);
        }
        private static void ScriptMessageListener(GameSparks.Api.Messages.ScriptMessage sm)
        {
        }
        //-------------------------------------------------------
        private static void SendMail(string email, string userID)
        {
            // Builds a UTF-8 registration mail with the user ID in its body and sends it over SMTP
            // with SSL on port 587. Send blocks until the server accepts the mail or throws.
            var mail = new MailMessage();
            mail.From = new MailAddress("support@garvilin.com", "Garvilin Ltd", System.Text.Encoding.UTF8);
            mail.To.Add(email);
            mail.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;
            mail.SubjectEncoding = System.Text.Encoding.UTF8;
            mail.Subject = "JalreRa Registration";
            mail.BodyEncoding = System.Text.Encoding.UTF8;
            mail.Body = "Congratulations!\n\n" +
                        " Your progress will be saved on the server." +
                        " Do not delete this email, or save your User ID any where else.\n\n" +
                        " Your JalreRa User ID: " + userID + "\n\n" +
                        " Best regards," + " JalreRa team.";
            SmtpClient client = new SmtpClient("smtp.spaceweb.ru");
            client.Port = 587;
            client.Credentials = new NetworkCredential("support@garvilin.com", "<SMTP_PASSWORD>") as ICredentialsByHost;
            client.EnableSsl = true;
            client.DeliveryMethod = SmtpDeliveryMethod.Network;
            // This callback applies to the whole process through ServicePointManager. It accepts a
            // certificate only when validation reported no policy errors.
            ServicePointManager.ServerCertificateValidationCallback =
                delegate (object s, X509Certificate certificate,
                X509Chain chain, SslPolicyErrors sslPolicyErrors)
                { return sslPolicyErrors == SslPolicyErrors.None; };
            client.Send(mail);

            ShadowDebug.Log("App::SendMail success");
        }
        //--------------------------------------------------------
        private static DateTime FromMillisecondsSinceUnixEpoch(long milliseconds)
        {
            // Adds the count to ShadowMath.UnixEpoch; for example, 1500 gives that epoch plus 1.5
            // seconds.
            return ShadowMath.UnixEpoch.AddMilliseconds(milliseconds);
        }
        private static bool IsValidEmail(string email)
        {
            // MailAddress throws on input it cannot parse, which gives false. Input that parses
            // but carries a display name or extra text yields a different Address, so it also
            // gives false.
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }
        //--------------------------------------------------------
        // Misc.
        //====================================================
        public static string Version { get; private set; }
        /// <summary>
        /// These are assigned only in Instance, so they are null before it runs.
        /// </summary>
        public static IServiceStore Store { get; private set; }
        public static IServiceSocial Social { get; private set; }
        public static IServiceCloud Cloud { get; private set; }
        public static IServiceAnalytics Analytics { get; private set; }
        public static IServiceLocalization Localization { get; private set; }
        public static ModelHost_Products Products{ get; private set; }
        public static ModelHost_Awards Awards { get; private set; }
        public static Command_LoadedAchievements LoadedAchievements { get; private set; }
        public static Command_InitializedProducts InitializedProducts { get; private set; }

        public void FindMatchRequest() { }

        public void MatchFoundMessage() { }
    }
}
