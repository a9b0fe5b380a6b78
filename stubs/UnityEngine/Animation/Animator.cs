// Stand-in for UnityEngine.Animator, AnimatorStateInfo, AnimatorClipInfo and AnimationClip (Unity engine): keeps its parameters and speed. There is no controller asset, so no state plays: the state info is the default one and no clip is current.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;

		Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		/// <summary>
		/// The trigger stays true here, but Unity resets a trigger when a transition consumes it.
		/// </summary>
		public void SetTrigger(string name) { parameters[name] = true; }

		public bool GetBool(string name) { return Get<bool>(name); }
		public float GetFloat(string name) { return Get<float>(name); }
		public int GetInteger(string name) { return Get<int>(name); }

		T Get<T>(string name)
		{
			object value;
			return parameters.TryGetValue(name, out value) && value is T ? (T)value : default(T);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }

		// Inverse kinematics runs in Unity's animation pass, which does not run here.
		public void SetLookAtWeight(float weight) { }
		public void SetLookAtPosition(Vector3 lookAtPosition) { }
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; }
	}

	public class AnimationClip : Object
	{
	}
}
