// Stand-in for UnityEngine (the engine): Object (identity, destroyed-equals-null, Destroy, Instantiate, Find), Component, Behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		readonly int id = ++lastId;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		/// <summary>
		/// ToString writes the short type name, so a GameObject shows as "name (GameObject)", while
		/// Unity writes the full type name, such as UnityEngine.GameObject.
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { if (!IsNull(obj)) EngineHost.QueueDestroy(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineHost.DestroyNow(obj); }

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) return Cloner.Clone(go, null);
			// An original that is neither a GameObject nor a Component, such as a TextAsset, fails
			// this cast with an InvalidCastException, whereas Unity's Instantiate copies any
			// Object.
			Component c = (Component)original;
			return Cloner.Clone(c.gameObject, c);
		}

		public static Object FindObjectOfType(Type type) { return EngineHost.FindAll(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type) { return EngineHost.FindAll(type).ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.GetComponent<AudioSource>(); } }
		public Camera camera { get { return go.GetComponent<Camera>(); } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour mb && mb.awoken && !destroyed && go.activeInHierarchy && go.inScene) {
					if (value) EngineHost.Activate(mb); else EngineHost.Deactivate(mb, false);
				}
			}
		}
	}

	// Instantiate: copies a GameObject tree with its components' fields, pointing references inside the tree at the copies.
	static class Cloner
	{
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		internal static Object Clone(GameObject original, Component wanted)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			GameObject root = CopyTree(original, map, pairs);
			root.name = original.name + "(Clone)";
			root.transform.localPosition = original.transform.position;
			root.transform.localRotation = original.transform.rotation;
			foreach (var p in pairs) CopyFields(p.from, p.to, map);
			EngineHost.AddToScene(root);
			return wanted == null ? root : (Object)map[wanted];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var dst = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
			dst.self = src.self;
			map[src] = dst;
			Transform st = src.transform, dt = dst.transform;
			dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
			map[st] = dt;
			foreach (Component c in src.comps) {
				if (c is Transform) continue;
				Component copy = dst.AddComponentInternal(c.GetType());
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in st.children) {
				GameObject cc = CopyTree(child.go, map, pairs);
				cc.transform.SetParentRaw(dt);
			}
			return dst;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
			// Every instance field below the engine base types is copied, including fields marked
			// [NonSerialized], unlike Unity, which leaves those at what the new object's
			// constructor set.
			for (Type t = from.GetType(); t != null && !engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(from);
					if (Copy(v, map, out object copied)) f.SetValue(to, copied);
				}
		}

		// false: the value is not copied (the copy keeps what its constructor made), as with non-serialized fields.
		static bool Copy(object v, Dictionary<object, object> map, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object o) { if (map.TryGetValue(o, out object m)) result = m; return true; }
			// A value reached twice maps to one copy, so a [Serializable] instance shared by two
			// fields stays shared in the clone, while Unity's serializer gives each field its own
			// copy.
			if (map.TryGetValue(v, out object done)) { result = done; return true; }
			Type t = v.GetType();
			if (v is Array a) {
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) if (Copy(a.GetValue(i), map, out object e)) na.SetValue(e, i);
				result = na;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object x in (IList)v) nl.Add(Copy(x, map, out object e) ? e : null);
				result = nl;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System")) {
				object n = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				map[v] = n;
				CopyFields(v, n, map);
				result = n;
				return true;
			}
			return false;
		}
	}
}
