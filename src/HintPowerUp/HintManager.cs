/*
 * Subscribes to the board bus's hint action at construction. Each action asks the strategy for a
 * hint, then either disables the hint feature when there is none, or confirms the action and
 * requests the hint's animation.
 */
using AlraVex;
using Jalbelio.Base;

namespace HintPowerUp
{
	/// <summary>
	/// Answers the hint button: shows the strategy's next hint on the board.
	/// </summary>
	public class HintManager : MHModel
	{
		readonly SolitaireBoardModel board;
		readonly HintStrategy strategy;

		public HintManager(SolitaireBoardModel board, HintStrategy strategy)
		{
			this.board = board;
			this.strategy = strategy;
			board.myBus.AddListener<BoardChannel.HintActionEvent>(this, AtHintAction);
		}

		void AtHintAction(BoardChannel.HintActionEvent e)
		{
			Hint hint = strategy.getAvailableHint();
			if (hint == null)
			{
				// Returns without publishing HintActionEventValid, so that event is only seen for
				// actions that found a hint.
				board.myBus.Publish(new BoardChannel.HintStateEvent(HintState.Disabled));
				return;
			}
			// Confirms the action before requesting the animation.
			board.myBus.Publish(new BoardChannel.HintActionEventValid());
			board.myBus.Publish(new BoardChannel.HintAnimationRequestEvent(hint));
		}
	}
}
