// Stand-in for the Unity engine's components: Component, Behaviour, MonoBehaviour, Transform and Collider.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		internal bool on = true, isOn;
		public bool enabled
		{
			get => on;
			set { if (on == value) return; on = value; Engine.Refresh(this); }
		}
	}

	public class Collider : Behaviour { }

	public class BoxCollider : Collider { public Vector3 size; }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
		public Coroutine StartCoroutine(string methodName) => Begin((IEnumerator)Engine.Method(GetType(), methodName, 0).Invoke(this, null), methodName);
		Coroutine Begin(IEnumerator routine, string method)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, method = method, root = routine };
			c.stack.Push(routine);
			Engine.coroutines.Add(c);
			c.Run();
			return c;
		}
		void Stop(Predicate<Coroutine> which) { foreach (var c in Engine.coroutines) if (c.owner == this && which(c)) c.done = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) => Stop(c => c.root == routine);
		public void StopCoroutine(string methodName) => Stop(c => c.method == methodName);
		public void StopAllCoroutines() => Stop(c => true);

		public void Invoke(string methodName, float time) =>
			Engine.invokes.Add(new Invocation { owner = this, method = methodName, time = Engine.time + time });

		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform p;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Vector3 position
		{
			// World position here is only the sum of local positions up the parent chain, and a
			// parent's rotation and scale are not applied as they are in Unity. For example, a
			// child at local (1, 0, 0) under a parent at (5, 0, 0) with scale 2 is at (6, 0, 0)
			// here, while Unity puts it at (7, 0, 0).
			get => p == null ? localPosition : p.position + localPosition;
			set => localPosition = p == null ? value : value - p.position;
		}
		public Transform parent { get => p; set => SetParent(value); }
		public int childCount => children.Count;

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			Move(parent, worldPositionStays);
			Engine.Refresh(gameObject);
		}
		internal void Move(Transform parent, bool worldPositionStays)
		{
			var world = position;
			p?.children.Remove(this);
			p = parent;
			p?.children.Add(this);
			if (worldPositionStays) position = world;
		}

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
				if ((t = t.children.Find(c => c.name == part)) == null) break;
			return t;
		}
		public bool IsChildOf(Transform parent)
		{
			for (var t = this; t != null; t = t.p) if (t == parent) return true;
			return false;
		}
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}
}
