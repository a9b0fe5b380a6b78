// Stand-in only (no Unity counterpart): how the Player and the tests drive the engine stand-in: data folders, scenes, frames, input, app state, inspection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
		public static void Reset() => Engine.Reset();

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

		// The app ends: OnApplicationQuit.
		public static void Quit() => Engine.SendAll("OnApplicationQuit");

		// Invokes onClick of the newest active Button on an object of that name, as a tap on it would; false if there is none or it is not interactable.
		public static bool Click(string name)
		{
			Button b = Engine.objects.Where(go => go.name == name && go.activeInHierarchy).Reverse()
				.Select(go => go.Find(typeof(Button)) as Button).FirstOrDefault(x => x != null && x.enabled);
			if (b == null || !b.interactable) return false;
			Catch(() => b.onClick.Invoke());
			return true;
		}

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

		// Calls a public method of the newest active component of the type, with arguments converted from text.
		public static object Call(string type, string method, params string[] args)
		{
			Type t = Loader.FindType(type) ?? throw new ArgumentException("unknown type " + type);
			Component c = Engine.objects.Where(go => go.activeInHierarchy).Reverse().Select(go => go.Find(t)).FirstOrDefault(x => x != null)
				?? throw new ArgumentException("no active " + type);
			MethodInfo m = t.GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
				?? throw new ArgumentException("no method " + type + "." + method + " with " + args.Length + " arguments");
			object[] values = m.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i], true)
				: Convert.ChangeType(args[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			object result = null;
			Catch(() => result = m.Invoke(c, values));
			return result;
		}

		// Adds an object carrying the behaviour to the current scene, wired and woken as a scene's root would be.
		public static GameObject Add(string type)
		{
			Type t = Loader.FindType(type) ?? throw new ArgumentException("unknown type " + type);
			return Engine.Build(() => Root(t.Name, t)).First();
		}

		// Runs game code as the engine does: an exception is logged and the run goes on.
		public static void Catch(Action action)
		{
			try { action(); } catch (Exception e) { Engine.Log(e); }
		}
	}
}
