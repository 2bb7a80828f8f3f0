/*
 * Adds debug menu entries, in debug builds only, that change the tournaments-without-cooldown
 * count. They publish UpdateCurrencyQuantity on the event bus instead of calling the manager, so
 * the manager and any balance view listening to that event both react.
 */
using Jalbelio.Events;
using static Jalbelio.Events.DebugChannel;
using UnityEngine;
using AlraVex;
using Jalbelio.Leaderboard;
using static Jalbelio.Navigation.Manager;
using Jalbelio.Navigation;
using UnityEngine.Events;
using Jalbelio.Currencies;
using Jalbelio.Base;

public class TournamentWithoutCooldownDebug : MHBehaviour
{



    public TournamentWithoutCooldownDebug()
    {

    }

    void Start()
    {
        if (!(Debug.isDebugBuild))
        {
            return;
        }
        
        // Like the other debug components, it returns before base.Start outside a debug build, so
        // no entries are added there.
        base.Start();

        AddDebug();
    }


    protected void AddDebug()
    {
        this.eventBus.Publish(new AddDebugFunction
        {
            name = "Clear TWNCD",
            function = delegate
            {
                // A large negative change empties the count. The manager clamps the total at zero,
                // so any count up to 10,000,000 becomes 0.
                this.eventBus.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown>(-10000000, CurrencyUpdateSource.Debug));
            }
        }
        );

        this.eventBus.Publish(new AddDebugFunction
        {
            name = "TWNCD +1",
            function = delegate
            {
                this.eventBus.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown>(1, CurrencyUpdateSource.Debug));
            }
        }
        );

        this.eventBus.Publish(new AddDebugFunction
        {
            name = "TWC +10",
            function = delegate
            {
                // Same event as the +1 entry, with a quantity of 10.
                this.eventBus.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown>(10, CurrencyUpdateSource.Debug));
            }
        }
        );

    }





}
