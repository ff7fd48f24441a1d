// Stand-in for Unity's AOT.MonoPInvokeCallbackAttribute (Unity engine, not available here): marks
// a static method that native code calls back; it has no effect here.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
