// Stand-in for UnityEngine (the engine): GameObject (components, activity, tags, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool self = true, inScene;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool addToScene)
		{
			this.name = name;
			tr = (Transform)AddComponentInternal(typeof(Transform));
			if (addToScene) EngineHost.AddToScene(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		/// <summary>
		/// Any string is accepted as a tag and any int as a layer here. Unity reports an error for
		/// a tag not defined in the project and for a layer outside 0 to 31.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (tr.parent == null || tr.parent.go.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value)
		{
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			if (inScene && !destroyed && was != activeInHierarchy) EngineHost.ActivationChanged(this, value);
		}

		internal Component AddComponentInternal(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			var c = (T)AddComponentInternal(typeof(T));
			if (inScene) EngineHost.Added(c);
			return c;
		}

		public Component GetComponent(Type type) { return comps.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T>() { return ActiveTree().SelectMany(g => g.comps).OfType<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return ActiveTree().SelectMany(g => g.comps).OfType<T>().ToArray(); }

		internal IEnumerable<GameObject> ActiveTree()
		{
			if (!activeInHierarchy) yield break;
			var stack = new Stack<GameObject>();
			stack.Push(this);
			while (stack.Count > 0) {
				GameObject g = stack.Pop();
				yield return g;
				for (int i = g.tr.children.Count - 1; i >= 0; i--) if (g.tr.children[i].go.self) stack.Push(g.tr.children[i].go);
			}
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in EngineHost.objects) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				Transform t = g.tr;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.go.name == parts[i]) { t = t.parent; i--; }
				if (i < 0 && (!name.StartsWith("/") || t == null)) return g;
			}
			return null;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!EngineHost.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (GameObject g in ActiveTree().ToList()) any |= EngineHost.Send(g, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
	}
}
