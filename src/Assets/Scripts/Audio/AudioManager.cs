using UnityEngine;
using UnityEngine.Audio;

using System.Collections.Generic;

/// <summary>
/// AudioManager uses a dictionary to lookup audio by key. UniSource has two containers:
///
/// 1). Resource container that contains the lookup that contains the audio handles
///		This container contains references to the loaded audio clips and whether they persist
///		across level loads, so that the resources can be cleaned up later.
///
/// 2). AudioChannel container that contains the channel type AudioSource.
///  	Groups in the AudioManager is represent as child GameObject with AudioChannel components. This is 
/// 	to order the channel so that they can be rendered in a much more organized window in the inspector.
/// 
/// </summary>

public class AudioManager : MonoBehaviour {
	/// <summary>
	/// Clip becomes null when a level load unloads it. The entry stays, so the same key can be
	/// loaded again.
	/// </summary>
	private class ResourceData {
		public AudioClip Clip;
		public bool IsPersistent;
	}

	/// <summary>
	/// A delayed one-shot waiting in the queue. Timing uses realtimeSinceStartup, so Time.timeScale
	/// and pauses do not stretch it. With a delay of 0.5 queued at 10.0, it plays on the first
	/// Update at or after 10.5.
	/// </summary>
	private class QueueItem	{
		public readonly string    groupKey   = string.Empty;
		public readonly string    channelKey = string.Empty;
	
		public readonly AudioClip clip;
		public readonly float     volume     = 1.0f;

		public readonly Vector3   position   = Vector3.zero;

		private readonly float executionTime;

		public QueueItem (string groupKey, string channelKey, AudioClip clip, float volume, float delay, Vector3 position) {
			this.clip		  = clip;
			this.groupKey     = groupKey;
			this.channelKey   = channelKey;
			this.volume       = volume;
			this.position     = position;

			executionTime = Time.realtimeSinceStartup + delay;
		}

		public bool IsTimeToPlay {
			get {
				return Time.realtimeSinceStartup >= executionTime;
			}
		}
	}

	const string dataPath = "Data/Audio/AudioData";
	static GameObject container;
	static int        instances;
	static bool isVerbose;


	private static AudioManager instance = null;
	/// <summary>
	/// Created on first access. AddComponent runs Awake immediately, which sets instance and
	/// container.
	/// </summary>
	public  static AudioManager Instance {
		get {
			if (instance == null) {
				container = new GameObject("_AudioManager");
				instance  = container.AddComponent<AudioManager>();
			}

			return instance;
		}
	}

	public static bool IsDebugEnabled {
		set {
			isVerbose = value;
		}
	}

	private Dictionary<string, ResourceData> resources;
	private List<QueueItem>                  oneShotQueue;

	private AudioMaster master;

	void Log (string message) {
		if (!isVerbose) return;

		Debug.Log ("[AudioManager] " + message);
	}

	private void Awake () {
		// A second manager in a scene destroys itself. Its OnDestroy brings the count back to one.
		++instances;

		if (instances > 1) {
			Destroy (gameObject); // don't want more than one instance so kill this one
			return;
		}
		// else this IS the main instance, do main instance stuff

		instance  = this;
		container = gameObject;
	
		// The manager survives scene loads, and so do the channels under it.
		DontDestroyOnLoad (container);

		resources = new Dictionary<string, ResourceData>();
		oneShotQueue = new List<QueueItem>();

		// All groups and channels hang under this Master child. Routing by group and channel key
		// happens there.
		GameObject masterChannel    = new GameObject("Master");
		masterChannel.transform.parent = container.transform;
		master = masterChannel.AddComponent<AudioMaster>();
	}

	private void OnDestroy () {
		-- instances;

		// Only the last remaining instance clears the reference, so a destroyed duplicate leaves
		// the live manager in place.
		if (instances <= 0) {
			instance = null;
		}
	}

	private void Update () {
		// Iterates backwards so that RemoveAt does not skip the following item.
		for (int i = oneShotQueue.Count - 1; i >= 0; --i) {
			QueueItem item = oneShotQueue[i];
			if(item.IsTimeToPlay) {
				// The delay has already elapsed here, so it is passed as 0.
				master.Play (item.groupKey, item.channelKey, item.clip, false, item.volume, 0, item.position);
				oneShotQueue.RemoveAt(i);
			}
		}
	}

