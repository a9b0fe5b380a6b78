/*
 * Credits screen that registers its back action, shows the credits UI on Start, and counts taps on
 * three hidden targets. Taps on A and B count only in debug builds, and once both reach five, the
 * counts reset and the analytics scene loads. Ten taps on C, in any build, reset that count and
 * open the easter-egg page. The page registers its own back handler, and dismissing it removes one
 * handler.
 */
using UnityEngine;
using Galretix.Framework.Util;

public class CreditsMenu : MonoBehaviour 
{
    const int SECRET_TAP_THRESHOLD_A = 5;
    const int SECRET_TAP_THRESHOLD_B = 5;
    const int SECRET_TAP_THRESHOLD_C = 10;

    [SerializeField]
    private UISystemController UISystemController;

    int currentTapCountA = 0; 
    int currentTapCountB = 0;
    int currentTapCountC = 0;

    [SerializeField]
    private GameObject easterEggPage;

    void Start()
    {
        this.ShowEasterEgg(false);
        this.UISystemController.ActivateUI(true, null, "CreditsPage");

        Singleton<BackNavigation>.Instance.RegisterEvent(this.OnTapBack);
    }

    public void OnTapBack()
    {
        Singleton<BackNavigation>.Instance.RemoveEvent();

        Singleton<LoadingManager>.Instance.LoadLevel("MainMenu", 0f);
    }

    /// <summary>
    /// Example: in a debug build, five A taps and five B taps, in any order, trigger the load on
    /// the tenth tap. Unknown ids count nothing but still run both checks.
    /// </summary>
    public void OnSecretTap(string id)
    {
        if (id == "A")
        {
            if (Debug.isDebugBuild == false)
            {
                return;
            }

            this.currentTapCountA ++;
        }
        else if (id == "B")
        {
            if (Debug.isDebugBuild == false)
            {
                return;
            }

            this.currentTapCountB ++;
        }
        else if (id == "C")
        {
            this.currentTapCountC ++;
        }

        if (this.currentTapCountA >= SECRET_TAP_THRESHOLD_A && this.currentTapCountB >= SECRET_TAP_THRESHOLD_B)
        {
            this.currentTapCountA = 0;
            this.currentTapCountB = 0;
            // This loads directly through Application.LoadLevel rather than through
            // LoadingManager.
            Application.LoadLevel("LocalAnalyticsScene");
        }

        if (this.currentTapCountC >= SECRET_TAP_THRESHOLD_C)
        {
            this.currentTapCountC = 0;
            this.ShowEasterEgg(true);
        }
    }

    public void OnTapDismissEasterEggPage()
    {
        Singleton<BackNavigation>.Instance.RemoveEvent();
        this.ShowEasterEgg(false);
    }

    void ShowEasterEgg(bool state)
    {
        if (state)
        {
            // Only showing registers a handler. Hiding relies on OnTapDismissEasterEggPage to
            // remove it, so ShowEasterEgg(false) from Start removes nothing.
            Singleton<BackNavigation>.Instance.RegisterEvent(this.OnTapDismissEasterEggPage);
        }

        this.easterEggPage.SetActive(state);
    }
}
