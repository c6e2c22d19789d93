// Stand-in for the Unity engine's GameObject: activity, components and lookups by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, asset, keep;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			transform = new Transform { go = this };
			this.components.Add(transform);
			Engine.objects.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value || !alive) return;
			active = value;
			Engine.Refresh(this);
		}

		/// <summary>
		/// This matches the whole name only, whereas Unity's GameObject.Find also reads a name
		/// containing '/' as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.Find(g => g.name == name && g.activeInHierarchy);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Engine.Refresh(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}
		void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(components.OfType<T>());
			foreach (var child in transform.children) child.gameObject.Collect(found, includeInactive);
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (var c in components.OfType<MonoBehaviour>().ToArray()) received |= Engine.Call(c, methodName, value);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
