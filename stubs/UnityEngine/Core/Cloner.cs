// Stand-in for Unity's Instantiate (Unity engine): copies a hierarchy as its serialized data, references inside it pointing into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var o = (Object)original.ShallowCopy();
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool was = Engine.asset;
			Engine.asset = false;
			Engine.defer++;
			GameObject copy;
			try
			{
				copy = Copy(src, null, map);
				foreach (var pair in map.ToArray())
					if (pair.Key is Component c && !(c is Transform)) Fill(c, pair.Value, map);
			}
			finally
			{
				Engine.asset = was;
				Engine.defer--;
			}
			copy.name = src.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			Engine.Enable(copy, false);
			return (Object)map[original];
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { placeholder = src.placeholder, tag = src.tag, layer = src.layer };
			map[src] = go;
			if (src.transform is RectTransform) go.AddComponent<RectTransform>();
			go.transform.CopyFrom(src.transform);
			map[src.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(src.activeSelf);
			foreach (Component c in src.components.Skip(1))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform t in src.transform.children.ToArray()) Copy(t.gameObject, go.transform, map);
			return go;
		}

		// Copies what Unity would: the serialized fields of scripts, the whole state of the engine's own components.
		static void Fill(Component src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
				if (t != typeof(MonoBehaviour))
					foreach (FieldInfo f in t.GetFields(All))
						if (t.Assembly == typeof(Object).Assembly || Loader.Serialized(f)) f.SetValue(dst, Copy(f.GetValue(src), map, 0));
		}

		// A value as the copy holds it: references into the hierarchy remapped, plain data copied, listeners (delegates) left out.
		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			// A struct is returned whole, so an object reference inside it still points into the
			// original, where Unity would point it into the copy.
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (v is Delegate || depth > 8) return null;
			Type t = v.GetType();
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (v is IList list)
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object x in list) if (!(x is Delegate)) n.Add(Copy(x, map, depth + 1));
				return n;
			}
			if (v is IDictionary d)
			{
				var n = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in d) n[Copy(e.Key, map, depth + 1)] = Copy(e.Value, map, depth + 1);
				return n;
			}
			if (t.Assembly == typeof(object).Assembly) return v;
			object c = memberwise.Invoke(v, null);
			for (; t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All)) f.SetValue(c, Copy(f.GetValue(v), map, depth + 1));
			return c;
		}
	}
}
