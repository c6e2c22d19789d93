// Stand-in for the Unity engine's input: keys, buttons and axes the host or a test feeds in.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<object> pressed = new HashSet<object>(), down = new HashSet<object>(), up = new HashSet<object>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;

		// The key (or button) is down during the next frame and up the frame after.
		public static void Press(KeyCode key) => pressed.Add(key);
		public static void Press(string button) => pressed.Add(button);
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKey(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool anyKeyDown => down.Count > 0;
		public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
		public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;

		internal static void NextFrame() { up = down; down = pressed; pressed = new HashSet<object>(); }
		internal static void Clear() { pressed.Clear(); down.Clear(); up.Clear(); axes.Clear(); mousePosition = Vector3.zero; }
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
		Mouse0, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
	}
}
