/*
 * Plays in-game music and sound effects through one AudioSource, choosing clips set in the
 * inspector by BGM and SFX enum values. Instance returns the live manager or creates one on a new
 * GameObject, and Awake keeps only the first instance and destroys any later ones. Music replaces
 * the source's current clip. Effects play as one-shots that overlap it, optionally after a delay
 * run by a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class InGameAudioManager : MonoBehaviour {
    /// <summary>
    /// Static, so every caller shares the source of the instance that survived Awake.
    /// </summary>
    static AudioSource audioSource;

    private static InGameAudioManager instance = null;
    public static InGameAudioManager Instance {
        get { 
            if (instance == null) {
                // A manager created here is a bare component with its clip fields unassigned, so
                // the Play methods find no clip until clips are set.
                container = new GameObject("_InGameAudioManager");
                instance = container.AddComponent<InGameAudioManager>();
            }

            return instance;
        }
    }

    static GameObject container;
    /// <summary>
    /// Counts live components, including ones that are about to be destroyed as duplicates.
    /// </summary>
    static int        instances;

    [SerializeField] List<AudioClip> InGameBGMClips;

    [SerializeField] AudioClip KickStrongClip;
    [SerializeField] AudioClip KickWeakClip;
    [SerializeField] AudioClip ImpactBallGroundClip;
    [SerializeField] AudioClip SlowMotionIn;
    [SerializeField] AudioClip SlowMotionOut;
    [SerializeField] AudioClip WhistleOnceClip;
    [SerializeField] AudioClip WhistleTwiceClip;
    [SerializeField] AudioClip LogoSwooshInClip;
    [SerializeField] AudioClip LogoSwooshOutClip;
    [SerializeField] AudioClip BallThrowClip;
    [SerializeField] AudioClip CrowdCheerPositiveClip;
    [SerializeField] AudioClip CrowdCheerNegativeClip;

    private void Awake() {
        ++instances;

        // Trace: a second manager raises the count to 2 and is destroyed; its OnDestroy brings the
        // count back to 1, and instance still points at the first manager.
        if (instances > 1) {
            Destroy(gameObject); // don't want more than one instance so kill this one
            return;
        }

        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    private void OnDestroy() {
        --instances;

        // Only when the last component goes is instance cleared, so the next access to Instance
        // creates a fresh manager.
        if (instances <= 0) {
            instance = null;
        }
    }

    private   bool      HasClip (BGM type, out AudioClip clip) {
        clip = null;

        switch (type) {
        case BGM.InGame:
            if (InGameBGMClips != null && InGameBGMClips.Count > 0) {
                // Random.Range with int bounds excludes the upper bound, so with 3 clips the index
                // is 0, 1 or 2.
                clip = InGameBGMClips[ Random.Range (0, InGameBGMClips.Count) ];
            }
            break;
        default:
            break;
        }

        return (clip != null);
    }

    private   bool      HasClip (SFX type, out AudioClip clip) {
        clip = null;

        // An SFX value without a case here, or one whose field is unassigned, leaves clip null,
        // and the caller plays nothing.
        switch (type) {
        case SFX.KickStrong:
            clip = KickStrongClip;
            break;
        case SFX.KickWeak:
            clip = KickWeakClip;
            break;
        case SFX.ImpactBallGround:
            clip = ImpactBallGroundClip;
            break;
        case SFX.CameraZoomIn:
            clip = SlowMotionIn;
            break;
        case SFX.WhistleOnce:
            clip = WhistleOnceClip;
            break;
        case SFX.BallThrow:
            clip = BallThrowClip;
            break;
        case SFX.CrowdCheerPositive:
            clip = CrowdCheerPositiveClip;
            break;
        case SFX.CrowdCheerNegative:
            clip = CrowdCheerNegativeClip;
            break;
        default:
            break;
        }
        return (clip != null);
    }

    public void Play (BGM type)	{
        AudioClip clip;
        if (HasClip (type, out clip)) {
            // Assigning the clip replaces whatever music is on the source; effects started with
            // PlayOneShot are not affected.
            audioSource.clip = clip;
            audioSource.Play ();
        }
    }

    public void Play (SFX type) {
        AudioClip clip;
        if (HasClip (type, out clip)) {
            audioSource.PlayOneShot (clip);
        }
    }

    public void Play (SFX type, float delay) {
        AudioClip clip;
        if (HasClip (type, out clip)) {
            // A zero or negative delay plays the clip at once instead of starting a coroutine.
            if (delay <= 0) {
                audioSource.PlayOneShot (clip);
            } else {
                StartCoroutine (DelayedOneShot (clip, delay));
            }
        }
    }

    public void Play (SFX type, Vector3 position) {
    }

    /// <summary>
    /// Runs as a coroutine on this component, so it ends without playing if the manager's
    /// GameObject is destroyed or deactivated before the delay passes.
    /// </summary>
    IEnumerator DelayedOneShot (AudioClip clip, float delay) {
        yield return new WaitForSeconds (delay);
        audioSource.PlayOneShot (clip);
    }
}