	void OnLevelWasLoaded (int index) {
		foreach (var data in resources.Values) {
			if (!data.IsPersistent && data.Clip != null) {
				// The channels drop their reference first, then the asset is unloaded. A null Clip
				// makes IsResourceLoaded report false until LoadResource is called again.
				master.UnloadResource (data.Clip);

				Resources.UnloadAsset (data.Clip);
				data.Clip = null;
			}
		}
	}
	#region Private Lookup
	bool IsResourceLoaded (string key, out AudioClip clip) { 
		bool hasResources = false;

		clip = null;

		if (resources.ContainsKey (key) && resources [key].Clip != null) {
			hasResources = true;
			clip         = resources [key].Clip;

		}

		return hasResources;
	}

	#endregion 

	#region Generic Overloads
	/// <summary>
	/// Produces the full type name plus the member, e.g. "SFX.Jump" for an enum SFX in the global
	/// namespace. String keys given to LoadResource must use this form for the enum overloads to
	/// find them.
	/// </summary>
	string GenerateKey (System.Enum e) {
		return string.Format ("{0}.{1}", e.GetType (), e);
	}

	/// <summary>
	/// Returns true if audio is playing in a group/channel.
	/// </summary>
	/// <returns><c>true</c>, if it is playing, <c>false</c> otherwise.</returns>
	/// <param name="key">Key.</param>
	/// <param name="groupKey">Group key.</param>
	/// <param name="channelKey">Channel key.</param>
	public bool IsPlaying (System.Enum key, string groupKey, string channelKey) {
		// Returns false when the clip is not loaded or either key is empty.
		AudioClip clip;

		if (!IsResourceLoaded (GenerateKey(key), out clip)) {
			Log ("Play(): Attempting to play a non-preloaded audio of type <" + key + ">! Please preload the resource via LoadResource()!");
			return false;
		}

		if (string.IsNullOrEmpty (groupKey)) {
			Log ("Play(): Invalid group key supplied! Group key cannot be zero-length!");
			return false;
		} 
		if (string.IsNullOrEmpty (channelKey)) {
			Log ("Play(): Invalid channel key supplied! Channel key cannot be zero-length!");
			return false;
		}

		return master.IsPlaying (groupKey, channelKey, clip);
	}
	#endregion 

	/// <summary>
	/// Loads the resource.
	/// </summary>
	/// <param name="key">Audio key.</param>
	/// <param name="path">Path to audio resource.</param>
	/// <param name="isPersistent">If set to <c>true</c>, this resource will be loaded across all level loaded.</param>
	public void LoadResource(string key, string path, bool isPersistent = false) {
		if (!resources.ContainsKey(key)) {
			resources[key] = new ResourceData ();
		} 

		// A clip already loaded under this key is kept even if path differs; only persistence is
		// updated. A failed load leaves the entry with a null Clip.
		if (resources[key].Clip != null) {
			resources[key].IsPersistent = isPersistent;
		} else {
			AudioClip clip = Resources.Load(path) as AudioClip;

			if (clip != null) {
				resources [key].Clip = clip;
				resources [key].IsPersistent = isPersistent;
			}
		}
	}

	#region Generic Overloads
	/// <summary>
	/// Plays the audio using the specified group and channel.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="groupKey">Group key.</param>
	/// <param name="channelKey">Channel key.</param>
	/// <param name="isLoop">If set to <c>true</c>, play audio as loop.</param>
	/// <param name="volume">Volume.</param>
	/// <param name="delay">Delay.</param>
	/// <param name="position">Position.</param>
	public void Play (string key, string groupKey, string channelKey, bool isLoop = false, float volume = 1.0f, float delay = 0, Vector3 position = default (Vector3)) {
		AudioClip clip;

		if (!IsResourceLoaded (key, out clip)) {
			Log ("Play(): Attempting to play a non-preloaded audio of type <" + key + ">! Please preload the resource via LoadResource()!");
			return;
		}

		if (string.IsNullOrEmpty (groupKey)) {
			Log ("Play(): Invalid group key supplied! Group key cannot be zero-length!");
			return;
		} 
		if (string.IsNullOrEmpty (channelKey)) {
			Log ("Play(): Invalid channel key supplied! Channel key cannot be zero-length!");
			return;
		}

		// Only delayed one-shots are queued here. Looped audio gets its delay through PlayDelayed
		// in the channel. A zero or negative delay plays at once.
		if (!isLoop && delay > 0) {
			oneShotQueue.Add (new QueueItem (groupKey, channelKey, clip, volume, delay, position));
		} else {
			master.Play (groupKey, channelKey, clip, isLoop, volume, delay, position);	
		}
	}

