using System.Collections;

namespace AlraVex
{
	/// <summary>
	/// How a computer opponent plays: one coroutine run per start.
	/// </summary>
	public interface IPlayerAutoControllerStrategy
	{
		IEnumerator Start();
	}
}
