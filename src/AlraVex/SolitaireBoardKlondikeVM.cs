using System;
using Jalbelio.Events;
using HintPowerUp;
using UndoPowerUp;

namespace AlraVex
{
	/// <summary>
	/// The local player's Klondike board (the PlayerBoard/SolitaireBoard prefab): foundations,
	/// tableau and deck in its slots, its buttons and power-ups, and the floating scores.
	/// </summary>
	public class SolitaireBoardKlondikeVM : SolitaireBoardViewModel
	{
		public ScoringAnimationsViewModel scoringAnimations;

		/// <summary>
		/// Which of the PlayerBoard and DeckContainer prefabs of a side this board uses.
		/// </summary>
		protected virtual string side
		{
			get { return "Bottom"; }
		}

		/// <summary>
		/// Puts the board on screen: the views (unless AttachModel made them), the deal, then the
		/// player's power-ups and the floating scores. Give the board its end-of-game bus and its
		/// scorer afterwards, then start the game.
		/// </summary>
		public void Init(SolitaireBoardModel board)
		{
			if (model == null)
			{
				AttachModel(board);
			}
			board.myBus.Publish(new SolitaireChannel.StartDeal());
			board.player.managers.hintStrategy = board.hintStrategy;
			AttachPowerUps(board.player.managers);
			scoringAnimations.AttachToBoardBus(this);
		}

		protected override void AttachPiles()
		{
			AttachFoundations();
			Attach("PlayerBoard", "GameboardPiles" + side, "slot_tableau", go => AddPileViews(go, "Tableau", model.pilesTableau));
			Attach("DeckContainer", "DeckContainer" + side, "slot_deck", go =>
			{
				AddPileView(model.pileDraw, go.transform.Find("Draw"));
				AddPileView(model.pileDiscard, go.transform.Find("Discard"));
			});
		}

		protected void AttachFoundations()
		{
			Attach("PlayerBoard", "PlayerFoundation" + side, "slot_foundations", go =>
			{
				foreach (CardSuit suit in Enum.GetValues(typeof(CardSuit)))
				{
					AddPileView(model.pileFoundations[suit], go.transform.Find("Foundation" + (int)suit));
				}
			});
		}

		/// <summary>
		/// Hint, undo (its uses counted on the button), new game, auto-end and magic on the board (its
		/// button on the user's board in a build with magic).
		/// </summary>
		protected virtual void AttachPowerUps(PlayerManagers managers)
		{
			SolitaireBoardModel board = model;
			managers.hintManager = new HintManager(board, managers.hintStrategy);
			Attach("HintButton", "HintButton", "slot_hint", go => go.GetComponent<HintTouchInput>().AttachToBoardBus(board.myBus));
			Attach("UndoButton", "UndoButton", "slot_undo", go =>
			{
				go.GetComponent<UndoTouchInput>().AttachToBoardBus(board.myBus);
				LimitedUsageVM uses = go.GetComponent<LimitedUsageVM>();
				uses.AttachModel(new LimitedUsageModel(uses.defaultQuantity, uses.ID));
				managers.undoManager = new UndoManager(board.player, uses.model);
			});
			Attach("NewGameButton", "NewGameButton", "slot_new_game", go => go.GetComponent<NewGameButton>().AttachToBoard(board));
			managers.autoEndManager = new AutoEndManager(board.player);
			if (board.player.isLocalPlayer && GetLorroVel<MagicLorroVel>() != null)
			{
				Attach("MagicButton", "ButtonMagicUse", "slot_magic", go => go.GetComponent<MagicButton>().AttachToBoardBus(this));
			}
			managers.magicManager = new UserBoardMagicManager();
			managers.magicManager.AttachToBoard(board);
		}
	}
}
