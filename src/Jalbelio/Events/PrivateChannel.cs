namespace Jalbelio.Events
{
	/// <summary>
	/// Events published on a model's own bus.
	/// </summary>
	public class PrivateChannel : GameEvent
	{
		public string channelName = "PrivateChannel";

		/// <summary>
		/// A property of the model changed; name tells which one.
		/// </summary>
		public class PropertyUpdate<T> : PrivateChannel
		{
			public T oldValue;
			public T newValue;
			public string name;
		}
	}
}
