using System.Collections;
using System.Collections.Generic;
using AlraVex;
using Jalbelio.Base;
using Jalbelio.Events;

namespace Jalbelio.SinglePlayer
{
	/// <summary>
	/// The single-player game on its screen: the local player's board dealt from the manager's
	/// shuffle with its scorer, the menu bar, the undo and auto-win buttons connected to the board;
	/// the game starts, and is timed, once the menu bar listens.
	/// </summary>
	public class GameSinglePlayer : MHBehaviour
	{
		SinglePlayerTournamentManager tm;

		void Start()
		{
			base.Start();
			eventBus.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, e => tm = e.instance as SinglePlayerTournamentManager);
			Player user = tm.GetLocalPlayer();
			user.gameData = new PlayerGameData(user);
			SolitaireBoardModel board = new SolitaireBoardModel(tm.GetShuffle(), user);
			board.canDrag = board.moveWithAnimations = true;
			board.endGameManagerBus = EventBus.BusFactory();
			user.gameData.board = board;

			SolitaireBoardKlondikeVM boardView = null;
			Attach("PlayerBoard", "SolitaireBoard", "user_board", go => boardView = go.GetComponent<SolitaireBoardKlondikeVM>());
			Attach("MenuBar", "MenuBarSinglePlayer", "menu_bar", go => go.GetComponent<MenuBarSinglePlayer>().Init(board, boardView));
			boardView.Init(board);
			// The scorer hears each arrival after the board view has spawned its floating number, and
			// the auto-end manager listens again after it, so the card it sends next finishes a board
			// whose every card is already counted.
			user.managers.scoreManager = new PlayerScoreSinglePlayer(user);
			user.managers.autoEndManager.Disable();
			user.managers.autoEndManager.Enable();
			board.myBus.Publish(new SolitaireChannel.ConnectPowerUpToBoardBus<GameBoardInsertable.UseUndo>(boardView.transform.Find("slot_undo").GetChild(0).gameObject));
			Attach("AutoWinButton", "AutoWinButton", "slot_auto_win", go => board.myBus.Publish(new SolitaireChannel.ConnectPowerUpToBoardBus<GameBoardInsertable.AutoEnd>(go)));
			StartCoroutine(StartGame(user));
		}

		void Attach(string feature, string element, string slot, SlotChannel.CustomModalSetup setup)
		{
			eventBus.Publish(new SlotChannel.AttachPrefab(feature, element, slot, setup, gameObject));
		}

		IEnumerator StartGame(Player user)
		{
			yield return null;
			user.gameData.boardTimer = new BoardTimer();
			SolitaireBoardModel board = user.gameData.board;
			eventBus.Publish(new GameChannel.StartGame(new List<Player> { user }, board.myBus, board.endGameManagerBus));
		}

		void OnDestroy()
		{
			eventBus.RemoveAllListeners(this);
		}
	}
}
