using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the objects that currently listen to input and sends them the keys pressed, by InputEvents name.
/// </summary>
public class JalririaInputManager : MonoBehaviour
{
	public static List<IInputListener> listeners = new List<IInputListener>();
	public static Dictionary<KeyCode, string> keys = new Dictionary<KeyCode, string> { { KeyCode.Return, InputEvents.Confirm }, { KeyCode.Escape, InputEvents.Close } };

	void Awake()
	{
		// A new scene starts with no listeners of the one before.
		listeners.Clear();
	}

	void Update()
	{
		foreach (var key in keys)
			if (Input.GetKeyDown(key.Key))
				foreach (var listener in listeners.ToArray())
					if (listener is IInputKeyListener keyListener)
						keyListener.OnKeyPress(key.Value, true);
	}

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
