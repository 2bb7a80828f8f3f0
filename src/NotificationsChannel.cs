using System;
using Jalbelio.Events;

/// <summary>
/// Local notifications to schedule or cancel, by kind (MHIAP.NotificationType).
/// </summary>
public class NotificationsChannel : GameEvent
{
	public string channelName = "NotificationsChannel";

	public Enum notificationType;

	public class ScheduleNotification : NotificationsChannel
	{
		public ScheduleNotification(Enum notificationType) { this.notificationType = notificationType; }
	}

	public class CancelNotification : NotificationsChannel
	{
		public CancelNotification(Enum notificationType) { this.notificationType = notificationType; }
	}
}
