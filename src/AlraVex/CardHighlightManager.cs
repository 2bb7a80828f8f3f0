using Jalbelio.Base;

namespace AlraVex
{
	/// <summary>
	/// A player's slot for the board's highlight handling (PlayerManagers.cardHighlightManager).
	/// </summary>
	public class CardHighlightManager : MHModel
	{
	}
}
