using System;

namespace MiroLor
{
    /// <summary>
    /// A list of handlers that Dispatch calls in the order they were added.
    /// </summary>
    public class Signal
    {
        public Action Listener;

        public void Dispatch()
        {
            if (Listener != null) Listener();
        }
    }

    public class Signal<T>
    {
        public Action<T> Listener;

        public void Dispatch(T a)
        {
            if (Listener != null) Listener(a);
        }
    }

    public class Signal<T, U>
    {
        public Action<T, U> Listener;

        public void Dispatch(T a, U b)
        {
            if (Listener != null) Listener(a, b);
        }
    }
}
