/*
 * Deals a fixed test layout instead of a shuffled one. Every suit and value card is first resolved
 * from the initial pile into a lookup. Each suit's cards are then sent in descending value order:
 * values above 7 go face up onto the tableau pile indexed by the suit's integer value, and the
 * rest go onto the usable deck. All moves are published as events on the supplied bus.
 */
using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.Events;

namespace AlraVex
{
    public class DeckDealerTestTableau : MHModel, IDeckDealer
    {

        private CardPileModel initialDeckPile;
        private CardPileModel finalDeckPile;
        private IList<CardPileModel> pilesList;

        private IEventBus eventBus;

        private int indexToDeal;

        //מטמון למניעת חיפושי כרטיסים משתנים
        private Dictionary< CardSuit, Dictionary<CardValue, Card> > cache;

        public DeckDealerTestTableau()
        {

        }

        public void DealCards(CardPileModel finalUsableDeck, IList<CardPileModel> pilesList, CardPileModel initialPile, IEventBus eventBus)
        {
            this.Log("DeckDealerTableau", "DealCards ");
            this.pilesList = pilesList;
            initialDeckPile = initialPile;
            this.eventBus = eventBus;
            finalDeckPile = finalUsableDeck;
            indexToDeal = 0;
            BuildCache();
            DealCardsToPiles();
        }

        /// <summary>
        /// Each card is searched for once through SearchCard and stored exactly as returned, so the
        /// dealing loop only does dictionary lookups.
        /// </summary>
        private void BuildCache()
        {
            cache = new Dictionary<CardSuit, Dictionary<CardValue, Card>>(4);
            foreach (CardSuit cs in System.Enum.GetValues(typeof(CardSuit)))
            {
                cache[cs] = new Dictionary<CardValue, Card>(13);

                foreach (CardValue cv in System.Enum.GetValues(typeof(CardValue)))
                {
                    cache[cs][cv] = initialDeckPile.SearchCard(cs, cv);
                }
            }
        }

        private void DealCardsToPiles()
        {
            // Enum.GetValues returns values sorted by numeric value, so inserting each one at
            // index 0 yields descending order and the highest value is dealt first.
            List<CardValue> valuesArray = new List<CardValue>(13);
            foreach (CardValue cv in System.Enum.GetValues(typeof(CardValue)))
            {
                valuesArray.Insert(0, cv);
            }

            foreach (CardSuit cs in System.Enum.GetValues(typeof(CardSuit)))
            { 
                foreach (CardValue cv in valuesArray)
                {
                    Card testCard = cache[cs][cv];
                    // pilesList is indexed by the suit's integer value, so it needs an entry for
                    // every suit. Each card is turned face up after its move event is published.
                    if ((int)cv > 7)
                    {
                        eventBus.Publish(new BoardChannel.MoveCardsFromPileToPile(testCard, initialDeckPile, pilesList[(int)cs], BoardChannel.MoveCardSource.DEALER));
                        testCard.TurnFaceUp();
                    }
                    else
                    {
                        eventBus.Publish(new BoardChannel.MoveCardsFromPileToPile(testCard, initialDeckPile, finalDeckPile, BoardChannel.MoveCardSource.DEALER));
                    }
                    indexToDeal++;
                }
            }
        }

        public override string ToString()
        {
            return string.Format("[DeckDealerTestTableau]");
        }
    }

}
