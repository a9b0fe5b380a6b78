/*
 * Sits at the root of the audio tree. It maps group keys to AudioGroup children, creating each
 * child on first use, and forwards every call to the group named by the group key. An empty group
 * key targets the master itself: volume and mute change here and are pushed down through
 * Invalidate, and Stop reaches every group. The master's own volume and mute are its output
 * unchanged, and each group combines them with its own when invalidated.
 */
using UnityEngine;
using UnityEngine.Audio;

using System.Collections.Generic;

public class AudioMaster : AudioComponent {
	/// <summary>
	/// Created in Awake, so calls made before Awake find no table.
	/// </summary>
	Dictionary<string, AudioGroup> groups;

	public AudioMaster () {}

	private void Awake () {
		groups = new Dictionary<string, AudioGroup> ();
	}

	string GenerateGroupLabel (string key) {
		return string.Format ("Group: {0}", key);
	} 

	/// <summary>
	/// Any non-empty key yields a group, which is created the first time the key is seen; only a
	/// null or empty key returns false.
	/// </summary>
	bool GetGroup (string key, out AudioGroup group) {
		bool isSuccessful = false;

		group = null;
		if (!string.IsNullOrEmpty (key)) {
			if (!groups.ContainsKey (key)) {
				GameObject newChannel    = new GameObject (GenerateGroupLabel (key));
				// Parenting comes before AddComponent because AudioGroup's Awake, which runs
				// inside AddComponent, looks up the AudioMaster among its parents. The Invalidate
				// that follows then reads this master's values.
				newChannel.transform.parent = transform;
				groups [key] = newChannel.AddComponent<AudioGroup> ();

				groups [key].Invalidate ();
			}

			group        = groups [key];
			isSuccessful = true;
		}

		return isSuccessful;
	}

	public override bool IsPlaying (string groupKey, string channelKey, AudioClip clip) {
		AudioGroup group;
		if (GetGroup (groupKey, out group)) {
			return group.IsPlaying (groupKey, channelKey, clip);
		}

		return false;
	}

	public override void AssignAudioMixerGroup (string groupKey, string channelKey, AudioMixerGroup mixerGroup) { 
		AudioGroup group;
		if (GetGroup (groupKey, out group)) {
			group.AssignAudioMixerGroup (groupKey, channelKey, mixerGroup);
		}
	}

	public override void UnloadResources () {
		foreach(var group in groups.Values)	{
			group.UnloadResources ();
		}
	}

	public override void UnloadResource (AudioClip clip) {
		foreach(var group in groups.Values)	{
			group.UnloadResource (clip);
		}
	}

	public override void Play (string groupKey, string channelKey, AudioClip clip, bool isLoop, float volume, float delay, Vector3 position) {
		AudioGroup group;
		if (GetGroup (groupKey, out group)) {
			group.Play (groupKey, channelKey, clip, isLoop, volume, delay, position);
		}
	}

	public override void SetVolume (string groupKey, string channelKey, float value) {
		// The value is clamped to the 0 to 1 range before either the master's volume or a group's
		// volume is set.
		value = Mathf.Clamp01 (value);

		// With an empty group key, the master's own volume changes and Invalidate recomputes every
		// group's output.
		if (string.IsNullOrEmpty (groupKey)) {
			volume = value;

			Invalidate ();
		} else {
			AudioGroup group;
			if (GetGroup (groupKey, out group)) {
				group.SetVolume (groupKey, channelKey, value);
			}
		}	
	}

	public override void Mute (string groupKey, string channelKey) {
		if (string.IsNullOrEmpty (groupKey)) {
			mute = true;

			Invalidate ();
		} else {
			AudioGroup group;
			if (GetGroup (groupKey, out group)) {
				group.Mute (groupKey, channelKey);
			}
		}
	}

	public override void UnMute (string groupKey, string channelKey) {
		if (string.IsNullOrEmpty (groupKey)) {
			mute = false;

			Invalidate ();
		} else {
			AudioGroup group;
			if (GetGroup (groupKey, out group)) {
				group.UnMute (groupKey, channelKey);
			}
		}
	}

	public override void Pause () {
		foreach (var group in groups.Values) {
			group.Pause ();
		}
	}

	public override void UnPause () {
		foreach (var group in groups.Values) {
			group.UnPause ();
		}
	}

	public override void Stop (string groupKey, string channelKey) {
		// An empty group key sends Stop to every group with the same channel key, so if the
		// channel key is also empty, every channel in every group stops.
		if (string.IsNullOrEmpty (groupKey)) {
			foreach (var group in groups.Values) {
				group.Stop (groupKey, channelKey);
			}
		} else {
			AudioGroup group;
			if (GetGroup (groupKey, out group)) {
				group.Stop (groupKey, channelKey);
			}
		}
	}

	/// <summary>
	/// The master holds no derived state of its own; this only makes each group recompute from the
	/// master's current volume and mute.
	/// </summary>
	public override void Invalidate () {
		foreach (var group in groups.Values) {
			group.Invalidate ();
		}
	}

	/// <summary>
	/// Returns the raw values because nothing sits above the master.
	/// </summary>
	public override float OutputVolume {
		get {
			return volume;
		}
	}

	public override bool OutputMute {
		get {
			return mute;
		}
	}
}
