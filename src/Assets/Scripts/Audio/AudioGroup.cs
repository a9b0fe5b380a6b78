/*
 * Forms the middle level of a master, group and channel audio tree. Each call carries a group key
 * and a channel key, and this component sends it to the AudioChannel child for that channel key,
 * creating the child on first use. An empty channel key targets the group itself instead: it sets
 * the group's own volume or mute, or stops every channel. The group's effective output is its own
 * volume and mute combined with those of the AudioMaster above it, and Invalidate pushes that
 * result down to every channel. Awake must run before any call, because it builds the channel
 * table and finds the parent.
 */
using UnityEngine;
using UnityEngine.Audio;

using System.Collections.Generic;

public class AudioGroup : AudioComponent {
	/// <summary>
	/// Found in Awake; Invalidate reads its OutputVolume and OutputMute, so the group needs an
	/// AudioMaster on itself or an ancestor.
	/// </summary>
	AudioMaster parent;
	/// <summary>
	/// Keyed by channel key; entries are added lazily by GetChannel and are not removed here.
	/// </summary>
	Dictionary<string, AudioChannel> channels;
	bool outputMute = false;
	float outputVolume = 1.0f;

	public AudioGroup () {}

	private void Awake () {
		channels = new Dictionary<string, AudioChannel> ();
		parent   = gameObject.GetComponentInParent<AudioMaster> ();
	}

	string GenerateChannelLabel (string key) {
		return string.Format ("Channel: {0}", key);
	} 

	/// <summary>
	/// Returns false with a null channel only for a null or empty key. Any other key yields a
	/// channel, so even IsPlaying or Stop with an unseen key creates a new child GameObject.
	/// </summary>
	bool GetChannel (string key, out AudioChannel channel) {
		bool isSuccessful = false;
	
		channel = null;
		if (!string.IsNullOrEmpty (key)) {
			if (!channels.ContainsKey (key)) {
				GameObject newChannel 	 = new GameObject (GenerateChannelLabel (key));
				// Parenting happens before AddComponent, so the new channel already sits under
				// this group when its Awake runs inside AddComponent.
				newChannel.transform.parent = transform;
				channels [key] = newChannel.AddComponent<AudioChannel> ();

				// The new channel is invalidated at once, as existing channels are whenever the
				// group's output changes.
				channels [key].Invalidate ();
			}

			channel      = channels [key];
			isSuccessful = true;
		}

		return isSuccessful;
	}

	public override bool IsPlaying (string groupKey, string channelKey, AudioClip clip) {
		AudioChannel channel;
		if (GetChannel (channelKey, out channel)) {
			return channel.IsPlaying (groupKey, channelKey, clip);
		}

		return false;
	}

	public override void AssignAudioMixerGroup (string groupKey, string channelKey, AudioMixerGroup mixerGroup) { 
		AudioChannel channel;
		if (GetChannel (channelKey, out channel)) {
			channel.AssignAudioMixerGroup (groupKey, channelKey, mixerGroup);
		}
	}

	public override void Invalidate () {
		// Volume multiplies down the tree: a master volume of 0.5 and a group volume of 0.8 give
		// 0.4. A mute at either level silences the group.
		outputVolume = volume * parent.OutputVolume;
		outputMute   = mute || parent.OutputMute;

		// This runs after both fields are updated, so any channel that reads OutputVolume or
		// OutputMute during its Invalidate sees the new values.
		foreach (var channel in channels.Values) {
			channel.Invalidate ();
		}
	}

	public override void UnloadResources () {
		foreach(var channel in channels.Values)	{
			channel.UnloadResources ();
		}
	}

	public override void UnloadResource (AudioClip clip) {
		foreach(var channel in channels.Values)	{
			channel.UnloadResource (clip);
		}
	}

	public override void SetVolume (string groupKey, string channelKey, float value) {
		// The value is clamped first, so 1.5 becomes 1 and -0.2 becomes 0, whether it ends up on
		// the group or on a channel.
		value = Mathf.Clamp01 (value);

		// An empty channel key sets this group's own volume and re-derives its output; otherwise
		// the value goes to the named channel.
		if (string.IsNullOrEmpty (channelKey)) {
			volume = value;

			Invalidate ();
		} else {
			AudioChannel channel;
			if (GetChannel (channelKey, out channel)) {
				channel.SetVolume (groupKey, channelKey, value);
			}
		}	
	}

	public override void Mute (string groupKey, string channelKey) {
		if (string.IsNullOrEmpty (channelKey)) {
			mute = true;

			Invalidate ();
		} else {
			AudioChannel channel;
			if (GetChannel (channelKey, out channel)) {
				channel.Mute (groupKey, channelKey);
			}
		}
	}

	public override void UnMute (string groupKey, string channelKey) {
		if (string.IsNullOrEmpty (channelKey)) {
			mute = false;

			Invalidate ();
		} else {
			AudioChannel channel;
			if (GetChannel (channelKey, out channel)) {
				channel.UnMute (groupKey, channelKey);
			}
		}
	}

	public override void Play (string groupKey, string channelKey, AudioClip clip, bool isLoop, float volume, float delay, Vector3 position) {
		AudioChannel channel;
		if (GetChannel (channelKey, out channel)) {
			channel.Play (groupKey, channelKey, clip, isLoop, volume, delay, position);
		}
	}

	public override void Pause () {
		foreach (var channel in channels.Values) {
			channel.Pause ();
		}
	}

	public override void UnPause () {
		foreach (var channel in channels.Values) {
			channel.UnPause ();
		}
	}

	public override void Stop (string groupKey, string channelKey) {
		// With an empty channel key, every existing channel is stopped, and the empty key is
		// passed on to each of them.
		if (string.IsNullOrEmpty (channelKey)) {
			foreach (var channel in channels.Values) {
				channel.Stop (groupKey, channelKey);
			}
		} else {
			AudioChannel channel;
			if (GetChannel (channelKey, out channel)) {
				channel.Stop (groupKey, channelKey);
			}
		}
	}

	/// <summary>
	/// Both output properties are derived values, current only as of the last Invalidate.
	/// </summary>
	public override float OutputVolume {
		get {
			return outputVolume;
		}
	}

	public override bool OutputMute {
		get {
			return outputMute;
		}
	}
}
