/*
 * Abstract cloud-save service that holds an authentication callback and two client-stored flags.
 * After GameSparks authentication, MiroLor sets authDone to 1, calls UniPlayerPrefs, sets authWait
 * to 0, then invokes onAuthenticate with the player name.
 */
using System;

namespace MiroLor
{
    public abstract class IServiceCloud : Model
    {
        public Action<string> onAuthenticate;
        public ClientIData authWait;
        public ClientIData authDone;

        public abstract void GetPlayerPrefs();
        public abstract void DefPlayerPrefs();
        public abstract void PutPlayerPrefs();
        public abstract void UniPlayerPrefs();
        public abstract void DelPlayerPrefs();
        public abstract void Authentication();
        public abstract void Authentication(string password, string userName);
        public abstract void Registration(string displayName, string password, string userName);
    }
}
