/*
 * Adds a debug menu entry that resets the "main" FTUE progress, using the storage instance that
 * the event bus delivers to the provider listener.
 */
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.Framework.FTUE;
using UnityEngine.Events;

public class FTUEDebug : MHBehaviour
{
    IFtueStorage ftueStorage;

    void Start()
    {
        base.Start();

        eventBus.AddListener<StickyChannel.ProviderRequestAsync<IFtueStorage>>(
            this, (StickyChannel.ProviderRequestAsync<IFtueStorage> e) => { ftueStorage = e.instance; });

        AddDebug();
    }

    private void OnDestroy()
    {
        eventBus.RemoveAllListeners(this);
    }

    void AddDebug()
    {
        // The callback reads ftueStorage only when invoked, so it depends on the listener above
        // having assigned it by then.
        eventBus.Publish(new DebugChannel.AddDebugFunction()
        {
            name = "reset FTUe",
            function = () => { ftueStorage.Reset("main"); }
        });
    }
}
