// Stand-in for the Unity player: starts the engine stand-in, loads the first scene and runs typed commands, one a line (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	static int Main(string[] args)
	{
		Host.DataFolder = Host.DataFolder; // makes the default folder
		for (int i = 0; i < args.Length; i += 2)
		{
			if (args[i] == "--mobile") { Host.Mobile = true; i--; continue; }
			string value = i + 1 < args.Length ? args[i + 1] : null;
			if (value == null) return Usage();
			else if (args[i] == "--data") Host.DataFolder = value;
			else if (args[i] == "--cloud") Host.CloudFolder = value;
			else if (args[i] == "--social") Host.SocialFolder = value;
			else if (args[i] == "--assets") Host.DataPath = value;
			else if (args[i] == "--analytics") StatisticsManager.SERVER_URL = value;
			else return Usage();
		}
		Host.SetScenes(Scenes.Table);
		Host.LoadScene("Startup");
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				if (!Run(w[0], w.Skip(1).ToArray())) break;
			}
			catch (Exception e)
			{
				Console.WriteLine("Error: " + e.Message);
			}
		}
		Host.Quit();
		return 0;
	}

	static int Usage()
	{
		Console.Error.WriteLine("usage: Player [--data DIR] [--cloud DIR] [--social DIR] [--assets DIR] [--analytics HOST:PORT/PATH] [--mobile] < commands");
		return 2;
	}

	// One command of the table in the README; false ends the session.
	public static bool Run(string command, string[] a)
	{
		switch (command)
		{
			case "wait": Host.Run(F(a[0])); break;
			case "call":
				int dot = a[0].LastIndexOf('.');
				object result = Host.Call(a[0].Substring(0, dot), a[0].Substring(dot + 1), a.Skip(1).ToArray());
				if (result != null) Console.WriteLine("= " + result);
				Host.RunFrames(1);
				break;
			case "click":
				if (a.Length > 1 && (a[a.Length - 1] == "down" || a[a.Length - 1] == "up"))
				{
					string pressed = string.Join(" ", a.Take(a.Length - 1));
					if (!Host.Press(pressed, a[a.Length - 1] == "down")) Console.WriteLine("No pointer handler on " + pressed);
				}
				else if (!Host.Click(string.Join(" ", a))) Console.WriteLine("No clickable button " + string.Join(" ", a));
				Host.RunFrames(1);
				break;
			case "key":
				var key = (KeyCode)Enum.Parse(typeof(KeyCode), a[0], true);
				if (a.Length > 1) Host.Key(key, a[1] == "down");
				else { Host.Key(key, true); Host.Key(key, false); }
				break;
			case "touch":
				if (a.Length > 2) Host.Touch(new Vector2(F(a[0]), F(a[1])), a[2] == "down");
				else Host.Tap(new Vector2(F(a[0]), F(a[1])));
				break;
			case "mouse": Host.Mouse(new Vector3(F(a[0]), F(a[1]), 0f)); break;
			case "screen": foreach (string s in Host.Screen()) Console.WriteLine(s); break;
			case "add":
				if (Scenes.Tools.TryGetValue(a[0], out Action tool)) Host.Add(tool);
				else Host.Add(a[0]);
				Host.RunFrames(1);
				break;
			case "set":
				int at = a[0].LastIndexOf('.');
				Host.SetField(a[0].Substring(0, at), a[0].Substring(at + 1), string.Join(" ", a.Skip(1)));
				break;
			case "app": Host.Pause(a[0] == "pause"); Host.RunFrames(1); break;
			case "net": Host.Online = a[0] == "on"; break;
			case "quit": return false;
			default: Console.WriteLine("Error: unknown command " + command); break;
		}
		return true;
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
}
