/*
 * Animates the alpha of the image given to SetFadeImage. A fade call stores the start alpha, the
 * target alpha and the duration, and Update then moves the alpha each frame. At the end it hides
 * the image if it is now clear, and fires onFadeIn or onFadeOut. Until an image is set, fade calls
 * do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

// Fades the full-screen black image: FadeIn darkens the screen, FadeOut clears it (unscaled time, so it also runs in slow motion).
public class CameraFading : MonoBehaviour
{
	public System.Action onFadeIn;
	public System.Action onFadeOut;

	private Image fadeImage;
	private float fromAlpha;
	private float toAlpha;
	private float duration;
	private float elapsed;
	private bool isFading;

	public Image SetFadeImage { set { fadeImage = value; } }

	public void FadeIn(float duration)
	{
		StartFade(1f, duration);
	}

	public void FadeOut(float duration)
	{
		StartFade(0f, duration);
	}

	private void StartFade(float alpha, float duration)
	{
		if (fadeImage == null) return;

		// A hidden image counts as clear, so the fade starts from 0 rather than from its stored
		// alpha.
		fromAlpha = fadeImage.enabled ? fadeImage.color.a : 0f;
		toAlpha = alpha;
		this.duration = duration;
		elapsed = 0f;
		isFading = true;
		fadeImage.enabled = true;
		SetAlpha(fromAlpha);
	}

	private void Update()
	{
		if (!isFading) return;

		elapsed += Time.unscaledDeltaTime;
		// A zero duration gives t = 1, so the target alpha is set on the first Update.
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		SetAlpha(Mathf.Lerp(fromAlpha, toAlpha, t));

		if (t < 1f) return;

		isFading = false;
		fadeImage.enabled = toAlpha > 0f;

		System.Action callback = toAlpha > 0f ? onFadeIn : onFadeOut;
		if (callback != null) callback();
	}

	private void SetAlpha(float alpha)
	{
		Color color = fadeImage.color;
		color.a = alpha;
		fadeImage.color = color;
	}
}
