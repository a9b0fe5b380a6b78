using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine with its own data folder and the same random numbers on every run, driven with the Player's commands.
public sealed class Game
{
	public readonly string Data;
	// Everything printed since the game started: the log and the commands' output.
	public readonly StringWriter Log = new StringWriter();

	// before: what the test sets up once the data folder is set, before the scene starts.
	public Game(string scene = "Startup", string data = null, Action before = null)
	{
		// Console and Host are shared by the whole process, which is why the assembly runs tests
		// one at a time; each Game takes over the output.
		Console.SetOut(Log);
		Host.Reset();
		// Seed 1 gives every run the same draws, so counts that depend on chance repeat.
		UnityEngine.Random.InitState(1);
		// Passing an earlier run's Data starts a second run on what that run saved.
		Data = data ?? Path.Combine(Path.GetTempPath(), "rollspike-tests", Guid.NewGuid().ToString("N"));
		Host.DataFolder = Data;
		// Callers that need a cloud folder set it after construction, since this clears it.
		Host.CloudFolder = null;
		Host.SocialFolder = null;
		Host.SetScenes(Scenes.Table);
		before?.Invoke();
		Host.LoadScene(scene);
	}

	// Runs the commands, one a line, and returns what they printed (the game's log included).
	public string Do(params string[] commands)
	{
		// The log so far is skipped, so only these commands' output is returned.
		int start = Log.GetStringBuilder().Length;
		foreach (string line in commands)
		{
			// The first word is the command and the rest are its arguments; a blank line has no
			// first word and throws.
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			Program.Run(w[0], w.Skip(1).ToArray());
		}
		return Log.ToString().Substring(start);
	}

	public string Screen() => string.Join("\n", Host.Screen());

	// Sleeps through the last minute before any of these hours of the day, so that the clock readings that follow (the test's
	// and the game's) fall on the same side of it.
	public static void AwayFrom(params int[] hours)
	{
		foreach (int hour in hours)
		{
			// Seconds until the hour, kept positive by adding a day: hour 9 at 08:59:30 gives
			// (32400 - 32370 + 86400) % 86400 = 30, so it sleeps 31 s.
			double left = (hour * 3600 - DateTime.Now.TimeOfDay.TotalSeconds + 86400) % 86400;
			if (left < 60) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(left + 1));
		}
	}
}
