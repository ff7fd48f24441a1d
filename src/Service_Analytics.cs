/*
 * Defines the analytics contract (a plain event, an event with string pairs, and view events) plus
 * a public implementation whose methods all do nothing.
 */
using System.Collections.Generic;

namespace MiroLor
{
    public abstract class IServiceAnalytics : Model
    {
        public abstract void LogEvent(string name);
        public abstract void LogEvent(string name, Dictionary<string, string> dict);
        public abstract void ViewEvent(string name);
    }

    public class ServiceAnalytics : IServiceAnalytics
    {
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
