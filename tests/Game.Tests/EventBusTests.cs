/*
 * Tests the event bus on fresh instances from BusFactory, never the shared one. The tests cover
 * delivery by exact event type in registration order, dispatch over a snapshot of listeners,
 * replay of the latest sticky event, removal by handler, by owner and for everything, and
 * isolation of a throwing handler.
 */
using System.Collections.Generic;
using Jalbelio.Events;
using Xunit;

public class EventBusTests
{
    /// <summary>
    /// SubPing exists to show that a subclass is not delivered to listeners of its base type.
    /// </summary>
    class Ping : GameEvent { public int n; }
    class SubPing : Ping { }

    [Fact]
    public void PublishReachesListenersOfTheExactTypeInOrderBeforeItReturns()
    {
        IEventBus bus = EventBus.BusFactory();
        List<string> calls = new List<string>();
        bus.AddListener<Ping>(this, e => calls.Add("first " + e.n));
        bus.AddListener<Ping>(this, e => calls.Add("second " + e.n));
        bus.AddListener<GameEvent>(this, e => calls.Add("base"));

        bus.Publish(new Ping { n = 1 });
        bus.Publish(new SubPing { n = 2 });

        // SubPing reaches no listener, and the GameEvent listener never hears a Ping: delivery
        // goes only by exact type, and all listeners have run by the time Publish returns.
        Assert.Equal(new[] { "first 1", "second 1" }, calls);
    }

    [Fact]
    public void DispatchRunsOnASnapshotWhileHandlersAddAndRemoveListeners()
    {
        IEventBus bus = EventBus.BusFactory();
        object owner = new object();
        int added = 0, later = 0;
        // While handling the first Ping, this handler removes every listener of owner, including
        // the later one, and adds a new listener.
        bus.AddListener<Ping>(owner, e =>
        {
            bus.RemoveAllListeners(owner);
            bus.AddListener<Ping>(this, x => added++);
        });
        bus.AddListener<Ping>(owner, e => later++);

        bus.Publish(new Ping());
        // Dispatch runs over the list taken when Publish began: the listener just removed still
        // runs once, and the one just added does not.
        Assert.Equal(0, added);
        Assert.Equal(1, later);

        bus.Publish(new Ping());
        // The second publish sees the changed list: the added listener runs and the removed one
        // stays silent.
        Assert.Equal(1, added);
        Assert.Equal(1, later);
    }

    [Fact]
    public void StickyEventIsHandedToALaterListenerInsideAddListener()
    {
        IEventBus bus = EventBus.BusFactory();
        // Only the latest sticky event of a type is kept; a plain Ping is not replayed.
        bus.Publish(new StickyChannel.ProviderRequestAsync<string>("first"));
        bus.Publish(new StickyChannel.ProviderRequestAsync<string>("latest"));
        bus.Publish(new Ping());
        string got = null;
        bool pingReplayed = false;

        bus.AddListener<StickyChannel.ProviderRequestAsync<string>>(this, e => got = e.instance);
        bus.AddListener<Ping>(this, e => pingReplayed = true);

        Assert.Equal("latest", got);
        Assert.False(pingReplayed);
    }

    [Fact]
    public void RemovingAndClearingStopDelivery()
    {
        IEventBus bus = EventBus.BusFactory();
        object other = new object();
        int kept = 0, removed = 0, owned = 0;
        System.Action<Ping> handler = e => removed++;
        bus.AddListener<Ping>(this, handler);
        bus.AddListener<Ping>(this, e => kept++);
        bus.AddListener<Ping>(other, e => owned++);
        bus.AddListener<GameEvent>(other, e => owned++);

        // RemoveListener removes one handler of one owner; RemoveAllListeners removes every type
        // the owner listens to.
        bus.RemoveListener(this, handler);
        bus.RemoveAllListeners(other);
        bus.Publish(new Ping());
        bus.Publish(new GameEvent());
        Assert.Equal(new[] { 1, 0, 0 }, new[] { kept, removed, owned });

        bus.Publish(new StickyChannel.ProviderRequestAsync<int>(3));
        // Clearing also drops the stored sticky event, so the listener added after it gets no
        // replay, and the cleared Ping listener no longer counts.
        bus.ClearAllEventListeners();
        bus.Publish(new Ping());
        bus.AddListener<StickyChannel.ProviderRequestAsync<int>>(this, e => owned++);
        Assert.Equal(1, kept);
        Assert.Equal(0, owned);
    }

    [Fact]
    public void AFailingListenerDoesNotStopTheOthers()
    {
        IEventBus bus = EventBus.BusFactory();
        int reached = 0;
        // The exception is caught inside Publish, so the next listener still runs and the test
        // does not fail.
        bus.AddListener<Ping>(this, e => { throw new System.InvalidOperationException("broken"); });
        bus.AddListener<Ping>(this, e => reached++);

        bus.Publish(new Ping());

        Assert.Equal(1, reached);
    }
}
