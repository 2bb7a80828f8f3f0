/*
 * Deals a solitaire layout by publishing card-move events rather than moving cards itself.
 * DealCards stores the piles and bus, snapshots the source pile's cards, deals to the tableau
 * piles, then sends the remainder to the usable deck. Both steps read consecutive slices of that
 * snapshot through the shared indexToDeal, so they must run in this order.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Jalbelio.Events;
using Jalbelio.Base;

namespace AlraVex 
{
    public class DeckDealer : MHModel, IDeckDealer
    {
        private CardPileModel initialDeckPile;
        private CardPileModel finalUsableDeck;
        private IList<CardPileModel> pilesList;

        private IEventBus eventBus;

        private int indexToDeal;

        private List<Card> initialDeckCards; //a copy of the original deck to use in the dealer

        public DeckDealer()
        {

        }

        /**
         * Deals the cards to the selected piles.
         * The finalUsableDeck is the last pile for the initial deck to which the remaining cards will be sent.
         **/
        public void DealCards(CardPileModel finalUsableDeck, IList<CardPileModel> pilesList, CardPileModel initialPile, IEventBus eventBus)
        {
            this.finalUsableDeck = finalUsableDeck;
            this.pilesList = pilesList;
            initialDeckPile = initialPile;
            this.eventBus = eventBus;
            // Slicing a separate list keeps positions stable even if handlers of the published
            // moves change initialPile.cards.
            initialDeckCards = new List<Card>(initialPile.cards);
            indexToDeal = 0;
            DealCardsToPiles();
            DealCardsToDeck();
        }

        private void DealCardsToPiles()
        {
            CardPileModel cardPile;
            int cardsForPile;
            for (int i = 0; i < pilesList.Count; i++)
            {
                // Pile i receives i + 1 cards, so seven piles take 1 + 2 + ... + 7 = 28 cards.
                // GetRange throws if the snapshot runs short.
                cardsForPile = i + 1;
                cardPile = pilesList[i];
                eventBus.Publish(new BoardChannel.MoveCardsFromPileToPile(initialDeckCards.GetRange(indexToDeal, cardsForPile), initialDeckPile, cardPile, BoardChannel.MoveCardSource.DEALER));
                indexToDeal += cardsForPile;
            }
        }

        private void DealCardsToDeck()
        {
            // The deck gets everything from indexToDeal to the end: 24 cards for a 52-card deck
            // after 28 are dealt. An empty remainder still publishes a move with an empty list.
            eventBus.Publish(new BoardChannel.MoveCardsFromPileToPile(initialDeckCards.GetRange(indexToDeal, initialDeckCards.Count - indexToDeal), initialDeckPile, finalUsableDeck, BoardChannel.MoveCardSource.DEALER));
        }

        public override string ToString() {
            return string.Format("[DeckDealer]");
        }
    }

}
