using Jalbelio.Base;
using UnityEngine;

namespace Jalbelio.SinglePlayer
{
	/// <summary>
	/// Time played on a board, counted from its creation.
	/// </summary>
	public class BoardTimer : MHModel
	{
		readonly float startTime = Time.time;

		public int GetTimerInSeconds()
		{
			return (int)(Time.time - startTime);
		}
	}
}
