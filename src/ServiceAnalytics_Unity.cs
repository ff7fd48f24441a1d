/*
 * Analytics service that MiroLor.Instance installs. It is created on first access through
 * instance, cannot be built elsewhere, and all its event methods are empty, so logging through it
 * does nothing.
 */
using System.Collections.Generic;

using UnityEngine;

namespace MiroLor
{
    public class ServiceAnalytics_Unity : IServiceAnalytics
    {
        static ServiceAnalytics_Unity _instance;

        private ServiceAnalytics_Unity()
        {

        }
        public static ServiceAnalytics_Unity instance
        {
            get
            {
                if (_instance == null) _instance = new ServiceAnalytics_Unity();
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
