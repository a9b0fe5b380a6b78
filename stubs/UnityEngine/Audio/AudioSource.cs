// Stand-in for UnityEngine.AudioSource (Unity engine): state only, no sound. isPlaying is true from Play (with a clip) until Stop, false while paused; one-shots leave clip and isPlaying as they are.
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1f;
		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		bool playing, paused;

		public bool isPlaying { get { return playing && !paused; } }

		public void Play()
		{
			playing = clip != null;
			paused = false;
		}

		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
		public void Stop() { playing = paused = false; }
	}
}
