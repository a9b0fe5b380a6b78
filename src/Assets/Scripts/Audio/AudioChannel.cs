/*
 * Wraps the AudioSource on this GameObject as a single channel, and every override acts on that
 * source whatever group or channel key it is given. The source's volume and mute combine the
 * channel's own volume and mute fields with those of the nearest AudioGroup on this object or an
 * ancestor. Invalidate re-applies both from the parent.
 */
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent (typeof (AudioSource))]
public class AudioChannel : AudioComponent {
	AudioGroup parent;
	AudioSource source;

	public AudioChannel () {}

	private void Awake () {
		source       = gameObject.GetComponent<AudioSource> ();
		// Keeps the source silent until Play is called.
		source.playOnAwake = false;

		parent       = gameObject.GetComponentInParent<AudioGroup>();
	}

	public override bool IsPlaying (string groupKey, string channelKey, AudioClip clip) {
		return (source.isPlaying && source.clip == clip);
	}

	public override void AssignAudioMixerGroup (string groupKey, string channelKey, AudioMixerGroup mixerGroup) {
		source.outputAudioMixerGroup = mixerGroup;
	}

	public override void Play (string groupKey, string channelkey, AudioClip clip, bool isLoop, float volume, float delay, Vector3 position) {
		transform.position = position;
		// One-shots pass volume to PlayOneShot as a scale and do not use delay, since AudioManager
		// queues delayed one-shots itself. Loops set the source volume directly: volume 0.5 ×
		// channel 0.8 × parent 0.5 gives 0.2.
		if (!isLoop) {
			source.PlayOneShot (clip, volume);
		} else {
			source.clip = clip;
			source.loop = isLoop;
			source.volume = volume * this.volume * parent.OutputVolume;
		
			if (delay <= 0) {
				source.Play ();
			} else {
				source.PlayDelayed (delay);
			}
		}
	}

	public override void Pause () {
		source.Pause ();
	}

	public override void UnPause () {
		source.UnPause ();
	}

	public override void Stop (string groupKey, string channelKey) {
		source.Stop ();
	}

	public override void Mute (string groupKey, string channelKey) {
		mute = true;
		// The channel stays silent while the parent is muted, even after UnMute clears its own
		// flag.
		source.mute = (parent.OutputMute || mute);
	}
		
	public override void UnMute (string groupKey, string channelKey) {
		mute = false;
		source.mute = (parent.OutputMute || mute);
	}
		
	public override void SetVolume (string groupKey, string channelKey, float value) {
		// For example, 1.4 is clamped to 1.0, and with a parent volume of 0.5 the source gets 0.5.
		volume = Mathf.Clamp01 (value);
		source.volume = volume * parent.OutputVolume;
	}

	public override void Invalidate () {
		source.volume = volume * parent.OutputVolume;
		source.mute   = (parent.OutputMute || mute);
	}

	public override void UnloadResources () {
		source.clip = null;
	}

	public override void UnloadResource (AudioClip clip) {
		if (source.clip == clip) {
			source.clip = null;
		}
	}

	public override float OutputVolume {
		get {
			return source.volume;
		}
	}

	public override bool OutputMute {
		get {
			return source.mute;
		}
	}
}
