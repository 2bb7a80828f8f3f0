using Jalbelio.Base;

namespace AlraVex
{
	/// <summary>
	/// The shuffle value a match deals from; boards given the same value are dealt alike.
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
		}

		public int GetValue()
		{
			return value;
		}
	}
}
