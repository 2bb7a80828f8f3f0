using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.Events;
using UnityEngine.UI;

namespace AlraVex
{
	/// <summary>
	/// The round's result for the user (Won, Lost or Draw, from the tournament manager) with both
	/// players and their scores; Continue finishes the results modal.
	/// </summary>
	public class GameResultsVM : MHBehaviour, IGameResultsVM
	{
		public Text resultText;
		public Text userScore;
		public Text opponentScore;
		public PlayerPanel userPanel;
		public PlayerPanel opponentPanel;
		public Button continueButton;

		public void Init()
		{
			eventBus.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, ev => Show(ev.instance.GetGameResult() as EndGameResult));
		}

		void OnDestroy()
		{
			eventBus.RemoveAllListeners(this);
		}

		void Show(EndGameResult result)
		{
			if (result == null)
			{
				return;
			}
			List<Player> players = result.GetPlayers();
			Player user = result.GetLocalUser();
			Player opponent = players[players[0] == user ? 1 : 0];
			resultText.text = Language.Get("RESULT_" + result.GetResult().ToString().ToUpper());
			userScore.text = result.GetLocalUserScore().ToString();
			opponentScore.text = opponent.gameData.GetPlayerScore().ToString();
			userPanel.AttachModel(user);
			opponentPanel.AttachModel(opponent);
			continueButton.onClick.AddListener(() => eventBus.Publish(new TournamentChannel.GameResultsModalFinished(result)));
		}
	}
}
