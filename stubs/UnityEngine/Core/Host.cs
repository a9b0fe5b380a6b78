// Stand-in only (no Unity counterpart): how the Player and the tests drive the engine stand-in: data folders, scenes, frames, input, app state, inspection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		static string cloud, social;

		// Application.persistentDataPath: PlayerPrefs and the game's local files.
		public static string DataFolder
		{
			get => Application.persistentDataPath;
			set
			{
				Directory.CreateDirectory(value);
				Application.persistentDataPath = value;
				PlayerPrefs.Reload();
			}
		}

		// The Google Play Games stand-in's saved games, and the Facebook stand-in's uploads (default: subfolders of DataFolder).
		public static string CloudFolder { get => cloud ?? Path.Combine(DataFolder, "cloud"); set => cloud = value; }
		public static string SocialFolder { get => social ?? Path.Combine(DataFolder, "social"); set => social = value; }

		// Application.dataPath (src/Assets: Resources are read there, editor tools write there); tests point it at a copy. Reset puts it back.
		public static string DataPath { get => Application.dataPath; set => Application.dataPath = value; }

		// True once Application.Quit() was called.
		public static bool QuitRequested => Application.quitting;

		// The scenes that can be loaded, in build order: name -> builder (which makes the roots, see Root).
		public static void SetScenes(IDictionary<string, Action> table) => Engine.scenes = table;

		// Loads a scene now (as the player does with the first scene); game code's loads happen at the end of a frame.
		public static void LoadScene(string name) => Engine.LoadScene(name);

		// For scene builders: a root object with the given components in order. It is a placeholder (asked-for children and
		// components are made up); once the builder returns, empty serialized fields are wired, then Awake/OnEnable run.
		public static GameObject Root(string name, params Type[] components) => new GameObject(name, components) { placeholder = true };

		// Sets a field or property of any visibility (a scene's value for a serialized field; null keeps a reference empty).
		public static T Set<T>(T target, string member, object value)
		{
			Loader.Set(target, member, value);
			if (value == null) Loader.kept.Add((target, member));
			return target;
		}

		// Destroys everything and puts time, scenes and flags back to the start, so the next test starts fresh.
		public static void Reset()
		{
			Engine.Reset();
			if (Resetting != null) Resetting();
		}

		// The SDK stand-ins put their own state back here, as a new start of the app would.
		public static event Action Resetting;

		public static void RunFrames(int frames)
		{
			for (int i = 0; i < frames && !Application.quitting; i++) Engine.Frame();
		}

		public static void Run(float seconds) => RunFrames((int)Math.Max(1, Math.Round(seconds / Time.frame)));

		public static void Key(KeyCode key, bool down)
		{
			Input.HostKey(key, down);
			Engine.Frame();
		}

		public static void Tap(Vector2 point)
		{
			Input.HostTouch(point, TouchPhase.Began);
			Engine.Frame();
			Input.HostTouch(point, TouchPhase.Ended);
			Engine.Frame();
		}

		// Finger 0 goes down (or moves, if it is down) at a screen point and stays down, or lifts there; then a frame.
		public static void Touch(Vector2 point, bool down)
		{
			Input.HostFinger(point, down);
			Engine.Frame();
		}

		public static void Mouse(Vector3 point)
		{
			Input.HostMouse(point, true);
			Engine.Frame();
			Input.HostMouse(point, false);
			Engine.Frame();
		}

		// The app goes to the background (true) or comes back (false).
		public static void Pause(bool paused)
		{
			if (paused) Engine.SendAll("OnApplicationFocus", false);
			Engine.SendAll("OnApplicationPause", paused);
			if (!paused) Engine.SendAll("OnApplicationFocus", true);
		}

		public static bool Online { get => Application.online; set => Application.online = value; }

		// Application.isMobilePlatform: the game runs as on a phone (touch controls instead of the keyboard).
		public static bool Mobile { get => Application.mobile; set => Application.mobile = value; }

		// The app ends: OnApplicationQuit.
		public static void Quit() => Engine.SendAll("OnApplicationQuit");

		// Invokes onClick of the newest active Button on an object of that name (or path ending), as a tap on it would; false if there is none
		// or it is not interactable. Without a Button, the object's pointer-click handlers get the tap.
		public static bool Click(string name)
		{
			GameObject[] named = Named(name);
			Button b = named.Select(go => go.Find(typeof(Button)) as Button).FirstOrDefault(x => x != null && x.enabled);
			if (b == null)
			{
				var handlers = named.Select(go => go.components.OfType<IPointerClickHandler>().ToArray()).FirstOrDefault(h => h.Length > 0);
				if (handlers == null) return false;
				foreach (IPointerClickHandler h in handlers) Catch(() => h.OnPointerClick(new PointerEventData()));
				return true;
			}
			if (!b.interactable) return false;
			Catch(() => b.onClick.Invoke());
			return true;
		}

		// A pointer goes down (true) or up on the newest active object of that name (or path ending) with an EventTrigger, as a press
		// or a release there would; false if there is none.
		public static bool Press(string name, bool down)
		{
			EventTrigger trigger = Named(name).Select(go => go.Find(typeof(EventTrigger)) as EventTrigger).FirstOrDefault(x => x != null && x.enabled);
			if (trigger == null) return false;
			Catch(() => { if (down) trigger.OnPointerDown(new PointerEventData()); else trigger.OnPointerUp(new PointerEventData()); });
			return true;
		}

		static GameObject[] Named(string name) =>
			Engine.objects.Where(go => go.activeInHierarchy && ("/" + PathOf(go.transform)).EndsWith("/" + name)).Reverse().ToArray();

		static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

		// What the screen would show: each active Text as "path: text", in hierarchy order.
		public static List<string> Screen()
		{
			var lines = new List<string>();
			foreach (GameObject go in Engine.objects.ToArray()) if (go.transform.parent == null) Texts(go.transform, go.name, lines);
			return lines;
		}

		static void Texts(Transform t, string path, List<string> lines)
		{
			if (!t.gameObject.activeInHierarchy) return;
			if (t.gameObject.Find(typeof(Text)) is Text text && text.enabled) lines.Add(path + ": " + text.text?.Replace("\n", "\\n"));
			foreach (Transform c in t.children.ToArray()) Texts(c, path + "/" + c.name, lines);
		}

		// Calls a public method of the newest active component of the type, with arguments converted from text; a parameter that
		// takes a callback gets one that prints its call.
		public static object Call(string type, string method, params string[] args)
		{
			Type t = Loader.FindType(type) ?? throw new ArgumentException("unknown type " + type);
			Component c = Active(t);
			MethodInfo m = t.GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !IsCallback(p.ParameterType)) == args.Length)
				?? throw new ArgumentException("no method " + type + "." + method + " with " + args.Length + " arguments");
			int i = 0;
			object[] values = m.GetParameters().Select(p => IsCallback(p.ParameterType) ? Callback(p) : Value(args[i++], p.ParameterType)).ToArray();
			object result = null;
			Catch(() => result = m.Invoke(c, values));
			return result;
		}

		// Sets a serialized field of the newest active component of the type, as the editor's inspector does while playing.
		public static void SetField(string type, string field, string value)
		{
			Type t = Loader.FindType(type) ?? throw new ArgumentException("unknown type " + type);
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?? throw new ArgumentException("no field " + type + "." + field);
			f.SetValue(Active(t), Value(value, f.FieldType));
		}

		static Component Active(Type t) => Engine.objects.Where(go => go.activeInHierarchy).Reverse().Select(go => go.Find(t)).FirstOrDefault(x => x != null)
			?? throw new ArgumentException("no active " + t.Name);

		static object Value(string s, Type t) => t.IsEnum ? Enum.Parse(t, s, true) : Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);

		static bool IsCallback(Type t) => typeof(Delegate).IsAssignableFrom(t);

		static Delegate Callback(ParameterInfo p)
		{
			ParameterExpression[] args = p.ParameterType.GetMethod("Invoke").GetParameters().Select(x => Expression.Parameter(x.ParameterType)).ToArray();
			Expression call = Expression.Call(typeof(Host).GetMethod(nameof(Called), BindingFlags.NonPublic | BindingFlags.Static), Expression.Constant(p.Name),
				Expression.NewArrayInit(typeof(object), args.Select(x => Expression.Convert(x, typeof(object)))));
			return Expression.Lambda(p.ParameterType, call, args).Compile();
		}

		static void Called(string name, object[] args) =>
			Console.WriteLine("-> " + name + "(" + string.Join(", ", args.Select(a => a is IEnumerable e && !(a is string) ? "[" + string.Join(", ", e.Cast<object>()) + "]" : a)) + ")");

		// Adds an object carrying the behaviour to the current scene, wired and woken as a scene's root would be.
		public static GameObject Add(string type)
		{
			Type t = Loader.FindType(type) ?? throw new ArgumentException("unknown type " + type);
			return Engine.Build(() => Root(t.Name, t)).First();
		}

		// Adds the roots a builder makes (see Root) to the current scene.
		public static void Add(Action builder) => Engine.Build(builder);

		// Runs game code as the engine does: an exception is logged and the run goes on.
		public static void Catch(Action action)
		{
			try { action(); } catch (Exception e) { Engine.Log(e); }
		}
	}
}