	/// <summary>
	/// Plays the audio using the specified group and channel.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="groupKey">Group key.</param>
	/// <param name="channelKey">Channel key.</param>
	/// <param name="isLoop">If set to <c>true</c>, play audio as loop.</param>
	/// <param name="volume">Volume.</param>
	/// <param name="delay">Delay.</param>
	/// <param name="position">Position.</param>
	public void Play (System.Enum key, string groupKey, string channelKey, bool isLoop = false, float volume = 1.0f, float delay = 0, Vector3 position = default (Vector3)) {
		AudioClip clip;

		if (!IsResourceLoaded (GenerateKey(key), out clip)) {
			Log ("Play(): Attempting to play a non-preloaded audio of type <" + key + ">! Please preload the resource via LoadResource()!");
			return;
		}

		if (string.IsNullOrEmpty (groupKey)) {
			Log ("Play(): Invalid group key supplied! Group key cannot be zero-length!");
			return;
		} 
		if (string.IsNullOrEmpty (channelKey)) {
			Log ("Play(): Invalid channel key supplied! Channel key cannot be zero-length!");
			return;
		}

		if (!isLoop && delay > 0) {
			oneShotQueue.Add (new QueueItem (groupKey, channelKey, clip, volume, delay, position));
		} else {
			master.Play (groupKey, channelKey, clip, isLoop, volume, delay, position);
		}
	}
	#endregion 

	#region AudioSource replacement methods 
	/// <summary>
	/// Sets the volume.
	/// </summary>
	/// <param name="value">A float value representing normalized volume between 0 and 1.</param>
	/// <param name="groupKey">Group key.</param>
	/// <param name="channelKey">Channel key.</param>
	public void SetVolume (float value, string groupKey = "", string channelKey = "") {
		master.SetVolume (groupKey, channelKey, value);
	}

	/// <summary>
	/// Pauses every group and channel.
	/// </summary>
	public void Pause () {
		master.Pause ();
	}

	/// <summary>
	/// Unpauses every group and channel.
	/// </summary>
	public void UnPause () {
		master.UnPause ();
	}
	
	/// <summary>
	/// Stop the specified groupKey and channelKey. By default nothing is passed to stop EVERYONE
	/// </summary>
	public void Stop (string groupKey = "", string channelKey = "") {
		master.Stop (groupKey, channelKey);
		// Also drops pending delayed one-shots that match. An empty key matches every group or
		// channel.
		oneShotQueue.RemoveAll (item => (string.IsNullOrEmpty (groupKey) || item.groupKey == groupKey) && (string.IsNullOrEmpty (channelKey) || item.channelKey == channelKey));
	}

	/// <summary>
	/// Mute the specified groupKey and channelKey. By default nothing is passed to mute EVERYONE
	/// </summary>
	public void Mute (string groupKey = "", string channelKey = "") {
		master.Mute (groupKey, channelKey);
	}

	/// <summary>
	/// UnMute specified groupKey and channelKey. By default nothing is passed to unmute EVERYONE
	/// </summary>
	public void UnMute (string groupKey = "", string channelKey = "") {
		master.UnMute (groupKey, channelKey);
	}

	/// <summary>
	/// Assigns the audio mixer group to the particular groupKey and channelKey.
	/// </summary>
	/// <param name="mixerGroup">Mixer group.</param>
	/// <param name="groupKey">Group key.</param>
	/// <param name="channelKey">Channel key.</param>
	public void AssignAudioMixerGroup (AudioMixerGroup mixerGroup, string groupKey, string channelKey) { 
		// Unlike Stop, Mute and UnMute, this needs both keys and does not fall back to every
		// channel.
		if (string.IsNullOrEmpty (groupKey)) {
			Log ("Play(): Invalid group key supplied! Group key cannot be zero-length!");
			return;
		} 
		if (string.IsNullOrEmpty (channelKey)) {
			Log ("Play(): Invalid channel key supplied! Channel key cannot be zero-length!");
			return;
		}

		master.AssignAudioMixerGroup (groupKey, channelKey, mixerGroup);
	}
	#endregion
}
