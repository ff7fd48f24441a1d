/*
 * Analytics service reached through an instance created on first access. Its private constructor
 * prevents other instances, and every logging method is empty, so calls have no effect.
 */
using System.Collections.Generic;

using UnityEngine;

namespace MiroLor
{
    public class ServiceAnalytics_GameSparks : IServiceAnalytics
    {
        static ServiceAnalytics_GameSparks _instance;

        private ServiceAnalytics_GameSparks ()
        {
        }
        public static ServiceAnalytics_GameSparks instance
        {
            get
            {
                if (_instance == null) _instance = new ServiceAnalytics_GameSparks();
                return _instance;
            }
        }

        public override void LogEvent(string name)
        {
        }
        public override void LogEvent(string name, Dictionary<string, string> dict)
        {
        }
        public override void ViewEvent(string name)
        {
        }
    }
}
