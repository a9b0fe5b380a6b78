// Stand-in for UnityEngine.AudioClip (Unity engine): a sound asset, by name only (there is no sound output).
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}
