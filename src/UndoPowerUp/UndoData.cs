/*
 * Records one card move so it can be reversed. Undo moves movedCards from originalDestination back
 * onto originalSource. When shouldTurnLastCardDownOnDestination is set, the last card on
 * originalSource is turned face down first.
 */
using UnityEngine;
using System.Collections.Generic;
using AlraVex;
using Jalbelio.Events;
using Jalbelio.Base;
using static Jalbelio.Events.DebugChannel;
using UnityEngine.Events;

namespace UndoPowerUp
{
    public class UndoData : MHModel
    {
        

        public UndoData(BoardChannel.AfterCardsReachedDestination moveEvent)
        {
            this.originalDestination = moveEvent.pileTo;
            this.originalSource = moveEvent.GetOriginalFrom();

            this.movedCards = moveEvent.cards;

            // Copies the event's movedCardWasFirstVisible flag.
            this.shouldTurnLastCardDownOnDestination = moveEvent.movedCardWasFirstVisible;    
        }

        public UndoData(CardPileModel fromPile, CardPileModel toPile, List<Card> cards)
        {
            // fromPile is stored as originalDestination and toPile as originalSource, so an undo
            // moves the cards from fromPile onto toPile.
            this.originalDestination = fromPile;
            this.originalSource = toPile;
            this.movedCards = cards;
            
            Card lastCardOfDraw = toPile.GetLastCard();
            // The flag is set only when toPile ends in a face-down card; an empty toPile leaves it
            // false.
            if (lastCardOfDraw != null && lastCardOfDraw.IsFaceDown())
            {
                shouldTurnLastCardDownOnDestination = true;
            }
        }

        public CardPileModel originalSource { get; private set; }
        public CardPileModel originalDestination { get; private set; }
        public List<Card> movedCards { get; private set; }


        public bool shouldTurnLastCardDownOnDestination { get; private set; }

        public override string ToString()
        {
            // Labels originalDestination as the pile undo moves from and originalSource as the
            // pile it moves to.
            return "Undo : from pile " + this.originalDestination.ToString() + "\n to pile " + this.originalSource.ToString() + "\n shouldTurnLastCardDownOnDestination " + this.shouldTurnLastCardDownOnDestination.ToString();
        }
    }
}
