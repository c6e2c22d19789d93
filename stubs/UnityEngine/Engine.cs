// Stand-in for the Unity engine's player loop: the clock, the frame loop and the messages it sends by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameTime = 1f / 60f;
		internal static double time, unscaledTime;
		internal static int frame, gen;
		internal static bool inFrame;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(Object obj, double time)> doomed = new List<(Object, double)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		public static void Reset()
		{
			gen++;
			objects.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear();
			time = unscaledTime = 0;
			frame = 0;
			Time.timeScale = 1f;
			Random.InitState(0);
			Input.Clear();
			Resources.assets.Clear();
			Social.Active = new Local();
			PlayerPrefs.prefs = null;
			SceneManager.active = new Scene("Main");
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				frame++;
				inFrame = true;
				Input.NextFrame();
				if (frame == 1) SceneManager.FirstLoaded();
				// Each frame sends only Start, Update and LateUpdate, with no FixedUpdate or
				// physics step as in Unity's player loop. Ordinary coroutines resume after Update,
				// and end-of-frame ones resume after LateUpdate.
				foreach (var b in Behaviours()) if (b.isOn && !b.started) { b.started = true; Call(b, "Start"); }
				foreach (var b in Behaviours()) if (b.isOn && b.started) Call(b, "Update");
				RunCoroutines(false);
				foreach (var inv in invokes.ToArray())
				{
					if (!invokes.Contains(inv) || time < inv.time - 1e-6) continue;
					invokes.Remove(inv);
					if (!Call(inv.owner, inv.method)) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				}
				foreach (var b in Behaviours()) if (b.isOn && b.started) Call(b, "LateUpdate");
				RunCoroutines(true);
				foreach (var d in doomed.Where(d => d.time <= time + 1e-6).ToList()) { doomed.Remove(d); Kill(d.obj); }
				inFrame = false;
				// Every frame lasts exactly FrameTime scaled by timeScale, so deltaTime stays
				// constant, whereas Unity measures each real frame's duration.
				time += FrameTime * Time.timeScale;
				unscaledTime += FrameTime;
			}
		}

		public static void Advance(float seconds)
		{
			double end = time + seconds;
			do Step(); while (time < end - 1e-6 && Time.timeScale > 0);
		}

		static List<MonoBehaviour> Behaviours() => objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray()) if (c.Ready(endOfFrame)) c.Run();
			coroutines.RemoveAll(c => c.done);
		}

		// Awakes what became active, sends OnEnable/OnDisable where a behaviour's state changed, stops coroutines of inactive objects.
		internal static void Refresh(GameObject g)
		{
			foreach (var c in g.components.ToArray()) Refresh(c);
			foreach (var t in g.transform.children.ToArray()) Refresh(t.gameObject);
		}

		internal static void Refresh(Component c)
		{
			if (c.go == null || !c.alive) return;
			if (!c.awoken && c.go.activeInHierarchy) { c.awoken = true; Call(c, "Awake"); }
			if (c is Behaviour b && b.alive)
			{
				bool on = b.awoken && b.on && b.go.activeInHierarchy;
				if (on != b.isOn) { b.isOn = on; Call(b, on ? "OnEnable" : "OnDisable"); }
			}
			if (c is MonoBehaviour m && !c.go.activeInHierarchy) m.StopAllCoroutines();
		}

		// The application's end: OnApplicationQuit to the scene's scripts, then the scene is destroyed.
		internal static void Quit()
		{
			foreach (var b in Behaviours()) if (b.isOn) Call(b, "OnApplicationQuit");
			foreach (var g in objects.Where(g => g.transform.parent == null && !g.asset).ToList()) Kill(g);
		}

		internal static void Kill(Object o)
		{
			if (!o.alive) return;
			if (o is GameObject g)
			{
				g.transform.Move(null, false);
				KillTree(g);
			}
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component c) { KillComponent(c); c.go?.components.Remove(c); }
			else o.dead = true;
		}

		static void KillTree(GameObject g)
		{
			foreach (var t in g.transform.children.ToArray()) KillTree(t.gameObject);
			foreach (var c in g.components.ToArray()) KillComponent(c);
			g.dead = true;
			objects.Remove(g);
		}

		static void KillComponent(Component c)
		{
			if (c is Behaviour b && b.isOn) { b.isOn = false; Call(b, "OnDisable"); }
			if (c.awoken) Call(c, "OnDestroy");
			c.dead = true;
			foreach (var co in coroutines) if (co.owner == c) co.done = true;
			invokes.RemoveAll(i => i.owner == c);
		}

		// The game's method of that name the engine would call: any access level, the most derived one.
		internal static MethodInfo Method(Type type, string name, int parameters)
		{
			if (!methods.TryGetValue((type, name, parameters), out var m))
			{
				for (var t = type; m == null && t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
				methods[(type, name, parameters)] = m;
			}
			return m;
		}

		internal static bool Call(object target, string name, object arg = null)
		{
			var m = arg == null ? Method(target.GetType(), name, 0) : Method(target.GetType(), name, 1) ?? Method(target.GetType(), name, 0);
			if (m == null) return false;
			try
			{
				var result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime => Engine.FrameTime * timeScale;
		public static float time => (float)Engine.time;
		/// <summary>
		/// This value grows by FrameTime per stepped frame and does not follow the wall clock as it
		/// does in Unity.
		/// </summary>
		public static float realtimeSinceStartup => (float)Engine.unscaledTime;
		public static int frameCount => Engine.frame;
	}
}
