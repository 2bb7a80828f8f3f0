/*
 * Shows the tournaments-without-cooldown balance as a MagicBalanceVM. It takes the manager from
 * the ProviderRequestAsync event and reads its count. On each UpdateCurrencyQuantity it either
 * animates a gain through AddToQuantityText or redraws the stored count. A CurrencyPackReceived
 * event only stores the pack's position and its daily-free flag in the inherited fields. When the
 * icon animation ends, CurrencyAnimationFinished is published.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;
using Jalbelio.Currencies;

/// <summary>
/// Quantidade de partidas de torneio que o player pode participar sem tomar a penalidade de tempo,
/// quando a partida termina.
/// </summary>
namespace AlraVex
{
    public class TournamentsWNCDBalanceVM : MagicBalanceVM
    {


        /// <summary>
        /// Null until the manager's provider event is handled. The update handler reads it on every
        /// path except the fakePurchaseTest one.
        /// </summary>
        protected TournamentWithoutCooldownManager manager;


        void Start()
        {
            base.Start();

            AttachListenersAndGetAmount();

            // Shows whatever currentAmount holds at this point: the manager's count if the
            // provider event has already been handled, otherwise its prior value.
            amount.text = currentAmount.ToString();
                
            CreateAnimatedIcons();
        }



        protected override void AttachListenersAndGetAmount()
        {
            EventBus.Instance.AddListener<ProviderRequestAsync<TournamentWithoutCooldownManager>>(this,
                ev =>
                {
                    this.manager = ev.instance;
                    // The balance is read once here; later changes arrive through the update
                    // event.
                    this.currentAmount = this.manager.GetAvailableFreeTournaments();
                }
            );

            EventBus.Instance.AddListener<CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown>>(this,
                this.AtFreeTournamentsQuantityUpdate);

            EventBus.Instance.AddListener<ShopChannel.CurrencyPackReceived<Currency.TournamentWithoutCooldown>>(this,
                this.AtTournamentsWithNoCooldownPackReceived);


            // Debug-only fake purchase. It clears the pack position and daily flag, then runs the
            // update handler with +200, which animates toward a fixed 200 without touching the
            // manager.
            if (fakePurchaseTest && Debug.isDebugBuild)
            {
                startPosition = Vector3.zero;
                isFromDailyFree = false;
                this.AtFreeTournamentsQuantityUpdate(
                    new CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown>(200, CurrencyUpdateSource.Debug)
                    );
            }

        }

        protected override void AnimationForIconsFinished()
        {           
            EventBus.Instance.Publish(new ShopChannel.CurrencyAnimationFinished<Currency.TournamentWithoutCooldown>());

            // Running the fake +200 again after each animation keeps the fake purchase repeating
            // in debug builds with fakePurchaseTest on.
            if (fakePurchaseTest && Debug.isDebugBuild)
            {
                this.AtFreeTournamentsQuantityUpdate(
                    new CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown>(200, CurrencyUpdateSource.Debug)
                    );
            }
        }


        protected void AtFreeTournamentsQuantityUpdate(CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown> ev)
        {
            
            // Only gains animate. A zero or negative change sets the text straight to the count
            // stored at that moment, e.g. the debug clear of -10000000 shows 0.
            if (ev.quantity > 0)
            {
                // The second argument is the target total: the stored count normally, or 200 under
                // fakePurchaseTest.
                StartCoroutine(AddToQuantityText(ev.quantity, fakePurchaseTest ? 200 : manager.GetAvailableFreeTournaments()));
            }
            else
            {
                this.currentAmount = manager.GetAvailableFreeTournaments();
                this.amount.text = this.currentAmount.ToString();
            }

        }

        protected void AtTournamentsWithNoCooldownPackReceived(ShopChannel.CurrencyPackReceived<Currency.TournamentWithoutCooldown> ev)
        {
            // Only records the pack data; the count itself changes through the separate update
            // event.
            this.startPosition = ev.packPosition;
            this.isFromDailyFree = ev.withDailyFree;
        }

    }
}
