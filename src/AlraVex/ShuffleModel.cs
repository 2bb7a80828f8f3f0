using Jalbelio.Base;
using Jalbelio.Events;

namespace AlraVex
{
	/// <summary>
	/// The shuffle value a match deals from; boards given the same value are dealt alike. Each new one
	/// is shown in the debug menu's ShuffleID row.
	/// </summary>
	public class ShuffleModel : MHModel
	{
		readonly int value;

		public ShuffleModel() : this(UnityEngine.Random.Range(0, int.MaxValue))
		{
		}

		public ShuffleModel(int value)
		{
			this.value = value;
			eventBus.Publish(new DebugChannel.ShuffleID { value = value });
		}

		public int GetValue()
		{
			return value;
		}
	}
}
