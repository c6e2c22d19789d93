// Stand-in for the Unity engine's input: the keys the host or a test presses, and the axis values it sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		// The key is down during the next frame.
		public static void Press(KeyCode key) => pressed.Add(key);

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		// The axis (a stick held) keeps its value until it is set again.
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;

		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;

		internal static void NextFrame() { down = pressed; pressed = new HashSet<KeyCode>(); }
		internal static void Clear() { pressed.Clear(); down.Clear(); axes.Clear(); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter,
		UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
	}
}
