// Stand-in for UnityEngine.Resources (Unity engine): files under every Resources folder of Application.dataPath; missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
		static readonly string[] textKinds = { ".xml", ".txt", ".json", ".bytes" };
		static string[] folders;
		static string foldersOf;

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type type)
		{
			// A text file is read again each time, so that data written while running (editor tools) is seen.
			if (!cache.TryGetValue((path, type), out Object o) || !o || o is TextAsset) cache[(path, type)] = o = Find(path, type);
			return o;
		}

		public static void UnloadAsset(Object asset)
		{
			foreach (var key in cache.Where(p => ReferenceEquals(p.Value, asset)).Select(p => p.Key).ToList()) cache.Remove(key);
		}

		static Object Find(string path, Type type)
		{
			string name = path.Split('/').Last();
			if (type.IsAssignableFrom(typeof(GameObject)) && File(path + ".prefab.json") is string prefab) return Loader.Prefab(prefab, name);
			if (typeof(ScriptableObject).IsAssignableFrom(type) && File(path + ".asset.json") is string data) return Loader.Asset(data, type, name);
			if (type.IsAssignableFrom(typeof(AudioClip)) && File(path + ".wav") != null) return Loader.Placeholder(typeof(AudioClip), name, null, null); // blank: not decoded
			if (type.IsAssignableFrom(typeof(TextAsset)) && textKinds.Select(k => File(path + k)).FirstOrDefault(f => f != null) is string text)
				return new TextAsset { name = name, text = System.IO.File.ReadAllText(text) };
			if (type == typeof(TextAsset)) return null;
			if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				bool was = Engine.asset;
				Engine.asset = true;
				var go = new GameObject(name) { placeholder = true };
				Engine.asset = was;
				return go;
			}
			// A path with no matching file gives a blank placeholder in this stub (a new
			// GameObject just above, null only for TextAsset), while Unity's Resources.Load
			// returns null.
			return Loader.Placeholder(type, name, null, null);
		}

		static string File(string relative)
		{
			if (foldersOf != Application.dataPath)
			{
				foldersOf = Application.dataPath;
				folders = Directory.Exists(foldersOf) ? Directory.GetDirectories(foldersOf, "Resources", SearchOption.AllDirectories) : new string[0];
			}
			return folders.Select(f => Path.Combine(f, relative)).FirstOrDefault(System.IO.File.Exists);
		}
	}
}
