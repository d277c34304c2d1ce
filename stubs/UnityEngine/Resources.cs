// Stand-in for UnityEngine (the engine): Resources.Load of views (.prefab text), text assets and sounds from EngineHost.ResourcesPath.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] kinds = { ".prefab", ".txt", ".wav" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			// Paths are matched without regard to case, as the engine does.
			string dir = EngineHost.ResourcesPath;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1 && dir != null; i++)
				dir = Directory.Exists(dir) ? Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) : null;
			string name = parts[parts.Length - 1];
			if (dir == null || !Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
				.OrderBy(f => Array.IndexOf(kinds, Path.GetExtension(f).ToLowerInvariant()) & int.MaxValue)) {
				if (!cache.TryGetValue(file, out Object asset)) {
					switch (Path.GetExtension(file).ToLowerInvariant()) {
						case ".prefab": asset = View.Build(file, Path.GetFileNameWithoutExtension(file)); break;
						case ".txt": asset = new TextAsset { name = Path.GetFileNameWithoutExtension(file), content = File.ReadAllText(file) }; break;
						// A .wav gives a clip that carries only the file's name; the file is never
						// read, unlike Unity, which imports the audio data.
						case ".wav": asset = new AudioClip { name = Path.GetFileNameWithoutExtension(file) }; break;
						default: continue;
					}
					cache[file] = asset;
				}
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}
	}

	// A view: one line per object, `<path> [ComponentType ...] [key=value ...]`.
	static class View
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static GameObject Build(string file, string rootName)
		{
			var byPath = new Dictionary<string, GameObject>();
			var settings = new List<(GameObject g, string key, string value, int line)>();
			GameObject Get(string path)
			{
				if (byPath.TryGetValue(path, out GameObject g)) return g;
				int cut = path.LastIndexOf('/');
				g = new GameObject(path == "." ? rootName : path.Substring(cut + 1), false);
				if (path != ".") g.tr.SetParentRaw(Get(cut < 0 ? "." : path.Substring(0, cut)).tr);
				return byPath[path] = g;
			}
			GameObject root = Get(".");
			string[] lines = File.ReadAllLines(file);
			for (int n = 0; n < lines.Length; n++) {
				string line = lines[n].Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				List<string> tokens = Tokens(line);
				GameObject g = Get(tokens[0]);
				foreach (string t in tokens.Skip(1)) {
					int eq = t.IndexOf('=');
					if (eq >= 0) settings.Add((g, t.Substring(0, eq), t.Substring(eq + 1), n + 1));
					else if (t != "Transform") {
						Type type = ComponentType(t);
						if (type == null) Debug.LogError(file + ":" + (n + 1) + ": no component type " + t);
						else g.AddComponentInternal(type);
					}
				}
			}
			foreach (var (g, key, value, line) in settings) {
				try {
					Apply(g, key, value, byPath);
				} catch (Exception e) {
					Debug.LogError(file + ":" + line + ": " + key + "=" + value + ": " + e.Message);
				}
			}
			return root;
		}

		static List<string> Tokens(string line)
		{
			var list = new List<string>();
			var sb = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char ch in line) {
				if (ch == '"') { quoted = !quoted; any = true; }
				else if (char.IsWhiteSpace(ch) && !quoted) { if (any) list.Add(sb.ToString()); sb.Clear(); any = false; }
				else { sb.Append(ch); any = true; }
			}
			if (any) list.Add(sb.ToString());
			return list;
		}

		static Type ComponentType(string name)
		{
			if (types.TryGetValue(name, out Type t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
				foreach (Type x in all)
					if (x.Name == name && !x.IsAbstract && !x.IsGenericTypeDefinition && typeof(Component).IsAssignableFrom(x)) return types[name] = x;
			}
			return null;
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
		static float[] Floats(string s) { return s.Split(',').Select(F).ToArray(); }

		static void Apply(GameObject g, string key, string value, Dictionary<string, GameObject> byPath)
		{
			float[] f;
			switch (key) {
				case "tag": g.tag = value; return;
				case "layer": g.layer = int.Parse(value); return;
				case "active": g.self = bool.Parse(value); return;
				case "pos": f = Floats(value); g.tr.lp = new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0); return;
				case "scale": f = Floats(value); g.tr.ls = new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 1); return;
				case "size":
					f = Floats(value);
					foreach (IViewSize v in g.comps.OfType<IViewSize>()) v.SetViewSize(new Vector2(f[0], f[1]));
					return;
			}
			bool found = false;
			foreach (Component c in g.comps) {
				FieldInfo fi = c.GetType().GetField(key, BindingFlags.Instance | BindingFlags.Public);
				PropertyInfo pi = fi == null ? c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == key && x.CanWrite) : null;
				if (fi != null) fi.SetValue(c, Convert(value, fi.FieldType, byPath));
				else if (pi != null) pi.SetValue(c, Convert(value, pi.PropertyType, byPath));
				else continue;
				found = true;
			}
			if (!found) throw new ArgumentException("no field or property " + key + " on " + g.name);
		}

		static object Convert(string s, Type t, Dictionary<string, GameObject> byPath)
		{
			if (t == typeof(string)) return s;
			if (t.IsEnum) return Enum.Parse(t, s);
			if (t == typeof(Vector2)) { float[] f = Floats(s); return new Vector2(f[0], f[1]); }
			if (t == typeof(Vector3)) { float[] f = Floats(s); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0); }
			if (t == typeof(Color)) { float[] f = Floats(s); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1); }
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				string[] parts = s.Length == 0 ? new string[0] : s.Split(';');
				Array a = Array.CreateInstance(e, parts.Length);
				for (int i = 0; i < parts.Length; i++) a.SetValue(Convert(parts[i], e, byPath), i);
				if (t.IsArray) return a;
				var list = (IList)Activator.CreateInstance(t);
				foreach (object x in a) list.Add(x);
				return list;
			}
			if (typeof(Object).IsAssignableFrom(t)) {
				if (!s.StartsWith("@") || !byPath.TryGetValue(s.Substring(1), out GameObject target))
					throw new ArgumentException("no object " + s + " in the view");
				Object o = t == typeof(GameObject) ? target : target.GetComponent(t);
				if (o == null) throw new ArgumentException(s + " has no " + t.Name);
				return o;
			}
			return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}
	}
}
