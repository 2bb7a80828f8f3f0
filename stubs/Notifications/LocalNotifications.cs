// Stand-in for the device's local notifications service, written for this project to run the game
// under .NET: nothing is shown; it keeps the ids of the pending notifications and logs each one
// scheduled or cancelled ("[notifications] ...").
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotifications
{
	static readonly HashSet<int> pending = new HashSet<int>();

	/// <summary>
	/// Schedules a notification, replacing a pending one with the same id.
	/// </summary>
	public static void Schedule(int id, string title, string text)
	{
		pending.Add(id);
		Debug.Log("[notifications] scheduled " + id + " " + title + ": " + text);
	}

	public static void Cancel(int id)
	{
		if (pending.Remove(id))
		{
			Debug.Log("[notifications] cancelled " + id);
		}
	}
}
