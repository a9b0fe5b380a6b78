using UnityEngine;

// The two parts of the main-menu logo ("Roll", "Spike"): they pop in one after the other and shrink away together.
public class RollSpikeLogoAnimation : MonoBehaviour
{
	[SerializeField] private RectTransform rollLogo;
	[SerializeField] private RectTransform spikeLogo;

	public void TransitionIn()
	{
		Cancel();
		rollLogo.localScale = new Vector3(5f, 5f, 5f);
		spikeLogo.localScale = Vector3.zero;

		LeanTween.scale(rollLogo, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutElastic).onComplete += () =>
		{
			spikeLogo.localScale = new Vector3(5f, 5f, 5f);
			LeanTween.scale(spikeLogo, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutElastic);
		};
	}

	public void TransitionOut()
	{
		Cancel();
		LeanTween.scale(rollLogo, Vector3.zero, 0.33f).setEase(LeanTweenType.easeInBack);
		LeanTween.scale(spikeLogo, Vector3.zero, 0.33f).setEase(LeanTweenType.easeInBack).setDelay(0.1f);
	}

	private void Cancel()
	{
		LeanTween.cancel(rollLogo.gameObject);
		LeanTween.cancel(spikeLogo.gameObject);
	}
}
