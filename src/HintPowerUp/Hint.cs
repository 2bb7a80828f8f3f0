/*
 * Lists the hint kinds and the on/off state of the hint feature, and holds one immutable
 * suggestion whose getters return exactly what the constructor received.
 */
using AlraVex;

namespace HintPowerUp
{
	public enum HintType
	{
		CardMove,
		DrawCard,
		ResetDeck,
		Magic
	}

	public enum HintState
	{
		Enabled,
		Disabled
	}

	/// <summary>
	/// One suggested operation; card, source and destination are set for a card move.
	/// </summary>
	public class Hint
	{
		readonly HintType type;
		readonly Card card;
		readonly CardPileModel source;
		readonly CardPileModel destination;

		/// <summary>
		/// Hints other than card moves pass only the type, leaving card, source and destination
		/// null.
		/// </summary>
		public Hint(HintType type, Card card = null, CardPileModel source = null, CardPileModel destination = null)
		{
			this.type = type;
			this.card = card;
			this.source = source;
			this.destination = destination;
		}

		public HintType GetHintType()
		{
			return type;
		}

		public Card GetCard()
		{
			return card;
		}

		public CardPileModel GetSource()
		{
			return source;
		}

		public CardPileModel GetDestination()
		{
			return destination;
		}

		public override string ToString()
		{
			// Null parts concatenate as empty strings, so a DrawCard hint reads "Hint DrawCard
			// from  to ".
			return "Hint " + type + " " + card + " from " + source + " to " + destination;
		}
	}
}
