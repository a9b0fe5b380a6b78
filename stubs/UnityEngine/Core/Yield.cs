// Stand-in for Unity's coroutine types (Unity engine): Coroutine, YieldInstruction and its kinds, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < until;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>
	/// Unity's CustomYieldInstruction also implements IEnumerator. This one does not, so it can
	/// only be yielded and never iterated itself.
	/// </summary>
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		object wait;
		int frame;
		bool late;
		float until;

		Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine(owner, routine);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		void Step()
		{
			try
			{
				if (!routine.MoveNext())
				{
					done = true;
					foreach (Coroutine c in Engine.coroutines.ToArray()) if (c.wait == this && !c.done) c.Step();
					return;
				}
			}
			catch (Exception e)
			{
				Engine.Log(e);
				done = true;
				return;
			}
			wait = routine.Current;
			frame = Time.frameCount;
			late = Engine.late;
			if (wait is WaitForSeconds w) until = Time.time + w.seconds;
			else if (wait is IEnumerator e) wait = Start(owner, e);
		}

		// Resumes the routine if what it waits for has come (after Update, or at the end of the frame for WaitForEndOfFrame).
		internal void Resume()
		{
			if (done) return;
			if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
			bool ready = wait is WaitForEndOfFrame ? Engine.late && (frame < Time.frameCount || !late) : !Engine.late && frame < Time.frameCount && wait switch
			{
				Coroutine c => c.done,
				AsyncOperation op => op.isDone,
				CustomYieldInstruction y => !y.keepWaiting,
				WaitForSeconds _ => Time.time >= until,
				_ => true,
			};
			if (ready) Step();
		}
	}
}
