using System;
using Jalbelio.Base;

/// <summary>
/// Answers the NotificationsChannel: hands each notification on to the device, one per kind, with
/// the app's name as title and the text NOTIFICATION_&lt;KIND&gt;. A scene component.
/// </summary>
public class NotificationsManager : MHBehaviour
{
	void Awake()
	{
		eventBus.AddListener<NotificationsChannel.ScheduleNotification>(this, e =>
			LocalNotifications.Schedule(Convert.ToInt32(e.notificationType), ConfigManager.ConfigMain.App_name,
				Language.Get("NOTIFICATION_" + e.notificationType.ToString().ToUpperInvariant())));
		eventBus.AddListener<NotificationsChannel.CancelNotification>(this, e =>
			LocalNotifications.Cancel(Convert.ToInt32(e.notificationType)));
	}

	void OnDestroy()
	{
		eventBus.RemoveAllListeners(this);
	}
}
