// Stand-in helper (no SDK counterpart): native SDK plugins answer on a later frame; this hidden object runs those answers.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class NextFrame : MonoBehaviour
{
	static NextFrame() { Host.Resetting += () => queue.Clear(); }

	private static NextFrame runner;
	private static readonly Queue<Action> queue = new Queue<Action>();

	// Runs the action in a later Update, after its caller has returned.
	internal static void Run(Action action)
	{
		if (runner == null)
		{
			queue.Clear(); // answers left over from an engine that was reset
			GameObject obj = new GameObject("SDK callbacks");
			DontDestroyOnLoad(obj);
			runner = obj.AddComponent<NextFrame>();
		}
		queue.Enqueue(action);
	}

	private void Update()
	{
		for (int n = queue.Count; n > 0; n--)
		{
			queue.Dequeue()();
		}
	}
}
