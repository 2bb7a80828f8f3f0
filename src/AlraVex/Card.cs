namespace AlraVex
{
	public enum CardSuit
	{
		CLUB = 0,
		DIAMOND = 1,
		SPADE = 2,
		HEART = 3
	}

	/// <summary>
	/// Ace is 1 and King 13, so the numeric value is the card's rank.
	/// </summary>
	public enum CardValue
	{
		ACE = 1,
		TWO = 2,
		THREE = 3,
		FOUR = 4,
		FIVE = 5,
		SIX = 6,
		SEVEN = 7,
		EIGHT = 8,
		NINE = 9,
		TEN = 10,
		JACK = 11,
		QUEEN = 12,
		KING = 13
	}

	public enum CardStarsTrail
	{
		STARS_TRAIL_ENABLED,
		STARS_TRAIL_DISABLED
	}

	/// <summary>
	/// One playing card. Turning it reports AfterCardTurnFace on the bus of the board it was dealt
	/// on, with the pile that holds it.
	/// </summary>
	public class Card
	{
		public CardSuit Suit { get; private set; }
		public CardValue Value { get; private set; }

		public bool hasViewInTransit;
		public bool ignoreArrangeCardForMagicCard;
		public bool IsInteractable = true;
		public CardStarsTrail starsTrail = CardStarsTrail.STARS_TRAIL_DISABLED;
		public SolitaireBoardModel board;

		bool faceUp;
		bool highlighted;

		public Card()
		{
		}

		public Card(CardSuit suit, CardValue value)
		{
			Suit = suit;
			Value = value;
		}

		public bool IsRed()
		{
			return Suit == CardSuit.DIAMOND || Suit == CardSuit.HEART;
		}

		public bool IsFaceUp()
		{
			return faceUp;
		}

		public bool IsFaceDown()
		{
			return !faceUp;
		}

		public bool IsHighlighted()
		{
			return highlighted;
		}

		public void SetHighlight(bool highlight)
		{
			if (highlighted != highlight)
			{
				highlighted = highlight;
				if (board != null)
				{
					board.myBus.Publish(new BoardChannel.AfterCardHighlightChanged(this, board));
				}
			}
		}

		/// <summary>
		/// Turns the card face up; animated is ignored, every turn is reported the same way.
		/// </summary>
		public void TurnFaceUp(bool animated = true)
		{
			Turn(true);
		}

		public void TurnFaceDown()
		{
			Turn(false);
		}

		public void SetStarsTrail(CardStarsTrail trail)
		{
			starsTrail = trail;
		}

		void Turn(bool up)
		{
			if (faceUp == up)
			{
				return;
			}
			faceUp = up;
			if (board != null)
			{
				CardPileModel pile;
				board.cardModelToPileModel.TryGetValue(this, out pile);
				board.myBus.Publish(new BoardChannel.AfterCardTurnFace(this, pile, board));
			}
		}

		public override string ToString()
		{
			return Value + " of " + Suit;
		}
	}
}
