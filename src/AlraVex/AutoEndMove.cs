/*
 * A plain data record that pairs one card with the pile it leaves and the pile it moves to.
 */
namespace AlraVex {
	using UnityEngine;
	class AutoEndMove {
		public Card card;
		public CardPileModel fromPile;
		public CardPileModel toPile;
		public AutoEndMove (Card card, CardPileModel fromPile,  CardPileModel toPile) {
			this.card = card;
			this.fromPile = fromPile;
			this.toPile = toPile;
		}
	}
}
