// Stand-in for UnityEngine.Object (Unity engine): name, lifetime (Destroy at end of frame, null once destroyed), Instantiate, finding.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objName;
		internal bool destroyed;

		public virtual string name { get => objName; set => objName = value; }
		public HideFlags hideFlags { get; set; }

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);

		public static void Destroy(Object obj)
		{
			if (obj) Engine.toDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)Find(typeof(T)).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Find(typeof(T)).Cast<T>().ToArray();

		static IEnumerable<Object> Find(Type type)
		{
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray())
					if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
			}
		}

		static bool IsNull(Object o) => (object)o == null || o.destroyed;

		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// Unity prints the type's full name, as in "Cube (UnityEngine.GameObject)", while this
		/// uses the short name and gives "Cube (GameObject)".
		/// </summary>
		public override string ToString() => name + " (" + GetType().Name + ")";

		internal object ShallowCopy() => MemberwiseClone();
	}
}
