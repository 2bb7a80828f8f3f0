/*
 * Navigation node that gates the narrow loss offer modal, allowing it at most once per tournament
 * round. IsValid lets it open when forced with a true argument, or when the player has no magic
 * and the tournament manager reports a loss within maxPointDifference points. Attach marks the
 * node as opened and attaches the modal without transitions. A TournamentRoundStart event clears
 * that mark.
 */
using UnityEngine;
using Jalbelio.MHResources;
using Jalbelio.Events;
using Jalbelio.Currencies;
using AlraVex;
using CrossPromo;

namespace Jalbelio.Navigation
{
    public class NarrowLossShopNode : Node
    {
        bool alreadyOpened = false;
        /// <summary>
        /// Shared by every instance; DebugShops sets it to 1000.
        /// </summary>
        static public int maxPointDifference = 3;
        BaseTournamentManager tm;

        public NarrowLossShopNode()
        {
            EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, (ev) =>
            {
                this.tm = ev.instance;
            });
            AddListeneres();
        }

        public override bool IsValid(object args)
        {
            if (alreadyOpened)
            {
                return false;
            }

            // Only a boxed true forces the open. False, or any other type, falls through to the
            // normal checks.
            if (args is bool && (bool)args)
            {
                return true;
            }

            int currentMagic = 0;
            EventBus.Instance.Publish<CurrenciesChannel.GetAvailableCurrency<Currency.Magic>>(new CurrenciesChannel.GetAvailableCurrency<Currency.Magic>(delegate(int magic) { currentMagic = magic; }));

            // A positive balance blocks the offer; forced opens have already returned above.
            if (currentMagic > 0)
            {
                return false;
            }

            bool shouldOpen = false;

            if (tm == null)
            {
                Debug.LogError("NarrowLossShopNode does not have TournamentManager");
            }
            else
            {
                // The cast throws InvalidCastException if the game result is not an EndGameResult.
                EndGameResult result = (EndGameResult)tm.GetGameResult();
                if (result == null)
                {
                    Logger.Warn("Trying to shop narrow loss shop from outside a tournament!");
                    shouldOpen = false;
                }
                else if (result.GetResult() == ResultType.Lost && result.GetLossPointDifference() <= maxPointDifference)
                {
                    // Example: with maxPointDifference at 3, a loss by 3 opens the shop, while a
                    // loss by 4 or a win does not.
                    shouldOpen = true;
                }
            }

            Logger.Info("NLS : Should open narrow loss shop " + shouldOpen);
            return shouldOpen;
        }

        public override void Attach(MHScreen screen, object args)
        {
            ignoreEnterTransition = true;
            ignoreExitTransition = true;
            // Set before attaching, so a second navigation to this node in the same round fails
            // IsValid.
            alreadyOpened = true;

            AttachModalWithCallback(GetResourceSlug("NarrowLossShop"), screen);
        }

        public override void Deattach(MHScreen screen, object args)
        {
        }

        public override NodeResources GetResourcePaths()
        {
            // Declares no resources. MagicShopNode's paths also list the NarrowLossShop prefab.
            return null;
        }

        public override string GetFeatureSlug()
        {
            return "ShopModals";
        }

        void AddListeneres()
        {
            // A new tournament round clears the flag so the offer can show again; added once, when
            // the node is made.
            EventBus.Instance.AddListener<NavigationChannelTournament.TournamentRoundStart>(this, delegate(NavigationChannelTournament.TournamentRoundStart ev)
                {
                    alreadyOpened = false;
                });
        }
    }
}
