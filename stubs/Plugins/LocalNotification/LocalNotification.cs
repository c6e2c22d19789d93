// Stand-in for the device's local notification plug-in: a scheduled notification is kept by id with its
// time and text, and logged; there is no notification centre.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	public enum NotificationExecuteMode { Inexact, Exact, ExactAndAllowWhileIdle }

	public class Notification
	{
		public DateTime time;
		public string title;
		public string message;
	}

	public static readonly Dictionary<int, Notification> scheduled = new Dictionary<int, Notification>();

	public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
	{
		scheduled[id] = new Notification { time = DateTime.Now.AddSeconds(delay), title = title, message = message };
		Debug.Log("Notification " + id + " in " + delay + " s: " + title + " - " + message);
	}

	public static void CancelNotification(int id)
	{
		scheduled.Remove(id);
	}
}
