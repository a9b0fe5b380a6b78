// Stand-in for the Unity editor's scene and prefab loader (Unity engine): prefab descriptions (<path>.prefab.json), serialized fields, wiring of missing content.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Loader
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static readonly HashSet<(object, string)> kept = new HashSet<(object, string)>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly Assembly unity = typeof(Object).Assembly;

		static bool IsGame(Type t) => t.Assembly.GetName().Name == "Assembly-CSharp";

		// A type by full or short name: the game's own first, then the engine's and the plugins'.
		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type found)) return found;
			try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
			var first = new List<string> { "Assembly-CSharp", "UnityEngine", "Plugins" };
			found = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => (uint)first.IndexOf(a.GetName().Name))
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.FirstOrDefault(t => t.FullName == name || t.Name == name);
			return types[name] = found;
		}

		// Fields Unity would serialize: public or [SerializeField]; not static, readonly or [NonSerialized]; of a storable type.
		internal static bool Serialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized
			&& (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Storable(f.FieldType);

		static bool Storable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Storable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Storable(t.GetGenericArguments()[0]);
			return t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && (t.Assembly == unity || t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false));
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t.Assembly != unity; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
					if (Serialized(f)) yield return f;
		}

		// Fills the empty serialized fields of a hierarchy's scripts; children made for them are placeholders, wired in turn.
		internal static void Wire(GameObject go, List<GameObject> roots, int depth)
		{
			Transform[] children = go.transform.children.ToArray();
			foreach (Component c in go.components.ToArray())
				if (c.GetType().Assembly != unity) WireFields(c, go, roots, depth, 0);
			foreach (Transform t in children) Wire(t.gameObject, roots, depth);
		}

		internal static void WireNew(Component c, List<GameObject> roots)
		{
			if (c.GetType().Assembly != unity) WireFields(c, c.gameObject, roots, 0, 0);
		}

		static void WireFields(object target, GameObject host, List<GameObject> roots, int depth, int level)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (f.GetValue(target) != null || kept.Contains((target, f.Name))) continue;
				object v = Make(f.FieldType, f.Name, host, roots, depth, level);
				if (v != null) f.SetValue(target, v);
			}
		}

		static object Make(Type t, string name, GameObject host, List<GameObject> roots, int depth, int level)
		{
			if (t.IsAbstract || t.IsInterface) return null;
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (typeof(IList).IsAssignableFrom(t)) return Activator.CreateInstance(t);
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				Component found = IsGame(t) ? roots.Select(r => r.Find(t)).FirstOrDefault(c => c != null) ?? Enclosing(t, host) : null;
				if (found != null || host == null || depth > 6) return found;
				GameObject child = Engine.NewChild(host.transform, name);
				if (t.Namespace == "UnityEngine.UI") child.AddComponent<RectTransform>();
				Component comp = t == typeof(GameObject) ? null : child.AddComponent(t);
				Wire(child, roots, depth + 1);
				return comp ?? (object)child;
			}
			if (typeof(Object).IsAssignableFrom(t)) return Placeholder(t, name, host, roots);
			if (!t.IsClass || level > 5 || !Storable(t)) return null;
			object o = New(t);
			if (o != null) WireFields(o, host, roots, depth, level + 1);
			return o;
		}

		// The script an object being wired, or one around it, carries (so a type that refers to its own kind does not recurse).
		static Component Enclosing(Type t, GameObject host)
		{
			for (Transform a = host?.transform; a != null; a = a.parent)
				if (a.gameObject.Find(t) is Component c) return c;
			return null;
		}

		static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return null; }
		}

		// A blank asset in place of missing art; a ScriptableObject is wired before it wakes.
		internal static Object Placeholder(Type t, string name, GameObject host, List<GameObject> roots)
		{
			if (t.IsAbstract || !(New(t) is Object o)) return null;
			o.name = name;
			if (o is ScriptableObject)
			{
				WireFields(o, host, roots ?? new List<GameObject>(), 0, 0);
				// Missing art inside a missing asset takes the asset's name (so a sprite holder's sprite is named as the holder).
				if (roots == null) foreach (FieldInfo f in Fields(t)) if (f.GetValue(o) is Object art && art.name == f.Name) art.name = name;
				Engine.Send(o, "Awake");
				Engine.Send(o, "OnEnable");
			}
			return o;
		}

		// Builds the asset that a prefab description stands for: components in order with the listed field values, children alike.
		internal static GameObject Prefab(string file, string name)
		{
			bool was = Engine.asset;
			Engine.asset = true;
			var values = new List<(Component, JsonElement)>();
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(System.IO.File.ReadAllText(file)))
				{
					GameObject root = Build(name, doc.RootElement, null, values);
					foreach (var (c, fields) in values)
						foreach (JsonProperty p in fields.EnumerateObject())
							try
							{
								Set(c, p.Name, Value(p.Value, MemberType(c, p.Name), root));
								if (p.Value.ValueKind == JsonValueKind.Null) kept.Add((c, p.Name));
							}
							catch (Exception ex)
							{
								Debug.LogError("[Resources] " + file + ": " + p.Name + ": " + ex.Message);
							}
					Wire(root, new List<GameObject> { root }, 0);
					return root;
				}
			}
			finally
			{
				kept.Clear();
				Engine.asset = was;
			}
		}

		// Builds the data asset (a ScriptableObject) that a description <path>.asset.json stands for: its listed fields, then Awake/OnEnable.
		internal static Object Asset(string file, Type t, string name)
		{
			var o = (Object)New(t);
			o.name = name;
			using (JsonDocument doc = JsonDocument.Parse(System.IO.File.ReadAllText(file)))
				foreach (JsonProperty p in doc.RootElement.EnumerateObject()) Set(o, p.Name, Value(p.Value, MemberType(o, p.Name), null));
			Engine.Send(o, "Awake");
			Engine.Send(o, "OnEnable");
			return o;
		}

		static GameObject Build(string name, JsonElement e, Transform parent, List<(Component, JsonElement)> values)
		{
			var go = new GameObject(name);
			if (parent != null)
			{
				if (parent is RectTransform) go.AddComponent<RectTransform>();
				go.transform.SetParent(parent, false);
			}
			if (e.TryGetProperty("active", out JsonElement active)) go.SetActive(active.GetBoolean());
			if (e.TryGetProperty("components", out JsonElement components))
				foreach (JsonProperty p in components.EnumerateObject())
				{
					Type t = FindType(p.Name);
					if (t == null) Debug.LogError("[Resources] unknown component " + p.Name);
					else values.Add((go.AddComponent(t), p.Value));
				}
			if (e.TryGetProperty("children", out JsonElement children))
				foreach (JsonProperty p in children.EnumerateObject()) Build(p.Name, p.Value, go.transform, values);
			return go;
		}

		static MemberInfo Member(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
				if (t.GetField(name, All | BindingFlags.DeclaredOnly) is FieldInfo f) return f;
				else if (t.GetProperty(name, All | BindingFlags.DeclaredOnly) is PropertyInfo p && p.CanWrite) return p;
			throw new MissingMemberException(t?.Name, name);
		}

		static Type MemberType(object target, string name) => Member(target.GetType(), name) is FieldInfo f ? f.FieldType : ((PropertyInfo)Member(target.GetType(), name)).PropertyType;

		// Sets a field or a settable property by name, of any visibility.
		internal static void Set(object target, string name, object value)
		{
			MemberInfo m = Member(target.GetType(), name);
			if (m is FieldInfo f) f.SetValue(target, value);
			else ((PropertyInfo)m).SetValue(target, value);
		}

		// A persistent listener, as a Unity prefab keeps it for a UnityEvent: { "target": path below the root (default: the root),
		// "method": a public method of one of the target's components, "argument": its one argument (if it takes one) }.
		static void AddPersistentCall(Events.UnityEvent e, JsonElement v, GameObject root)
		{
			GameObject target = v.TryGetProperty("target", out JsonElement path) ? root.transform.Find(path.GetString()).gameObject : root;
			string name = v.GetProperty("method").GetString();
			bool hasArgument = v.TryGetProperty("argument", out JsonElement argument);
			foreach (Component c in target.components)
				foreach (MethodInfo m in c.GetType().GetMethods())
					if (m.Name == name && m.GetParameters().Length == (hasArgument ? 1 : 0))
					{
						e.AddPersistentListener(c, name, hasArgument ? new[] { Value(argument, m.GetParameters()[0].ParameterType, root) } : new object[0]);
						return;
					}
			throw new MissingMethodException(target.name, name);
		}

		// A JSON value as the member's type: numbers, true/false, names of enum values, arrays and lists, objects field by field;
		// for a reference to a GameObject or component, a path below the prefab's root, else a Resources path.
		static object Value(JsonElement v, Type t, GameObject root)
		{
			switch (v.ValueKind)
			{
				case JsonValueKind.Null: return null;
				case JsonValueKind.Array:
					Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
					object[] items = v.EnumerateArray().Select(x => Value(x, item, root)).ToArray();
					IList list = t.IsArray ? Array.CreateInstance(item, items.Length) : (IList)Activator.CreateInstance(t);
					for (int i = 0; i < items.Length; i++)
						if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
					return list;
				case JsonValueKind.Object:
					object o = Activator.CreateInstance(t, true);
					if (o is Events.UnityEvent e)
					{
						AddPersistentCall(e, v, root);
						return o;
					}
					foreach (JsonProperty p in v.EnumerateObject()) Set(o, p.Name, Value(p.Value, MemberType(o, p.Name), root));
					return o;
				case JsonValueKind.String:
					string s = v.GetString();
					if (t.IsEnum) return Enum.Parse(t, s, true);
					if (!typeof(Object).IsAssignableFrom(t)) return Convert.ChangeType(s, t);
					Transform at = root.transform.Find(s);
					if (at != null) return t == typeof(GameObject) ? at.gameObject : (object)at.gameObject.GetComponent(t);
					return Resources.Load(s, t);
				default:
					if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
					return Convert.ChangeType(v.ValueKind == JsonValueKind.Number ? v.GetDouble() : (object)v.GetBoolean(), t);
			}
		}
	}
}
