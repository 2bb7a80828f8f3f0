namespace AlraVex
{
	public enum ResultType
	{
		Won,
		Won4K,
		Lost,
		Lost4K,
		Draw,
		Abandon,
		Forfeit
	}

	/// <summary>
	/// The outcome of a game for the local player.
	/// </summary>
	public interface IEndGameResult
	{
		ResultType GetResult();
		int GetLocalUserScore();
		bool IsAnyWin();
		bool IsAnyLose();
		int GetLocalUserCardsSent();
	}
}
