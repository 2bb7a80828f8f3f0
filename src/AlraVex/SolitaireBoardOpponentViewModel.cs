using System;
using System.Collections.Generic;

namespace AlraVex
{
	/// <summary>
	/// The opponent's board (the PlayerBoard/SolitaireBoardOpponent prefab): only its foundations
	/// are shown, one per suit, with the cards it sends home.
	/// </summary>
	public class SolitaireBoardOpponentViewModel : SolitaireBoardKlondikeVM
	{
		public Dictionary<CardSuit, CardPileViewModel> suitFoundations = new Dictionary<CardSuit, CardPileViewModel>();

		protected override string side
		{
			get { return "Top"; }
		}

		protected override void AttachPiles()
		{
			AttachFoundations();
			foreach (CardSuit suit in Enum.GetValues(typeof(CardSuit)))
			{
				suitFoundations[suit] = pileModelToViewModel[model.pileFoundations[suit]];
			}
		}

		/// <summary>
		/// The magic its controller may use; the controller itself plays from the hint strategy.
		/// </summary>
		protected override void AttachPowerUps(PlayerManagers managers)
		{
			managers.playerMagicManager = new BoardMagicManager();
			managers.playerMagicManager.AttachToBoard(model);
		}
	}
}
