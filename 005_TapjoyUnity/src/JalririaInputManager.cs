using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the objects that currently listen to input.
/// </summary>
public class JalririaInputManager : MonoBehaviour
{
	public static List<IInputListener> listeners = new List<IInputListener>();

	public static void RegisterListener(IInputListener listener)
	{
		if (!listeners.Contains(listener))
			listeners.Add(listener);
	}

	public static void UnregisterListener(IInputListener listener)
	{
		listeners.Remove(listener);
	}
}
