/*
 * Loads the clips that an AudioData asset lists for one scene key into the AudioManager singleton.
 * It then plays enum-keyed background music, effects and UI sounds on fixed groups, at per-scene
 * default volumes taken from that data. LoadResources must run before Play, because AudioManager
 * ignores keys that have no loaded clip.
 */
using UnityEngine;
using UnityEngine.Audio;

using System.Collections.Generic;

public class GameAudio : MonoBehaviour {
    public static GameAudio Instance { get; private set; }
    public AudioData data;

    [SerializeField]
    [Tooltip("Enter scene key (in audio data) to read from. Leave blank for auto-detect.")]
    private string sceneKey = string.Empty;

    private void Awake() {
        // The most recently awakened instance becomes Instance, and destroying any instance clears
        // it.
        Instance = this;
    }

    private void OnDestroy() {
        Instance = null;
    }

    public void LoadResources() {
        if (data == null) {
            Debug.Log("[InSceneAudioManager] No audio data assigned!");
            return;
        }

        if (string.IsNullOrEmpty(sceneKey)) {
            // The fallback is stored, so later volume lookups use the same scene name.
            sceneKey = Application.loadedLevelName;
        }

        List<string> keys;
        List<string> resources;
        List<bool>   persistencies;

        // The three lists are read as parallel lists: index i gives the key, path and persistence
        // of one clip.
        data.GetResourcesToLoad(sceneKey, out keys, out resources, out persistencies);

        for (int i = 0; i < resources.Count; ++i) {
            AudioManager.Instance.LoadResource(keys[i], resources[i], persistencies[i]);
        }
    }

    public float GetDefaultVolume(System.Enum key) {
        return data.GetAudioVolume(sceneKey, key);
    }

    public virtual void Play(BGM bgm, float delay = 0.0f, string channel = "InGame") {
        // This early return keeps a repeated request from restarting music that is already
        // looping.
        if (IsPlaying(bgm, channel)) {
            return;
        }

        AudioManager.Instance.Play(bgm, "BGM", channel, true, data.GetAudioVolume(sceneKey, bgm), delay);
    }

    public virtual void Play(SFX sfx, float delay = 0.0f, string channel = "InGame", bool isLoop = false) {
        AudioManager.Instance.Play(sfx, "SFX", channel, isLoop, data.GetAudioVolume(sceneKey, sfx), delay);
    }

	public virtual void Play(UISoundEffect sfx, float delay = 0.0f, string channel = "UISFX") {
		// UI sounds share the "SFX" group on their own channel and never loop.
		AudioManager.Instance.Play(sfx, "SFX", channel, false, data.GetAudioVolume(sceneKey, sfx), delay);
	}

    public void Stop (string group, string channel) {
        AudioManager.Instance.Stop(group, channel);
    }

    public bool IsPlaying(BGM bgm, string channel = "InGame") {
        return AudioManager.Instance.IsPlaying(bgm, "BGM", channel);
    }
}
