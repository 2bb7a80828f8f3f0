using System;
using System.Collections.Generic;

namespace Jalbelio.Events
{
    /// <summary>
    /// Synchronous bus: an event goes to the listeners of its exact runtime type, in the order they
    /// were added, over a snapshot so handlers may add and remove listeners while it runs. Sticky
    /// events (StickyChannel) are remembered, the latest per type, and handed to a later listener
    /// of their type inside AddListener.
    /// </summary>
    public class EventBus : IEventBus
    {
        class Listener
        {
            public object owner;
            public Delegate handler;
            public Action<object> invoke;
        }

        public static IEventBus Instance = new EventBus();

        readonly Dictionary<Type, List<Listener>> listeners = new Dictionary<Type, List<Listener>>();
        readonly Dictionary<Type, object> stickyEvents = new Dictionary<Type, object>();
        string debugName = "EventBus";

        public static IEventBus BusFactory()
        {
            return new EventBus();
        }

        public void AddListener<T>(object owner, Action<T> handler)
        {
            List<Listener> list;
            if (!listeners.TryGetValue(typeof(T), out list))
            {
                list = new List<Listener>();
                listeners[typeof(T)] = list;
            }
            Listener listener = new Listener { owner = owner, handler = handler, invoke = ev => handler((T)ev) };
            list.Add(listener);

            object sticky;
            if (stickyEvents.TryGetValue(typeof(T), out sticky))
            {
                Call(listener, sticky);
            }
        }

        public void RemoveListener<T>(object owner, Action<T> handler)
        {
            List<Listener> list;
            if (listeners.TryGetValue(typeof(T), out list))
            {
                list.RemoveAll(l => l.owner == owner && Equals(l.handler, handler));
            }
        }

        public void RemoveAllListeners(object owner)
        {
            foreach (List<Listener> list in listeners.Values)
            {
                list.RemoveAll(l => l.owner == owner);
            }
        }

        public void Publish<T>(T ev)
        {
            if (ev == null)
            {
                return;
            }
            Type type = ev.GetType();
            if (ev is StickyChannel)
            {
                stickyEvents[type] = ev;
            }
            List<Listener> list;
            if (!listeners.TryGetValue(type, out list))
            {
                return;
            }
            foreach (Listener listener in list.ToArray())
            {
                Call(listener, ev);
            }
        }

        public void SetNameForDebug(string name)
        {
            debugName = name;
        }

        /// <summary>
        /// Drops every listener and every remembered sticky event of this bus.
        /// </summary>
        public void ClearAllEventListeners()
        {
            listeners.Clear();
            stickyEvents.Clear();
        }

        void Call(Listener listener, object ev)
        {
            try
            {
                listener.invoke(ev);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(debugName + ": a listener of " + ev.GetType().Name + " failed");
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
