/*
 * Base for popup dialogs that fade a backdrop in and scale a board up from zero, then reverse both
 * on close. When back dismissal is allowed, Show registers Close with the shared BackNavigation
 * singleton. Show also saves that singleton's on-state, which Close restores. The dismiss callback
 * runs only after the hide animation ends.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.Util;

public abstract class DialogBehaviour : MonoBehaviour
{
	[SerializeField]
	private bool allowBackNavigationDimissal = true;

	[SerializeField]
	private Image overlay;

	[SerializeField]
	private RectTransform board;

	[SerializeField]
	private float transitionDuration = 0.5f;

	private Action onDismissCallback;
	private bool isShowing;
	private bool previousBackNavigationState;

	public void Show(Action onDismissCallback = null)
	{
		if (this.isShowing)
        { 
            return;
        }

		if (this.allowBackNavigationDimissal)
        {
            Singleton<BackNavigation>.Instance.RegisterEvent(this.Close);
		}

		this.previousBackNavigationState = Singleton<BackNavigation>.Instance.IsOn;
		Singleton<BackNavigation>.Instance.IsOn = this.allowBackNavigationDimissal;

		// Removing before adding keeps the same delegate from being attached twice when it is
		// passed again.
		this.onDismissCallback -= onDismissCallback;
		this.onDismissCallback += onDismissCallback;

		this.TransitionIn();
	}

	public void Close()
	{
		if (!this.isShowing)
        { 
            return;
        }

		if (this.allowBackNavigationDimissal)
        {
            Singleton<BackNavigation>.Instance.RemoveEvent();
		}
		Singleton<BackNavigation>.Instance.IsOn = this.previousBackNavigationState;

		this.TransitionOut();
	}

	protected void TransitionIn()
	{
		this.isShowing = true;
		this.gameObject.SetActive(true);

		Color tempColor = this.overlay.color;
		tempColor.a = 0.0f;
		this.overlay.color = tempColor;
		this.board.localScale = Vector3.zero;
		LeanTween.alpha(this.overlay.rectTransform, 1.0f, this.transitionDuration);
		LeanTween.scale(this.board, Vector3.one, this.transitionDuration);
	}

	protected void TransitionOut()
	{
		this.isShowing = false;

		LeanTween.alpha(this.overlay.rectTransform, 0.0f, this.transitionDuration);
		// When the scale-out finishes, Hide runs first and then the dismiss callback. The field is
		// cleared so a later Show starts with no leftover callback.
		LeanTween.scale(this.board, Vector3.zero, this.transitionDuration).setEase (LeanTweenType.easeInBack).onComplete = new Action(this.Hide) + this.onDismissCallback;
		this.onDismissCallback = null;
	}

	private void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public virtual void Init()
	{
		this.Hide();
	}
}
