/*
 * Full-screen fade singleton that owns a canvas created from a prefab. It drives the alpha of that
 * canvas's Image using real elapsed time, so fades still run when Time.timeScale is zero.
 * LoadLevel chains an optional delay, a fade-out, an asynchronous scene load and a fade-in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Galretix.Framework.Util;

public class ScreenFadeManager : Singleton<ScreenFadeManager> {
	private const float FADE_DURATION = .5f;

	private Image texture;
	private bool isDraw;
	private bool isForward = true;
	private float t = 0f;

	private GameObject canvas;

	private float oldTime;
	
	protected override void Awake() {
		base.Awake();
		oldTime = Time.realtimeSinceStartup;

		if (texture == null) {
            canvas = (GameObject)Instantiate(Resources.Load("Prefabs/UI/FadingCanvas"));
			// The canvas is parented to this singleton, and its Image starts fully transparent.
			canvas.transform.parent = transform;

			texture = canvas.GetComponentInChildren<Image>();

			var color = texture.color;
			color.a = 0f;
			texture.color = color;
		}
	}
	
	void Update() {
		// Delta is measured with realtimeSinceStartup rather than Time.deltaTime, so pausing the
		// game does not stall a fade.
		var newTime = Time.realtimeSinceStartup;
		var delta = newTime - oldTime;
		oldTime = newTime;

		canvas.SetActive(isDraw);

		if (!isDraw) {
			return;
		}
		
		// t is clamped to FADE_DURATION. For example, at t = 0.25 alpha is 0.5, giving opacity 0.5
		// for either direction.
		t = Mathf.Min(FADE_DURATION, t + delta);
		
		// Only a fade-in stops drawing once it completes; the canvas is hidden on the next frame.
		// A completed fade-out keeps drawing at full opacity, so the screen stays covered until
		// FadeIn is called.
		if (t >= FADE_DURATION && isForward) {
			isDraw = false;

		}

		if (!isDraw) {
			return;
		}
		
		var alpha = t / FADE_DURATION;

		var color = texture.color;
		if (isForward) {
			color.a = 1f - alpha;
		} else {
			color.a = alpha;
		}

		texture.color = color;
	}
	
	public float FadeIn() {
		t = 0;
		isForward = true;
		isDraw = true;

		return FADE_DURATION;
	}
	
	public float FadeOut() {
		t = 0;
		isForward = false;
		isDraw = true;

		return FADE_DURATION;
	}
	
	public void LoadLevel(string name, float delay = 0) {
		StartCoroutine(DoLoadLevel(name, delay));
	}
	
	private IEnumerator DoLoadLevel(string name, float delay) {
		yield return StartCoroutine(WaitForRealTime(delay));

		// FadeOut returns its duration, so the coroutine waits exactly as long as the fade before
		// starting the scene load.
		yield return StartCoroutine(WaitForRealTime(FadeOut()));
		
		yield return Application.LoadLevelAsync(name);
		
		yield return StartCoroutine(WaitForRealTime(FadeIn()));
	}
	
	private IEnumerator WaitForRealTime(float delay) {
		float pauseTime = Time.realtimeSinceStartup + delay;
		
		while (Time.realtimeSinceStartup < pauseTime) {
			yield return null;
		}
	}
}
