// Stand-in for UnityEngine (the engine): PlayerPrefs, kept in the JSON file that PLAYERPREFS_FILE names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string loadedFrom;

		static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.json"); }
		}

		static Store Data
		{
			get {
				if (store == null || loadedFrom != FilePath) Reload();
				return store;
			}
		}

		public static void Reload()
		{
			string path = loadedFrom = FilePath;
			store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
		}

		public static void Save()
		{
			string path = FilePath, dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			File.WriteAllText(path, JsonSerializer.Serialize(Data));
		}

		static void Set<T>(Dictionary<string, T> into, string key, T value)
		{
			Data.ints.Remove(key);
			Data.strings.Remove(key);
			into[key] = value;
			// Every Set writes the whole store to the file at once, unlike Unity, which writes
			// PlayerPrefs to disk on Save or when the application quits.
			Save();
		}

		static T Get<T>(Dictionary<string, T> from, string key, T defaultValue) { return from.TryGetValue(key, out T v) ? v : defaultValue; }

		public static void SetInt(string key, int value) { Set(Data.ints, key, value); }
		public static void SetString(string key, string value) { Set(Data.strings, key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(Data.ints, key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(Data.strings, key, defaultValue); }
	}
}
