// Stand-in for UnityEngine.GameObject (Unity engine): components, activation, lookup; placeholders grow what is asked of them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool isAsset = Engine.asset;
		internal readonly long serial = ++Engine.serial;
		internal bool placeholder, keep;
		bool active = true;

		/// <summary>
		/// A plain field in this stub, so any string is accepted, while Unity's tag property throws
		/// for a tag that is not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Attach(new Transform());
			if (!isAsset) Engine.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool live => !isAsset && !destroyed && Engine.defer == 0;

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.Activated(this, !was);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var f in a.GetType().GetFields())
					if (f.GetValue(a) is Type need && need != type && !components.Any(need.IsInstanceOfType)) AddComponent(need);
			if (type == typeof(RectTransform))
			{
				if (transform is RectTransform r) return r;
				return RectTransform.Replace(transform);
			}
			if (type == typeof(Transform)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (live && activeInHierarchy && c is MonoBehaviour mb) Engine.Wake(mb);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		/// <summary>
		/// When nothing matches on a placeholder object, this stub adds and returns a new component
		/// of that type (see Grow), as the InChildren and InParent lookups below also do; Unity
		/// returns null.
		/// </summary>
		public Component GetComponent(Type type) => Find(type) ?? Grow(type);

		internal Component Find(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

		// On a placeholder, the component asked for is added, wired like loaded content (a scene being built is wired as a whole), then woken.
		Component Grow(Type type)
		{
			if (!placeholder || destroyed || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return null;
			bool now = Engine.defer == 0;
			Engine.defer++;
			Component c;
			try
			{
				c = AddComponent(type);
				if (now) Loader.WireNew(c, isAsset ? new List<GameObject> { transform.root.gameObject } : Engine.sceneRoots);
			}
			finally
			{
				Engine.defer--;
			}
			Engine.Enable(this, false);
			return c;
		}

		public T GetComponentInChildren<T>() => (T)(object)(InChildren(typeof(T), this) ?? Grow(typeof(T)));

		static Component InChildren(Type type, GameObject go)
		{
			if (!go.activeInHierarchy) return null;
			Component c = go.Find(type);
			foreach (Transform child in go.transform.children)
				c = c ?? InChildren(type, child.gameObject);
			return c;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.Find(typeof(T)) is Component c) return (T)(object)c;
			return (T)(object)Grow(typeof(T));
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.name != parts[0] || !go.activeInHierarchy || (name[0] == '/' && go.transform.parent != null)) continue;
				Transform t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}
}
