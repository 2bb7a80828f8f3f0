/*
 * A typed publish/subscribe bus whose listeners are registered under an owner, so
 * RemoveAllListeners can drop everything one object added.
 */
using System;

namespace Jalbelio.Events
{
    public interface IEventBus
    {
        void AddListener<T>(object owner, Action<T> handler);
        void RemoveListener<T>(object owner, Action<T> handler);
        void RemoveAllListeners(object owner);
        void Publish<T>(T ev);
        void SetNameForDebug(string name);
        void ClearAllEventListeners();
    }
}
