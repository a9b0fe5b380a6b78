using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine with its own data folder, driven with the Player's commands.
public sealed class Game
{
	public readonly string Data;
	// Everything printed since the game started: the log and the commands' output.
	public readonly StringWriter Log = new StringWriter();

	public Game(string scene = "Startup", string data = null)
	{
		Console.SetOut(Log);
		Host.Reset();
		Data = data ?? Path.Combine(Path.GetTempPath(), "rollspike-tests", Guid.NewGuid().ToString("N"));
		Host.DataFolder = Data;
		Host.CloudFolder = null;
		Host.SocialFolder = null;
		Host.SetScenes(Scenes.Table);
		Host.LoadScene(scene);
	}

	// Runs the commands, one a line, and returns what they printed (the game's log included).
	public string Do(params string[] commands)
	{
		int start = Log.GetStringBuilder().Length;
		foreach (string line in commands)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			Program.Run(w[0], w.Skip(1).ToArray());
		}
		return Log.ToString().Substring(start);
	}

	public string Screen() => string.Join("\n", Host.Screen());
}
