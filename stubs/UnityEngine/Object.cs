// Stand-in for the Unity engine's base object: names, destruction, the engine's null check and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		int gen = Engine.gen;
		internal bool dead;
		string _name = "";

		internal bool alive => !dead && gen == Engine.gen;
		public virtual string name { get => _name; set => _name = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null) return (object)b == null || !b.alive;
			if ((object)b == null) return !a.alive;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;

		public static void Destroy(Object obj, float t = 0f) { if (obj != null) Engine.doomed.Add((obj, Engine.time + t)); }
		/// <summary>
		/// Any GameObject, root or not, is marked to be kept; Unity keeps only root GameObjects and
		/// warns for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { if (target is GameObject g) g.keep = true; else if (target is Component c) c.gameObject.keep = true; }

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			// Only GameObjects in Engine.objects and their components are searched, so a
			// ScriptableObject instance is never found here, unlike Unity.
			foreach (var g in Engine.objects)
				if (g.activeInHierarchy) found.AddRange(new Object[] { g }.Concat(g.components).OfType<T>());
			return found.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, Quaternion.identity);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, Quaternion.identity);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, position, rotation);

		// A copy of the original's tree; fields that pointed inside the tree point at the copy's counterparts.
		static Object Clone(Object original, Transform parent, Vector3? position, Quaternion rotation)
		{
			if (!(original is GameObject) && !(original is Component))
			{
				// A shallow MemberwiseClone, so lists and class fields stay shared; Unity copies
				// serialized fields into new instances.
				var o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return o;
			}
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			var root = Copy(src, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			root.name = src.name + "(Clone)";
			root.transform.Move(parent, false);
			// The rotation is set as the local rotation, while Unity applies it in world space, so
			// the two differ under a rotated parent.
			if (position != null) { root.transform.position = position.Value; root.transform.localRotation = rotation; }
			else if (parent == null) root.transform.localPosition = src.transform.position;
			Engine.Refresh(root);
			return (Object)map[original];
		}

		static GameObject Copy(GameObject s, Dictionary<object, object> map)
		{
			var g = new GameObject(s.name) { active = s.active, tag = s.tag, layer = s.layer };
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.localPosition = s.transform.localPosition;
			g.transform.localRotation = s.transform.localRotation;
			g.transform.localScale = s.transform.localScale;
			foreach (var c in s.components.Where(c => !(c is Transform)))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				if (c is Behaviour b) ((Behaviour)n).on = b.on;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (var child in s.transform.children)
				Copy(child.gameObject, map).transform.Move(g.transform, false);
			return g;
		}

		// What the engine serializes: public fields and [SerializeField] ones of a serialized type; the engine's
		// own base classes keep their state, and a field it does not serialize keeps the copy's own initial value.
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && Serialized(f.FieldType))
						f.SetValue(to, Remap(f.GetValue(from), map));
		}

		// Values, strings, the engine's objects, [Serializable] classes of the game, and arrays and lists of those.
		static bool Serialized(Type t)
		{
			if (t.IsArray) return Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			// Any value type passes, DateTime or Nullable included, and so do nested arrays or
			// lists, which Unity does not serialize.
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
			if (v != null && v.GetType().IsDefined(typeof(SerializableAttribute), false) && v.GetType().IsClass && !(v is Delegate) && v.GetType().Assembly != typeof(object).Assembly)
			{
				if (map.TryGetValue(v, out var done)) return done;
				var copy = Activator.CreateInstance(v.GetType(), true);
				map[v] = copy;
				CopyFields(v, copy, map);
				return copy;
			}
			if (v is Array a && a.Rank == 1)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in l) copy.Add(Remap(x, map));
				return copy;
			}
			return v;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var o = (T)Activator.CreateInstance(typeof(T), true);
			Engine.Call(o, "Awake");
			Engine.Call(o, "OnEnable");
			return o;
		}
	}

	public class Texture2D : Object
	{
		public int width { get; }
		public int height { get; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
}
