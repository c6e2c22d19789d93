// Stand-in for the Unity engine's scene management: one loaded scene, its events and LoadScene.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal Scene(string name) { this.name = name; }
		public string name { get; }
		public string path => name == null ? null : "Assets/" + name + ".unity";
		public int buildIndex => name == null ? -1 : 0;
		public bool IsValid() => name != null;
	}

	public static class SceneManager
	{
		internal static Scene active = new Scene("Main");
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;
		public static int sceneCount => 1;
		public static Scene GetActiveScene() => active;
		public static Scene GetSceneAt(int index) => index == 0 ? active : default;

		// The first scene is loaded once its objects are awake, before their Start.
		internal static void FirstLoaded() => sceneLoaded?.Invoke(active, LoadSceneMode.Single);

		// Drops every root object not kept by DontDestroyOnLoad; the new scene holds nothing until something builds it.
		public static void LoadScene(string sceneName)
		{
			foreach (var g in Engine.objects.Where(g => g.transform.parent == null && !g.keep).ToList()) Engine.Kill(g);
			var old = active;
			active = new Scene(sceneName);
			sceneUnloaded?.Invoke(old);
			activeSceneChanged?.Invoke(old, active);
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		}
	}
}
