// Stand-in for the Tapjoy ad SDK's internal Unity binding: the native binding, the engine hooks and the scene wrapper.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TapjoyUnity.Internal
{
	public static class ApiBindingAndroid
	{
		// Binds the SDK to the app: the app's runtime callbacks class gives the user id the SDK reports.
		public static void Install()
		{
			Type type = Array.Find(typeof(TapjoyRuntimeCallbacks).Assembly.GetTypes(), t => t.IsSubclassOf(typeof(TapjoyRuntimeCallbacks)) && !t.IsAbstract);
			UnityDependency.userId = type == null ? null : ((TapjoyRuntimeCallbacks)Activator.CreateInstance(type)).GetFyberUserId();
			Debug.Log("Tapjoy: binding installed");
		}
	}

	public static class UnityCompat
	{
		[Serializable]
		public struct SceneCompat
		{
			[NonSerialized] public object scene;
			public bool isValid;
			public int buildIndex;
			public string name;
			public string path;

			public SceneCompat(object scene, bool isValid, int buildIndex, string name, string path)
			{
				this.scene = scene;
				this.isValid = isValid;
				this.buildIndex = buildIndex;
				this.name = name;
				this.path = path;
			}
		}
	}

	// The engine's side as the SDK sees it: the app sets the hooks, and each scene event becomes one JSON record.
	public static class UnityDependency
	{
		[Serializable]
		class SceneEvent
		{
			public string type;
			public string user;
			public UnityCompat.SceneCompat scene;
			public int mode;
			public string active;
			public List<string> loaded = new List<string>();
		}

		internal static string userId;
		public static Func<int> sceneCount;
		public static Func<UnityCompat.SceneCompat> GetActiveScene;
		public static Func<int, UnityCompat.SceneCompat> GetSceneAt;
		public static Func<object, string> ToJson;
		public static readonly List<string> Sent = new List<string>();

		public static void OnActiveSceneChanged(UnityCompat.SceneCompat oldScene, UnityCompat.SceneCompat newScene) { Send("activeSceneChanged", newScene, 0); }
		public static void OnSceneLoaded(UnityCompat.SceneCompat scene, int mode) { Send("sceneLoaded", scene, mode); }
		public static void OnSceneUnloaded(UnityCompat.SceneCompat scene) { Send("sceneUnloaded", scene, 0); }

		static void Send(string type, UnityCompat.SceneCompat scene, int mode)
		{
			SceneEvent e = new SceneEvent { type = type, user = userId, scene = scene, mode = mode, active = GetActiveScene().name };
			for (int i = 0; i < sceneCount(); i++)
				e.loaded.Add(GetSceneAt(i).name);
			Sent.Add(ToJson(e));
			Debug.Log("Tapjoy: " + Sent[Sent.Count - 1]);
		}
	}
}
