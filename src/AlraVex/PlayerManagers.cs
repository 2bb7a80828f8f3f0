/*
 * Groups one player's managers in public fields. Player.Init creates it with every field null.
 * PlayerAutoController reads hintStrategy when it is built, so that field must be set before then.
 */
using Jalbelio.Base;

namespace AlraVex
{
	public class PlayerManagers : MHModel
	{
		public HintPowerUp.HintStrategy hintStrategy;
		public HintPowerUp.HintManager hintManager;
		public UserBoardMagicManager magicManager;
		public AutoEndManager autoEndManager;
		public UndoPowerUp.UndoManager undoManager;
		public CardHighlightManager cardHighlightManager;
		public IPlayerScore scoreManager;


		public PlayerAutoController playerAutoController;

		public BoardMagicManager playerMagicManager;


		public Jalbelio.BoardMessages.BoardMessagesManager boardMessagesManager;

	}
}
