// Stand-in for the FelloPush push-notification plugin: keeps the scheduled local notifications in a list instead of handing them to the OS.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FelloPush : MonoBehaviour
{
	public class LocalNotification
	{
		public string Message;
		public DateTime Date;
		public string Tag;
	}

	/// <summary>Notifications scheduled and not cancelled, in scheduling order.</summary>
	public readonly List<LocalNotification> LocalNotifications = new List<LocalNotification>();

	public void ScheduleLocalNotification(string message, DateTime date, string tag)
	{
		LocalNotifications.Add(new LocalNotification { Message = message, Date = date, Tag = tag });
	}

	/// <summary>Cancels every scheduled notification with this message text.</summary>
	public void CancelLocalNotification(string message)
	{
		LocalNotifications.RemoveAll(n => n.Message == message);
	}
}
