using System;
using System.Collections.Generic;

namespace Zero.Plugins.Base
{
    /// <summary>
    /// Listeners by event key; a trigger calls the listeners added for that key with the same
    /// argument types.
    /// </summary>
    public static class EventDispatcher
    {
        private static readonly Dictionary<string, Delegate> _listeners = new Dictionary<string, Delegate>();

        public static void AddEventListener<T1, T2>(string key, Action<T1, T2> listener)
        {
            _listeners.TryGetValue(key, out var d);
            _listeners[key] = Delegate.Combine(d, listener);
        }

        public static void TriggerEvent<T1, T2>(string key, T1 a, T2 b)
        {
            if (_listeners.TryGetValue(key, out var d))
            {
                (d as Action<T1, T2>)?.Invoke(a, b);
            }
        }
    }
}
