using System.Collections;
using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.Events;
using UnityEngine;

namespace AlraVex
{
	/// <summary>
	/// The match of a round, on the round's modal: the user's board and the computer opponent's,
	/// dealt from the round's shuffle, with their managers and the end of the game. The match starts
	/// when the start ribbon is played. Announced as the sticky provider of Game, after which the
	/// in-game tutorial button of the modal is set up.
	/// </summary>
	public class Game : MHBehaviour
	{
		public EndGameTimerManager endGameTimer;
		public PlayerPanel userPanel;
		public PlayerPanel opponentPanel;

		TournamentManager tm;
		List<Player> players;
		EndGameManager endGameManager;
		bool playRequested;
		bool started;

		void Start()
		{
			base.Start();
			eventBus.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, e => tm = e.instance as TournamentManager);
			eventBus.AddListener<GameChannel.StartRibbonPlay>(this, e =>
			{
				playRequested = true;
				TryToStart();
			});
			eventBus.Publish(new StickyChannel.ProviderRequestAsync<Game>(this));
			GetComponentInChildren<FTUEInGameManager>().Init();
			StartCoroutine(Init());
		}

		void OnDestroy()
		{
			eventBus.RemoveAllListeners(this);
		}

		/// <summary>
		/// One frame later, so that the views of the modal listen before the boards are dealt.
		/// </summary>
		IEnumerator Init()
		{
			yield return null;
			Tournament model = tm.GetRoundModel();
			players = model.GetRoundPlayers();
			int shuffle = model.GetShuffleModel().GetValue();
			foreach (Player player in players)
			{
				SolitaireBoardModel board = new SolitaireBoardModel(shuffle, player);
				board.canDrag = board.shouldHandleNewGameButton = player.isLocalPlayer;
				board.moveWithAnimations = true;
				player.gameData.board = board;
			}
			endGameManager = new EndGameManager(players);
			SolitaireBoardModel userBoard = players[0].gameData.board;
			endGameTimer.endManagerBus = endGameManager.bus;
			userBoard.myBus.AddListener<BoardChannel.StartEndGameTimer>(this, e => endGameTimer.StartTimer());
			userBoard.myBus.AddListener<BoardChannel.StartNarrowLossTimer>(this, e =>
			{
				endGameTimer.SetMinutesToCount(e.minutes);
				endGameTimer.StartTimer(true);
			});
			userPanel.AttachModel(players[0]);
			opponentPanel.AttachModel(players[1]);

			BonusManager bonusManager = new BonusManager();
			bonusManager.Init(players);
			foreach (Player player in players)
			{
				SolitaireBoardModel board = player.gameData.board;
				eventBus.Publish(new SlotChannel.AttachPrefab("PlayerBoard", player.isLocalPlayer ? "SolitaireBoard" : "SolitaireBoardOpponent",
					player.isLocalPlayer ? "user_board" : "opponent_board",
					go => go.GetComponent<SolitaireBoardKlondikeVM>().Init(board), gameObject));
				eventBus.Publish(new SolitaireChannel.AttachedScoreViewToPlayer(board, player.isLocalPlayer ? "UserScore" : "OpponentScore"));
				player.managers.scoreManager = new PlayerScore(player, bonusManager);
				if (!player.isLocalPlayer)
				{
					player.managers.playerAutoController = new PlayerAutoController(player);
				}
			}
			TryToStart();
		}

		void TryToStart()
		{
			if (playRequested && endGameManager != null && !started)
			{
				started = true;
				eventBus.Publish(new GameChannel.StartGame(players, players[0].gameData.board.myBus, endGameManager.bus));
			}
		}

		/// <summary>
		/// The user leaves the round: it ends at once as a forfeit.
		/// </summary>
		public void UserForfeit()
		{
			endGameManager.UserForfeit();
		}
	}
}
