// Stand-in for the Unity engine's player loop (Unity engine): scene objects, messages by reflection, the frame, destruction, scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static List<GameObject> sceneRoots = new List<GameObject>();
		internal static IDictionary<string, Action> scenes;
		internal static bool asset, late;
		internal static int defer;
		internal static long serial;
		static string nextScene;
		static AsyncOperation nextOp;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// The most-derived declaration of a message method, of any visibility.
		internal static MethodInfo Method(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.ContainsGenericParameters);
			return methods[(type, name, args)] = m;
		}

		internal static object Send(object target, string message, params object[] args)
		{
			MethodInfo m = Method(target.GetType(), message, args.Length);
			if (m == null) return null;
			try
			{
				object r = m.Invoke(target, args);
				// Any message that returns an IEnumerator is run as a coroutine here; Unity does
				// this for Start and some event messages, but not for Awake or Update.
				if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
				return r;
			}
			catch (Exception e)
			{
				Log(e);
				return null;
			}
		}

		internal static void Log(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string at = e.StackTrace?.Split('\n')[0].Trim();
			// The exception goes to the console with only its first stack frame, whereas Unity's
			// log keeps the whole trace.
			Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + (at == null ? "" : " (" + at + ")"));
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.awake) return;
			mb.awake = true;
			Send(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
		}

		// Awake/OnEnable for behaviours of a hierarchy that have not woken; with all, OnEnable also for those that had.
		internal static void Enable(GameObject go, bool all)
		{
			if (!go.live || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy)
				{
					if (!mb.awake) Wake(mb);
					else if (all && mb.enabled) Send(mb, "OnEnable");
				}
			foreach (Transform t in go.transform.children.ToArray()) Enable(t.gameObject, all);
		}

		internal static void Activated(GameObject go, bool on)
		{
			if (on) Enable(go, true);
			else if (go.live) Disable(go);
		}

		static void Disable(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.awake)
				{
					if (mb.enabled) Send(mb, "OnDisable");
					StopCoroutines(mb);
				}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeSelf) Disable(t.gameObject);
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in coroutines) if (c.owner == mb) c.done = true;
		}

		// A child made up in place of content the editor would have laid out.
		internal static GameObject NewChild(Transform parent, string name)
		{
			bool was = asset;
			asset = parent.gameObject.isAsset;
			var go = new GameObject(name) { placeholder = true };
			asset = was;
			if (parent is RectTransform) go.AddComponent<RectTransform>();
			go.transform.SetParent(parent, false);
			return go;
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) Activated(go, false);
				Transform p = go.transform.parent;
				p?.children.Remove(go.transform);
				Kill(go);
			}
			else if (o is Component c)
			{
				// A Transform is silently kept here; Unity refuses to destroy it and logs an
				// error.
				if (c is Transform) return;
				if (c is MonoBehaviour mb && mb.awake && c.gameObject.live)
				{
					if (mb.enabled && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
					Send(mb, "OnDestroy");
				}
				if (c is MonoBehaviour b) StopCoroutines(b);
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (Transform t in go.transform.children.ToArray()) Kill(t.gameObject);
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.awake && go.live) Send(mb, "OnDestroy");
					StopCoroutines(mb);
				}
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		static bool Ready(MonoBehaviour mb) => !mb.destroyed && mb.awake && mb.enabled && mb.gameObject.activeInHierarchy;

		static MonoBehaviour[] Behaviours() => objects.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();

		internal static void SendAll(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in Behaviours()) if (Ready(mb)) Send(mb, message, args);
		}

		internal static void Frame()
		{
			Time.Advance();
			WWW.Settle();
			MonoBehaviour[] all = StartAll();
			// No FixedUpdate is sent here; Unity calls it at fixed time steps before Update.
			foreach (MonoBehaviour mb in all) if (mb.started && Ready(mb)) Send(mb, "Update");
			RunCoroutines();
			foreach (MonoBehaviour mb in all) if (mb.started && Ready(mb)) Send(mb, "LateUpdate");
			// OnGUI runs once per input event plus once with an empty event, and before
			// OnPostRender; Unity calls it after rendering, with separate Layout and Repaint
			// passes.
			foreach (Event e in Input.FrameEvents.Append(new Event()).ToArray())
			{
				Event.current = e;
				SendAll("OnGUI");
			}
			foreach (Camera cam in Object.FindObjectsOfType<Camera>())
				if (cam.enabled) foreach (MonoBehaviour mb in cam.gameObject.components.OfType<MonoBehaviour>()) if (Ready(mb)) Send(mb, "OnPostRender");
			late = true;
			RunCoroutines();
			late = false;
			// Objects passed to Destroy are removed here only after rendering and end-of-frame
			// coroutines; Unity removes them after the Update loop, before rendering.
			while (toDestroy.Count > 0)
			{
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			if (nextScene != null && (nextOp == null || nextOp.allowSceneActivation))
			{
				string name = nextScene;
				AsyncOperation op = nextOp;
				nextScene = null;
				nextOp = null;
				LoadScene(name);
				if (op != null) { op.progress = 1f; op.isDone = true; }
			}
			Input.NextFrame();
		}

		// Start, also for behaviours that a Start creates: all have started before any Update or input.
		static MonoBehaviour[] StartAll()
		{
			MonoBehaviour[] all = Behaviours();
			for (bool any = true; any; all = any ? Behaviours() : all)
			{
				any = false;
				foreach (MonoBehaviour mb in all)
					if (!mb.started && Ready(mb))
					{
						mb.started = any = true;
						Send(mb, "Start");
					}
			}
			return all;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) c.Resume();
			coroutines.RemoveAll(c => c.done);
		}

		internal static void RequestScene(string name, AsyncOperation op)
		{
			nextScene = name;
			nextOp = op;
		}

		internal static void LoadScene(string name)
		{
			if (scenes == null || !scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null && !go.keep) DestroyNow(go);
			MonoBehaviour[] survivors = Behaviours();
			Application.loadedLevelName = name;
			sceneRoots = new List<GameObject>();
			Build(build);
			int index = scenes.Keys.ToList().IndexOf(name);
			foreach (MonoBehaviour mb in survivors) if (mb.awake && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnLevelWasLoaded", index);
			StartAll();
		}

		// Runs a scene builder: the roots it makes are wired as the editor's loader would, then woken.
		internal static List<GameObject> Build(Action builder)
		{
			long first = serial;
			List<GameObject> roots;
			defer++;
			try
			{
				builder();
			}
			catch (Exception e)
			{
				Log(e);
			}
			finally
			{
				roots = objects.Where(go => go.serial > first && go.transform.parent == null).ToList();
				sceneRoots.AddRange(roots);
				foreach (GameObject go in roots) Loader.Wire(go, sceneRoots, 0);
				Loader.kept.Clear();
				defer--;
			}
			foreach (GameObject go in roots) Enable(go, false);
			return roots;
		}

		internal static void Reset()
		{
			defer = 0;
			// Destroying can make objects (an OnDisable that gets a singleton, which would outlive the reset): those go too.
			for (int i = 0; i < 5 && objects.Count > 0; i++)
				foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			sceneRoots = new List<GameObject>();
			nextScene = null;
			nextOp = null;
			asset = late = false;
			Resources.cache.Clear();
			Time.Reset();
			Input.NextFrame();
			Application.loadedLevelName = "";
			Application.dataPath = Application.assets;
			Application.online = true;
			Application.quitting = false;
			Application.mobile = false;
			Social.Active = new SocialPlatforms.Local();
		}
	}
}
