// Stand-in for the Unity engine's services: Debug, Application, PlayerPrefs, Resources and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message) => message == null ? "Null" : message.ToString().TrimEnd('\n', '\r');
		/// <summary>
		/// Messages go to stdout, warnings get a "Warning: " prefix, errors go to stderr with an
		/// "Error: " prefix, and context is ignored; Unity's console keeps the log type and the
		/// context object instead.
		/// </summary>
		public static void Log(object message, Object context = null) => Console.Out.WriteLine(Text(message));
		public static void LogWarning(object message, Object context = null) => Console.Out.WriteLine("Warning: " + Text(message));
		public static void LogError(object message, Object context = null) => Console.Error.WriteLine("Error: " + Text(message));
		public static void LogException(Exception exception, Object context = null) => Console.Error.WriteLine(exception);
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android }

	// The window's size in pixels.
	public static class Screen
	{
		/// <summary>
		/// Fixed, writable fields here; in Unity these are read-only and follow the real window.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				// Read from GAME_DATA_PATH, else a temp folder, and created on every read; Unity
				// derives the path from the company and product.
				var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static bool isEditor => false;
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// A fixed value here; Unity returns the version set in the player settings.
		/// </summary>
		public static string version => "1.0";
		/// <summary>
		/// Only logs the address; no browser opens as it does in Unity.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
		public static void Quit() { Engine.Quit(); PlayerPrefs.Save(); Debug.Log("Quit"); }
	}

	// Kept in persistentDataPath/playerprefs.txt, one "key type value" line each, key and value escaped.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> prefs;
		static string loadedFrom;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

		static Dictionary<string, object> Prefs
		{
			get
			{
				var file = FilePath;
				if (prefs != null && loadedFrom == file) return prefs;
				prefs = new Dictionary<string, object>();
				loadedFrom = file;
				if (File.Exists(file))
					foreach (var p in File.ReadAllLines(file).Select(l => l.Split(' ')).Where(p => p.Length == 3))
					{
						var v = Uri.UnescapeDataString(p[2]);
						prefs[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : v;
					}
				return prefs;
			}
		}

		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void SetString(string key, string value) => Prefs[key] = value;
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) => Prefs.Remove(key);
		public static void Save() => File.WriteAllLines(FilePath, Prefs.Select(p => Uri.EscapeDataString(p.Key) + " " + (p.Value is int ? "i" : p.Value is float ? "f" : "s")
			+ " " + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// A registered GameObject is an asset, out of the scene: it gets no messages until a copy is instantiated.
		public static void Register(string name, Object asset)
		{
			assets[name] = asset;
			if (asset is GameObject g) { g.asset = true; Engine.Refresh(g); }
		}
		public static Object Load(string path) => assets.TryGetValue(path, out var o) ? o : null;
	}

	// Public fields and [SerializeField] private ones, as the engine serializes them.
	public static class JsonUtility
	{
		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			var sb = new StringBuilder();
			Fields(sb, obj);
			return sb.ToString();
		}

		static void Fields(StringBuilder sb, object o)
		{
			var types = new List<Type>();
			for (var t = o.GetType(); t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType) types.Insert(0, t);
			var fields = types.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))).ToList();
			sb.Append('{');
			for (int i = 0; i < fields.Count; i++)
			{
				sb.Append(i > 0 ? "," : "").Append(Quote(fields[i].Name)).Append(':');
				Write(sb, fields[i].GetValue(o) ?? (fields[i].FieldType == typeof(string) ? "" : null));
			}
			sb.Append('}');
		}

		static void Write(StringBuilder sb, object v)
		{
			if (v == null) sb.Append("null");
			else if (v is string s) sb.Append(Quote(s));
			else if (v is bool b) sb.Append(b ? "true" : "false");
			else if (v.GetType().IsPrimitive) sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
			else if (v is IList list)
			{
				sb.Append('[');
				for (int i = 0; i < list.Count; i++) { sb.Append(i > 0 ? "," : ""); Write(sb, list[i]); }
				sb.Append(']');
			}
			else Fields(sb, v);
		}

		static string Quote(string s) => "\"" + JsonEncodedText.Encode(s, JavaScriptEncoder.UnsafeRelaxedJsonEscaping) + "\"";
	}
}
