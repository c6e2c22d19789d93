using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the objects that currently listen to input and hands them each key pressed on the
/// engine's Input, by its InputEvents name, and the left stick while it is off centre; while a
/// popup is open, the newest popup alone takes the input.
/// </summary>
public class JalririaInputManager : MonoBehaviour
{
	public static List<IInputListener> listeners = new List<IInputListener>();

	public static readonly Dictionary<KeyCode, string> keys = new Dictionary<KeyCode, string>
	{
		{ KeyCode.Escape, InputEvents.Close }, { KeyCode.Return, InputEvents.Confirm }, { KeyCode.KeypadEnter, InputEvents.Confirm },
		{ KeyCode.UpArrow, InputEvents.MoveUp }, { KeyCode.DownArrow, InputEvents.MoveDown },
		{ KeyCode.LeftArrow, InputEvents.MoveLeft }, { KeyCode.RightArrow, InputEvents.MoveRight },
		{ KeyCode.PageUp, InputEvents.ScrollUp }, { KeyCode.PageDown, InputEvents.ScrollDown },
	};

	public static void RegisterListener(IInputListener listener)
	{
		if (!listeners.Contains(listener))
			listeners.Add(listener);
	}

	public static void UnregisterListener(IInputListener listener)
	{
		listeners.Remove(listener);
	}

	void Update()
	{
		listeners.RemoveAll(X => X as Object == null);
		IInputListener popup = listeners.FindLast(X => X is Popup);
		IInputListener[] targets = popup != null ? new[] { popup } : listeners.ToArray();
		foreach (var key in keys)
			if (Input.GetKeyDown(key.Key))
				foreach (var listener in targets)
					if (listener is IInputKeyListener && listeners.Contains(listener))
						((IInputKeyListener)listener).OnKeyPress(key.Value, true);
		Vector2 stick = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		if (stick != Vector2.zero)
			foreach (var listener in targets)
				if (listener is IMovementAxisListener && listeners.Contains(listener))
					((IMovementAxisListener)listener).OnAxisMovement(InputEvents.LeftStick, stick);
	}
}
