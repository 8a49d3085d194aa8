// Replacement for the UnityEventAggregator library: typed messages sent to registered listeners.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEventAggregator
{
    public interface IListener<T>
    {
        void Handle(T message);
    }

    public static class EventAggregator
    {
        private static readonly Dictionary<Type, List<object>> Listeners = new Dictionary<Type, List<object>>();

        private static List<object> For<T>()
        {
            List<object> list;
            if (!Listeners.TryGetValue(typeof(T), out list)) Listeners[typeof(T)] = list = new List<object>();
            return list;
        }

        public static void Register<T>(IListener<T> listener)
        {
            if (!For<T>().Contains(listener)) For<T>().Add(listener);
        }

        public static void UnRegister<T>(IListener<T> listener) { For<T>().Remove(listener); }

        /// <summary>Every listener of T in registration order; one removed during the send is skipped.</summary>
        public static void SendMessage<T>(T message)
        {
            var list = For<T>();
            foreach (var listener in list.ToList())
            {
                if (list.Contains(listener)) ((IListener<T>)listener).Handle(message);
            }
        }

        /// <summary>Not part of the library: the host forgets every listener when it restarts.</summary>
        public static void Reset() { Listeners.Clear(); }
    }
}
