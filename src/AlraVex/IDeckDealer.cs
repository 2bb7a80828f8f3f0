using System.Collections.Generic;
using Jalbelio.Events;

namespace AlraVex
{
	/// <summary>
	/// Deals the initial pile by publishing dealer moves on the board bus.
	/// </summary>
	public interface IDeckDealer
	{
		void DealCards(CardPileModel finalUsableDeck, IList<CardPileModel> pilesList, CardPileModel initialPile, IEventBus eventBus);
	}
}
