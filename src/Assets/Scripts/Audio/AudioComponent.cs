/*
 * Declares an abstract MonoBehaviour base for audio playback, where subclasses supply every
 * operation and address sounds by a group key plus a channel key string. The shared mute flag and
 * volume are serialized so they can be set in the Unity Inspector.
 */
using UnityEngine;
using UnityEngine.Audio; //needed for AudioMixer-related resources

public abstract class AudioComponent : MonoBehaviour
{
    [SerializeField]
    protected bool mute = false;       //< mute audio?
    [SerializeField]
    protected float volume = 1.0f;     //< output volume

    /// <summary>
    /// Subclasses decide how the reported output state is derived from the raw mute and volume
    /// fields.
    /// </summary>
    public abstract float OutputVolume { get; }
    public abstract bool OutputMute { get; }

    //grouping for friendly-name convenience
    public abstract void AssignAudioMixerGroup(string groupKey, string channelKey, AudioMixerGroup mixerGroup);
    /// <summary>
    /// Takes a per-call volume separate from the component-wide volume field, plus a delay and a
    /// world position.
    /// </summary>
    public abstract void Play(string groupKey, string channelKey, AudioClip clip, bool isLoop, float volume, float delay, Vector3 position);
    public abstract void Pause();
    public abstract void UnPause();
    public abstract void Stop(string groupKey, string channelKey);
    public abstract void Mute(string groupKey, string channelKey);
    public abstract void UnMute(string groupKey, string channelKey);
    public abstract void SetVolume(string groupKey, string channelKey, float value);
    public abstract void UnloadResources();
    public abstract void UnloadResource(AudioClip clip);
    public abstract void Invalidate();
    public abstract bool IsPlaying(string groupKey, string channelKey, AudioClip clip);
}
