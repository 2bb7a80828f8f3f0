using Jalbelio.Base;

namespace Jalbelio.BoardMessages
{
	/// <summary>
	/// The conditions under which a board shows its messages (BoardMessagesLorroVel picks a set).
	/// </summary>
	public interface IBoardMessagesConditions
	{
	}

	public class DefaultBoardMessagesConditions : IBoardMessagesConditions
	{
		public readonly bool hasSounds;

		public DefaultBoardMessagesConditions(bool hasSounds)
		{
			this.hasSounds = hasSounds;
		}
	}

	/// <summary>
	/// A player's slot for the board's messages (PlayerManagers.boardMessagesManager).
	/// </summary>
	public class BoardMessagesManager : MHModel
	{
	}
}
