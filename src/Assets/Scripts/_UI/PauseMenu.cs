/*
 * Pause overlay built on the options menu that adds resume, main-menu and tutorial buttons.
 * TransitionIn shows the panel and stores the two callbacks the buttons invoke. TransitionOut
 * hides the panel after a delay. Both delays ignore time scale, so they still elapse when
 * Time.timeScale is zero.
 */
using UnityEngine;
using Galretix.Framework.Util;

public class PauseMenu : OptionsMenu
{
    private System.Action onResumeCallback;
    private System.Action onMainMenuCallback;

    /// <summary>
    /// Gate for both tap handlers. It starts open, and LockInput and UnlockInput are the only
    /// members that change it.
    /// </summary>
    private bool isInputAllowed = true;

    private float transitionDuration;

    [SerializeField]
    private StaticTutorialPage staticTutorialPage;

    public void Init()
    {
        this.staticTutorialPage.Init();

        // Init leaves the menu hidden until TransitionIn or Show is called.
        this.Hide();
    }

    public void OnTapResume()
    {
        if (!this.isInputAllowed)
        {
            return;
        }

        if (this.onResumeCallback != null)
        {
            this.onResumeCallback();
        }
    }

    public void OnTapMainMenu()
    {
        if (!this.isInputAllowed)
        {
            return;
        }

        if (this.onMainMenuCallback != null)
        {
            this.onMainMenuCallback();
        }
    }

    public void OnTapTutorials()
    {
        this.staticTutorialPage.Show();
    }

    public void TransitionIn(System.Action onResumeCallback, System.Action onMainMenuCallback, System.Action onCompleteCallback = null)
    {
        this.Show();

        // Each call replaces the callbacks stored by the previous TransitionIn.
        this.onResumeCallback = onResumeCallback;
        this.onMainMenuCallback = onMainMenuCallback;

        LeanTween.delayedCall(this.transitionDuration, onCompleteCallback).setIgnoreTimeScale(true); 
    }

    public void TransitionOut(System.Action onCompleteCallback = null)
    {
        // Combining delegates with + runs Hide first and then onCompleteCallback. A null callback
        // leaves only Hide.
        LeanTween.delayedCall(this.transitionDuration, this.Hide + onCompleteCallback).setIgnoreTimeScale(true);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    private void LockInput()
    {
        this.isInputAllowed = false;
    }

    private void UnlockInput()
    {
        this.isInputAllowed = true;
    }
}
