// Placeholders for types that other areas own, holding only what the board's and the round's files
// use, so they build on their own. Each goes when its owner's version lands: MHIAP and Jalbelio.Currencies
// (currencies and shops), UserManager (the first commit's AlraVex/UserManager.cs), GameVersusChannel
// (versus match), CardViewModel, CardPileViewModel and SolitaireBoardKlondikeVM (board views).
using System;
using AlraVex;

namespace Jalbelio.VersusSolitaire
{
	public class GameVersusChannel : Jalbelio.Events.GameEvent
	{
		public class StartGame : GameVersusChannel
		{
			public Player player1;
			public Player player2;

			public StartGame(Player player1, Player player2)
			{
				this.player1 = player1;
				this.player2 = player2;
			}
		}
	}
}

namespace AlraVex
{
	public class CardViewModel : UnityEngine.MonoBehaviour
	{
	}

	public class CardPileViewModel : UnityEngine.MonoBehaviour
	{
	}

	public class SolitaireBoardKlondikeVM : UnityEngine.MonoBehaviour
	{
		public void AttachModel(SolitaireBoardModel board)
		{
		}
	}
}
