/*
 * Maps each CardSuit and CardValue to the text that card art and logs use. Both maps are public,
 * static and mutable, so a change made by any caller is seen everywhere, and looking up a member
 * that is not listed throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace AlraVex
{
	/// <summary>
	/// The suits' and values' names as card art and logs spell them.
	/// </summary>
	public static class CardDebug
	{
		/// <summary>
		/// Suit names are capitalised words, e.g. CardSuit.HEART gives "Heart".
		/// </summary>
		public static Dictionary<CardSuit, string> CardSuitVerbose = new Dictionary<CardSuit, string>
		{
			{ CardSuit.CLUB, "Club" }, { CardSuit.DIAMOND, "Diamond" }, { CardSuit.SPADE, "Spade" }, { CardSuit.HEART, "Heart" }
		};

		/// <summary>
		/// The ace and face cards are single letters and number cards are their digits, so TEN is
		/// the only two-character entry.
		/// </summary>
		public static Dictionary<CardValue, string> CardValueText = new Dictionary<CardValue, string>
		{
			{ CardValue.ACE, "A" }, { CardValue.TWO, "2" }, { CardValue.THREE, "3" }, { CardValue.FOUR, "4" }, { CardValue.FIVE, "5" },
			{ CardValue.SIX, "6" }, { CardValue.SEVEN, "7" }, { CardValue.EIGHT, "8" }, { CardValue.NINE, "9" }, { CardValue.TEN, "10" },
			{ CardValue.JACK, "J" }, { CardValue.QUEEN, "Q" }, { CardValue.KING, "K" }
		};
	}
}
