/*
 * Keeps the count of tournaments without cooldown in MHPlayerPrefs and serves it over the global
 * EventBus. Start registers handlers for the check, update and get events of
 * Currency.TournamentWithoutCooldown. It then publishes this instance as a ProviderRequestAsync,
 * so other components, such as the balance view, can call it directly. Every change goes through
 * AddFreeTournaments, which reads the stored count, adds the change and clamps the result at zero.
 * Every read goes through GetAvailableFreeTournaments, which writes the starting value the first
 * time nothing is stored.
 */
using static Jalbelio.Events.StickyChannel;
using UnityEngine;
using Jalbelio.Events;
using Jalbelio.Leaderboard;
using Jalbelio.Currencies;
using Jalbelio.Base;
using static Jalbelio.Events.DebugChannel;
using UnityEngine.Events;
using AlraVex;
using DG.Tweening;
using Jalbelio.Navigation;

namespace AlraVex
{
	public class TournamentWithoutCooldownManager : MHBehaviour
	{
        public TournamentWithoutCooldownManager()
        {

        }


        /// <summary>
        /// Preference key for the stored count. Both the read and the write use it, so a different
        /// key would no longer find counts saved under this one.
        /// </summary>
        const string freeTournamentsQuantityKey = "ppKeyTournamentWithoutCooldownQuantity";

        /// <summary>
        /// Value written and returned the first time no count has been saved.
        /// </summary>
        const int startingFreeTournamentsQuantity = 0;      



        void Start()
        {
            base.Start();

            AttachListeners();

            // Hands this instance to listeners of the provider event, which can then call
            // GetAvailableFreeTournaments directly instead of going through the bus.
            this.eventBus.Publish(new ProviderRequestAsync<TournamentWithoutCooldownManager>(this));
        }



        private void AttachListeners()
        {
            EventBus.Instance.AddListener<CurrenciesChannel.CheckAvailableCurrency<Currency.TournamentWithoutCooldown>>(this,
                this.AtVerifyFreeTournaments);

            EventBus.Instance.AddListener<CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown>>(this,
                this.AtUpdateFreeTournaments);

            EventBus.Instance.AddListener<CurrenciesChannel.GetAvailableCurrency<Currency.TournamentWithoutCooldown>>(this,
                this.AtGetFreeTournaments);
        }

        private void AtVerifyFreeTournaments(CurrenciesChannel.CheckAvailableCurrency<Currency.TournamentWithoutCooldown> e)
        {
            if (e.callback != null)
            {
                e.callback(CheckAvailableFreeTournaments());
            }
            else
            {
                CheckAvailableFreeTournaments();
            }
        }

        private void AtUpdateFreeTournaments(CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown> e)
        {
            
            // The change is applied before the callback runs, so the callback gets the new clamped
            // total: a stored 3 with quantity -5 reports 0.
            AddFreeTournaments(e.quantity);

            if (e.callback != null)
            {
                e.callback(GetAvailableFreeTournaments());
            }

        }

        private void AtGetFreeTournaments(CurrenciesChannel.GetAvailableCurrency<Currency.TournamentWithoutCooldown> e)
        {
            if (e.callback != null)
            {
                // With no callback, a get request has no effect.
                e.callback(GetAvailableFreeTournaments());
            }
        }

       
        public bool CheckAvailableFreeTournaments()
        {
            return GetAvailableFreeTournaments() > 0;
        }

        protected void AddFreeTournaments(int quantity)
        {
            int freeCount = GetAvailableFreeTournaments();

            // quantity may be negative to spend or clear tournaments.
            freeCount += quantity;


            //dont let it be negative!
            freeCount = Mathf.Max(0, freeCount);

            // Only values of zero or more are ever written here, which keeps -1 free as the
            // "nothing saved" marker below.
            MHPlayerPrefs.SetPref(PrefType.INT, TournamentWithoutCooldownManager.freeTournamentsQuantityKey, freeCount);
        }

        public int GetAvailableFreeTournaments()
        {
            // -1 is used as the default only to tell a missing pref from a stored count.
            // AddFreeTournaments never saves a negative number, so -1 means nothing has been saved
            // yet.
            int availableFreeTournaments = (int)MHPlayerPrefs.GetPref(PrefType.INT, TournamentWithoutCooldownManager.freeTournamentsQuantityKey, defaultValue: -1);
            if (availableFreeTournaments == -1)
            {
                // The first read stores the starting quantity (0), so later reads find a real
                // value.
                MHPlayerPrefs.SetPref(PrefType.INT, TournamentWithoutCooldownManager.freeTournamentsQuantityKey, startingFreeTournamentsQuantity);
                return startingFreeTournamentsQuantity;
            }

            return availableFreeTournaments;

        }
      


    }
}
