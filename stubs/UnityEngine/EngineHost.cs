// Stand-in for UnityEngine (the engine): the scene, the life cycle calls and the fixed-step frame loop that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static bool loadLevel;
		internal static Touch[] touches = new Touch[0];
		static List<MonoBehaviour> wakeQueue;
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Queue<Touch[]> touchFrames = new Queue<Touch[]>();
		static HashSet<(int, int)> overlaps = new HashSet<(int, int)>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		public static Action SceneBuilder;
		public static bool QuitRequested;
		public static Action<string> LogSink = Console.WriteLine;
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static void Reset(int seed = 0)
		{
			ClearScene();
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			touchFrames.Clear();
			touches = new Touch[0];
			QuitRequested = loadLevel = false;
			Random.Seed(seed);
			Resources.cache.Clear();
		}

		static void ClearScene()
		{
			wakeQueue = null;
			foreach (GameObject g in objects.ToList()) if (g.tr.parent == null) DestroyNow(g);
			objects.Clear();
			components.Clear();
			routines.Clear();
			destroyQueue.Clear();
			overlaps.Clear();
		}

		public static void BuildScene(Action build)
		{
			wakeQueue = new List<MonoBehaviour>();
			try {
				build();
			} finally {
				List<MonoBehaviour> queue = wakeQueue;
				wakeQueue = null;
				foreach (MonoBehaviour mb in queue) Activate(mb);
			}
		}

		public static void QueueTouches(params Touch[] frame) { touchFrames.Enqueue(frame); }

		/// <summary>
		/// Each frame is always 1/60 s scaled by timeScale, unlike Unity, where frame length
		/// follows real elapsed time. So 0.5 seconds runs Ceiling(29.9999) = 30 frames.
		/// </summary>
		public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds * 60 - 1e-4)); }

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !QuitRequested; i++) Frame();
		}

		static void Frame()
		{
			WWW.WaitForAll();
			Time.deltaTime = Time.timeScale / 60f;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += 1 / 60f;
			Time.frameCount++;
			touches = touchFrames.Count > 0 ? touchFrames.Dequeue() : new Touch[0];
			RunStarts();
			// FixedUpdate runs exactly once per frame, before Update. In Unity it runs once per
			// fixed time step, which can be zero or several times in a frame.
			ForLive("FixedUpdate");
			StepRoutines(true);
			RunStarts();
			ForLive("Update");
			StepRoutines(false);
			// Here any two overlapping enabled BoxColliders on different objects raise trigger
			// events, tested in x and y only. No trigger flag or Rigidbody is needed, and no
			// OnTriggerStay or OnTriggerExit is sent. Unity needs a trigger collider and a
			// Rigidbody in the pair, and also sends the stay and exit messages.
			Triggers();
			ForLive("LateUpdate");
			while (destroyQueue.Count > 0) {
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			objects.RemoveAll(g => g.destroyed);
			components.RemoveAll(c => c.destroyed);
			// Application.LoadLevel only sets loadLevel, so the scene is cleared and rebuilt from
			// SceneBuilder at the end of this frame, whatever level index was asked for. Unity
			// loads the scene with that index.
			if (loadLevel) {
				loadLevel = false;
				ClearScene();
				if (SceneBuilder != null) BuildScene(SceneBuilder);
			}
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.isEnabled && mb.go.activeInHierarchy; }

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
				if (mb.awoken && !mb.started && Live(mb)) {
					mb.started = true;
					Call(mb, "Start");
				}
		}

		static void ForLive(string name)
		{
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
				if (mb.started && Live(mb) && FindMethod(mb.GetType(), name) != null) Call(mb, name);
		}

		static void StepRoutines(bool fixedStep)
		{
			foreach (Coroutine c in routines.ToList()) if (c.Ready(fixedStep)) c.Step();
			routines.RemoveAll(c => c.done);
		}

		static void Triggers()
		{
			var boxes = components.OfType<BoxCollider>().Where(b => !b.destroyed && b.enabled && b.go.activeInHierarchy).ToList();
			var rects = boxes.Select(b => b.WorldRect()).ToList();
			var now = new HashSet<(int, int)>();
			var entered = new List<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++) {
					Rect a = rects[i], b = rects[j];
					if (boxes[i].go == boxes[j].go || Math.Abs(a.x - b.x) * 2 >= a.width + b.width || Math.Abs(a.y - b.y) * 2 >= a.height + b.height) continue;
					var key = (boxes[i].GetInstanceID(), boxes[j].GetInstanceID());
					now.Add(key);
					if (!overlaps.Contains(key)) entered.Add((boxes[i], boxes[j]));
				}
			overlaps = now;
			foreach (var (a, b) in entered) {
				if (a.destroyed || b.destroyed) continue;
				Send(a.go, "OnTriggerEnter", b);
				if (!a.destroyed && !b.destroyed) Send(b.go, "OnTriggerEnter", a);
			}
		}

		// Scene membership and life cycle.
		internal static void AddToScene(GameObject root)
		{
			var tree = new List<GameObject>();
			Collect(root, tree, false);
			foreach (GameObject g in tree) {
				g.inScene = true;
				objects.Add(g);
				components.AddRange(g.comps);
			}
			if (root.activeInHierarchy) ActivationChanged(root, true);
		}

		static void Collect(GameObject g, List<GameObject> list, bool activeOnly)
		{
			list.Add(g);
			foreach (Transform c in g.tr.children) if (!activeOnly || c.go.self) Collect(c.go, list, activeOnly);
		}

		internal static void Added(Component c)
		{
			components.Add(c);
			if (c is MonoBehaviour mb && c.go.activeInHierarchy) Activate(mb);
		}

		internal static void ActivationChanged(GameObject root, bool active)
		{
			var tree = new List<GameObject>();
			Collect(root, tree, true);
			foreach (GameObject g in tree)
				foreach (MonoBehaviour mb in g.comps.OfType<MonoBehaviour>().ToList())
					if (active) Activate(mb); else Deactivate(mb, true);
		}

		internal static void Activate(MonoBehaviour mb)
		{
			if (wakeQueue != null) { wakeQueue.Add(mb); return; }
			if (mb.destroyed || !mb.go.inScene || !mb.go.activeInHierarchy) return;
			if (!mb.awoken) {
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.isEnabled && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy) {
				mb.onEnabled = true;
				Call(mb, "OnEnable");
			}
		}

		internal static void Deactivate(MonoBehaviour mb, bool stopRoutines)
		{
			if (stopRoutines) foreach (Coroutine c in routines) if (c.owner == mb) c.done = true;
			if (!mb.onEnabled) return;
			mb.onEnabled = false;
			Call(mb, "OnDisable");
		}

		internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g) {
				g.tr.SetParentRaw(null);
				var tree = new List<GameObject>();
				Collect(g, tree, false);
				foreach (GameObject x in tree) {
					foreach (Component c in x.comps.ToList()) DestroyComponent(c);
					x.destroyed = true;
				}
			} else if (o is Transform) {
				Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			} else if (o is Component c) {
				DestroyComponent(c);
				c.go.comps.Remove(c);
			} else {
				o.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb) {
				Deactivate(mb, true);
				if (mb.awoken) Call(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			if (type == typeof(GameObject)) return objects.Where(g => !g.destroyed && g.activeInHierarchy);
			return components.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.go.activeInHierarchy);
		}

		// Calls by name, as the engine does: private methods too, exceptions logged.
		internal static MethodInfo FindMethod(Type type, string name, bool withArg = false)
		{
			var key = (type, name, withArg);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToList();
				found = all.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? all.FirstOrDefault();
			}
			return methods[key] = found;
		}

		internal static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
		{
			if (m == null) return null;
			try {
				ParameterInfo[] ps = m.GetParameters();
				object a = arg ?? (ps.Length == 1 && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
				return m.Invoke(mb, ps.Length == 0 ? null : new[] { a });
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			} catch (Exception e) {
				Debug.LogException(e);
			}
			return null;
		}

		static void Call(MonoBehaviour mb, string name)
		{
			if (Invoke(mb, FindMethod(mb.GetType(), name), null) is IEnumerator e) StartRoutine(mb, e);
		}

		internal static bool Send(GameObject g, string name, object arg)
		{
			if (g.destroyed || !g.activeInHierarchy) return false;
			bool any = false;
			foreach (MonoBehaviour mb in g.comps.OfType<MonoBehaviour>().ToList()) {
				MethodInfo m = FindMethod(mb.GetType(), name, arg != null);
				if (m == null || mb.destroyed) continue;
				any = true;
				if (Invoke(mb, m, arg) is IEnumerator e) StartRoutine(mb, e);
			}
			return any;
		}

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (mb.destroyed || !mb.go.inScene || !mb.go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, routine = routine };
			routines.Add(c);
			c.Step();
			return c;
		}
	}
}
