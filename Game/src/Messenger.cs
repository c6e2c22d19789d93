/*
 * Routes named messages to GameObjects: Listen registers an object under a name, StopListen
 * removes it, and Send calls each listener's handler through Unity's SendMessage. The table is
 * static, so registrations last until removed, and an object registered twice is called twice.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named messages to the objects listening for them: Send("choosePlayer", msg) calls
/// _ChoosePlayer(msg) on each listener.
/// </summary>
public static class Messenger
{
	static Dictionary<string, List<GameObject>> listeners = new Dictionary<string, List<GameObject>>();

	public static void Listen(string message, GameObject listener)
	{
		if (!listeners.ContainsKey(message))
			listeners[message] = new List<GameObject>();
		listeners[message].Add(listener);
	}

	public static void StopListen(string message, GameObject listener)
	{
		if (listeners.ContainsKey(message))
			listeners[message].Remove(listener);
	}

	public static void Send(string message, object msg)
	{
		List<GameObject> targets;
		// A copy is iterated so handlers may Listen or StopListen while the message is being sent.
		if (listeners.TryGetValue(message, out targets))
			foreach (GameObject target in targets.ToArray())
				target.SendMessage("_" + char.ToUpper(message[0]) + message.Substring(1), msg);
	}
}
