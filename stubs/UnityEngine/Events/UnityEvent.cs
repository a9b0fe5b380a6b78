// Stand-in for UnityEngine.Events.UnityEvent and UnityAction (Unity engine): listeners kept in a list; Invoke really runs them, a scene's or prefab's
// persistent listeners first, then the others in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// A listener set in a scene or prefab: kept as data, so that a copy of the object calls the copy of its target.
	[Serializable]
	internal class PersistentCall
	{
		internal Object target;
		internal string method;
		internal object[] arguments;

		internal void Invoke()
		{
			foreach (System.Reflection.MethodInfo m in target.GetType().GetMethods())
				if (m.Name == method && m.GetParameters().Length == arguments.Length)
				{
					m.Invoke(target, System.Reflection.BindingFlags.DoNotWrapExceptions, null, arguments, null);
					return;
				}
		}
	}

	[Serializable]
	public class UnityEvent
	{
		List<PersistentCall> persistent = new List<PersistentCall>();
		List<UnityAction> calls = new List<UnityAction>();

		internal void AddPersistentListener(Object target, string method, object[] arguments)
		{
			persistent.Add(new PersistentCall { target = target, method = method, arguments = arguments });
		}

		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }

		public void Invoke()
		{
			foreach (PersistentCall call in persistent) call.Invoke();
			foreach (UnityAction call in calls.ToArray())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in calls.ToArray())
				call(arg0);
		}
	}
}
