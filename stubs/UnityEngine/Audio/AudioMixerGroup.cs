// Stand-in for UnityEngine.Audio.AudioMixerGroup (Unity engine): a mixer output an AudioSource can be routed to.
namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}
}
