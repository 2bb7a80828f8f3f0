/*
 * Counts deck resets since cards last landed on a foundation pile, kept current by board events
 * the constructor subscribes to. A reset adds one, an undone reset takes one away, and any arrival
 * on a foundation sets the count back to zero.
 */
using UnityEngine;
using Jalbelio.Events;
using Jalbelio.Base;
using AlraVex;

public class BoardState : MHModel 
{
    Jalbelio.Events.IEventBus eventBus;

    public int numFlipsSinceLastFoundationMove;
    
    public BoardState(IEventBus bus)
    {
        // Must run before the AddListener calls, which go through eventBus.
        SetBus (bus);
		eventBus.AddListener<BoardChannel.AfterCardsReachedDestination> (this, AtAfterCardsReachedDestination);
        eventBus.AddListener<BoardChannel.DeckReset>(this, AtDeckReset);
        eventBus.AddListener<BoardChannel.UndoDeckReset>(this, AtUndoDeckReset);
    }

    public void SetBus(IEventBus bus)
    {
        eventBus = bus;
    }

    public void AtDeckReset(BoardChannel.DeckReset resetEvent)
    {
        numFlipsSinceLastFoundationMove += 1;
    }

    public void AtUndoDeckReset(BoardChannel.UndoDeckReset resetEvent)
    {
        numFlipsSinceLastFoundationMove -= 1;
    }

    public void AtAfterCardsReachedDestination(BoardChannel.AfterCardsReachedDestination reachedEvent)
    {
        CardPileType pileType = reachedEvent.pileTo.pileType;
        // Arrivals on any other pile type leave the count unchanged.
        switch (pileType)
        {
            case CardPileType.Foundation:
                this.numFlipsSinceLastFoundationMove = 0;
                break;
        }
    }
}
