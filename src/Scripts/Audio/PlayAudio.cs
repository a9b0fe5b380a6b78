/*
 * Plays one UI sound effect chosen in the inspector on request, and can load game audio resources
 * when it starts.
 */
using UnityEngine;

public class PlayAudio : MonoBehaviour {

    public UISoundEffect UiSounEffect;
    public float Delay;
    public bool OnStartLoadData;

	// Use this for initialization
	void Start () {
        if (OnStartLoadData)
        {
            Debug.Log("Load");
            GameAudio.Instance.LoadResources();
        }
	}

    public void PlaySoundEffect() {
        Play(UiSounEffect, Delay);
    }

    void Play(UISoundEffect sfx, float delay = 0) {
		// Routes through AudioManager into group "SFX" and channel "UISFX", without looping, at
		// the effect's default volume from GameAudio.
		AudioManager.Instance.Play(sfx, "SFX", "UISFX", false, GameAudio.Instance.GetDefaultVolume(sfx), delay);
    }

}
