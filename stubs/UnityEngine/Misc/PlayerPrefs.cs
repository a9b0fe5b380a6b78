// Stand-in for UnityEngine.PlayerPrefs (Unity engine): keys kept in memory, read lazily from and saved to playerprefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Store Data
		{
			get
			{
				if (store == null)
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return store;
			}
		}

		// Drops the keys in memory: the next access reads the file of the current data path.
		internal static void Reload() { store = null; }

		static void Set<T>(Dictionary<string, T> values, string key, T value)
		{
			DeleteKey(key);
			values[key] = value;
		}

		static T Get<T>(Dictionary<string, T> values, string key, T defaultValue)
		{
			return values.TryGetValue(key, out T value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(Data.Ints, key, value); }
		public static void SetFloat(string key, float value) { Set(Data.Floats, key, value); }
		public static void SetString(string key, string value) { Set(Data.Strings, key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(Data.Ints, key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(Data.Floats, key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(Data.Strings, key, defaultValue); }

		public static bool HasKey(string key)
		{
			return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Data.Ints.Remove(key);
			Data.Floats.Remove(key);
			Data.Strings.Remove(key);
		}

		public static void DeleteAll() { store = new Store(); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}
	}
}
