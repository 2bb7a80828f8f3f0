/*
 * Runs one versus solitaire game between the tournament's two players. Start subscribes to pause,
 * resume, stop and application lifecycle events, publishes this instance as a provider and
 * launches StartInit. StartInit builds a board per player through InitPlayer, initialises both
 * board view models and attaches score managers. The game starts only after three signals have all
 * arrived: StartInit finishing, the modal calling PlayersAreReady, and two BoardGeneratedCards
 * events. CheckIfCanStart runs after each of them. gameIsRunning is the shared running flag that
 * pause, resume, stop and backgrounding update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.Currencies;
using AlraVex;
using Jalbelio.Timers;

namespace Jalbelio.VersusSolitaire
{
	public class GameVersus : MHBehaviour
	{
		private VersusEndGameManager endManager;
		private GameVersusModal gameModal;
		private List<Player> players = new List<Player>();
		private ShuffleModel shuffleModel;
		private bool playersInitialized = false;
		private bool modalIsReady = false;
		protected bool applicationIsActive = true;
		protected bool gameIsPausedBecauseBackground = false;
		private VersusTournamentManager tournamentManager;
		public SolitaireBoardVersusVM userBottomBoardVM;
		public SolitaireBoardVersusVM userTopBoardVM;
		protected int userCardsReady = 0;

		public bool gameIsRunning { get; private set; } = false;

		void Start()
		{
			base.Start();
			//just to allow for testing
			EventBus.Instance.AddListener<CurrenciesChannel.CheckAvailableCurrency<Currency.Magic>>(this, delegate (CurrenciesChannel.CheckAvailableCurrency<Currency.Magic> e) {
				// Replies true to each Magic currency check that carries a callback, without
				// looking at any balance.
				if (e.callback != null)
					e.callback(true);
			});

            //play pause
			EventBus.Instance.AddListener<GameChannel.PauseGame>(this, AtPauseGame);
			EventBus.Instance.AddListener<GameChannel.ResumeGame>(this, AtResumeGame);
			EventBus.Instance.AddListener<GameChannel.BeforeStopGame>(this, AtBeforeStopGame);
			EventBus.Instance.AddListener<ApplicationChannel.ApplicationPaused>(this, AtApplicationPaused);
			EventBus.Instance.AddListener<ApplicationChannel.ApplicationResumed>(this, AtApplicationResumed);

			// Publishes this instance so listeners such as PauseButtonBoardVM receive the
			// GameVersus reference.
			EventBus.Instance.Publish(new StickyChannel.ProviderRequestAsync<GameVersus>(this));
			gameModal = GetComponent<GameVersusModal>();

			// Sets tournamentManager and shuffleModel. StartInit reads tournamentManager after one
			// yielded frame, and InitPlayer reads shuffleModel, so both depend on this listener
			// having run by then.
			EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, delegate (StickyChannel.ProviderRequestAsync<BaseTournamentManager> ev) {
				tournamentManager = ev.instance as VersusTournamentManager;
				shuffleModel = tournamentManager.GetShuffleModel();
			});

			StartCoroutine(StartInit());
		}

		IEnumerator StartInit()
		{
			gameIsRunning = false;

			yield return null;

			// Players are set up one at a time, each InitPlayer finishing before the next starts,
			// so the players list is filled in tournament order.
			foreach (Player player in tournamentManager.versusTournament.players)
			{
				yield return StartCoroutine(InitPlayer(player));
				yield return null;
			}

			endManager = new VersusEndGameManager(players);

			// Added before Init runs, so a BoardGeneratedCards event published during Init still
			// reaches AtBoardGeneratedCards. The bottom board is initialised with true and the top
			// board with false.
			userBottomBoardVM.getModel().myBus.AddListener<BoardChannel.BoardGeneratedCards>(this, AtBoardGeneratedCards);
			userBottomBoardVM.tournamentModel = tournamentManager.versusTournament;
			yield return StartCoroutine(userBottomBoardVM.Init(true));

			userTopBoardVM.getModel().myBus.AddListener<BoardChannel.BoardGeneratedCards>(this, AtBoardGeneratedCards);
			userTopBoardVM.tournamentModel = tournamentManager.versusTournament;
			yield return StartCoroutine(userTopBoardVM.Init(false));

			// Needs every player's board, which InitPlayer created above.
			AttachScoreManagerToPlayers();

			playersInitialized = true;
			CheckIfCanStart();
		}

		protected void AtBoardGeneratedCards(BoardChannel.BoardGeneratedCards ev)
		{
			// One event is expected per board; a count of 2 is one of the start conditions.
			userCardsReady++;
			CheckIfCanStart();
		}
		
		public void PlayersAreReady()
		{
			modalIsReady = true;
			CheckIfCanStart();
		}
		
		protected void CheckIfCanStart()
		{
			// Example: StartInit is done and the modal is ready, but userCardsReady is 1, so
			// nothing happens. The second BoardGeneratedCards makes it 2, and that call publishes
			// StartGame with players 0 and 1 and sets gameIsRunning. The coin play cost is charged
			// only in round 1.
			if (playersInitialized && modalIsReady && userCardsReady >= 2)
			{
				EventBus.Instance.Publish(new GameVersusChannel.StartGame(
					tournamentManager.GetTournamentModel().players[0],
					tournamentManager.GetTournamentModel().players[1]));

				gameIsRunning = true;

				if (tournamentManager.GetTournamentModel().GetRoundNumber() == 1)
				{
					// Charges the play cost by passing the negated play_quantity, so a
					// play_quantity of 10 posts -10 coins. The callback only logs.
					EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Coins>(
						-GetLorroVel<CoinsLorroVel>().play_quantity.AsInt,
						CurrencyUpdateSource.Purchase,
						delegate (int newQuantity)
						{
							Log("GameVersus", "Actually removed play cost!");
						}));
				}
			}
		}

		protected IEnumerator InitPlayer(Player player)
		{
			yield return null;

			// Tournament player 0 gets the bottom board slot and any other player gets the top
			// one. The name is assigned before the publish and read inside the callback.
			string name = "user_bottom";
			SolitaireBoardKlondikeVM viewModel = null;
			// Callback run when the prefab is attached: it names the object and captures its view
			// model.
			SlotChannel.CustomModalSetup call_me_after_you_finish = new SlotChannel.CustomModalSetup(delegate (GameObject go)
			{
				go.name = name;
				viewModel = go.GetComponent<SolitaireBoardKlondikeVM>();
			});

			if (player == tournamentManager.GetTournamentModel().players[0])
			{
				this.eventBus.Publish<SlotChannel.AttachPrefab>(new SlotChannel.AttachPrefab("PlayerBoard", "SolitaireBoard", "user_versus_bottom", call_me_after_you_finish));
				// Reads viewModel right after Publish, so this relies on the callback having run
				// during the publish. AttachModel below uses the same value.
				userBottomBoardVM = viewModel as SolitaireBoardVersusVM;
			}
			else
			{ 
				name = "user_top";
				this.eventBus.Publish<SlotChannel.AttachPrefab>(new SlotChannel.AttachPrefab("PlayerBoard", "SolitaireBoard", "user_versus_top", call_me_after_you_finish));
				userTopBoardVM = viewModel as SolitaireBoardVersusVM;
			}

			// Every player's board is built from the same shuffle value, so both boards start from
			// the same shuffle.
			player.gameData.board = new SolitaireBoardModel(shuffleModel.GetValue(), player);
			Logger.Info("InitPlayer with shuffleID " + shuffleModel.GetValue().ToString() + " , type = " + shuffleModel.GetType());
			player.gameData.board.canDrag = true;
			player.gameData.board.moveWithAnimations = true;
			player.gameData.board.shouldHandleNewGameButton = true;
			viewModel.AttachModel(player.gameData.board);

			players.Add(player);
		}

		protected void AttachScoreManagerToPlayers()
		{
			// A single BonusManager is shared by all players. Each player gets their own
			// PlayerScore, and every board's score updates go to AtScoreUpdateEvent.
			BonusManager bonusManager = new BonusManager();
			bonusManager.Init(players);

			foreach (Player player in players)
			{
				player.managers.scoreManager = new PlayerScore(player, bonusManager);
				player.gameData.board.myBus.AddListener<BoardChannel.ScoreUpdateEvent>(this, AtScoreUpdateEvent);
			}
		}

		void OnDestroy()
		{
			eventBus.RemoveAllListeners(this);
		}
		//play pause
		public void AtPauseGame(GameChannel.PauseGame e)
		{
			Logger.Info("AtPauseGame");
			gameIsRunning = false;
		}

		public void AtResumeGame(GameChannel.ResumeGame e)
		{
			Logger.Info("AtResumeGame");
			gameIsRunning = true;
		}

		public void AtBeforeStopGame(GameChannel.BeforeStopGame e)
		{
			gameIsRunning = false;
			Logger.Info("AtStopGame -------- ");
			AnimationHelper.StartAllAnimationsInChildren(gameObject, "STOPGAME");
		}

		protected void AtApplicationPaused(ApplicationChannel.ApplicationPaused ev)
		{
			applicationIsActive = false;
			// Pauses only a running game, and records that this pause came from backgrounding.
			if (gameIsRunning)
			{
				gameIsPausedBecauseBackground = true;
				EventBus.Instance.Publish(new GameChannel.PauseGame());
			}
		}

		protected void AtApplicationResumed(ApplicationChannel.ApplicationResumed ev)
		{
			applicationIsActive = true;

			// Example: a running game is backgrounded, so it is paused and the flag is set; on
			// return the flag is cleared and ResumeGame is published. If the player had already
			// paused, gameIsRunning was false when the app was backgrounded, so the flag stayed
			// false and the game stays paused.
			if (gameIsPausedBecauseBackground)
			{
				gameIsPausedBecauseBackground = false;

				if (!gameIsRunning)
				{
					EventBus.Instance.Publish(new GameChannel.ResumeGame());
				}
			}
		}

		public void AtScoreUpdateEvent(BoardChannel.ScoreUpdateEvent ev)
		{
			// Any board's score change builds one RelativeScore over all players and sends that
			// same message to every board's bus, so each board receives both scores.
			GameVersusChannel.RelativeScore message = new GameVersusChannel.RelativeScore(players);
			
			foreach (Player player in players)
			{
				player.gameData.board.myBus.Publish(message);
			}
		}
	}
}
