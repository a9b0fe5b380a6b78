/*
 * Shows a modal coin shop with a fading overlay and a scaling board, offering store purchases and
 * a rewarded video for coins. Show registers the back button to dismiss the shop and stores the
 * done callback. Dismissing tweens the shop out, then deactivates it and runs the callback. While
 * a rewarded video plays, isProcessingEvent blocks taps. An offline purchase or a missing video
 * opens a message box, and its back-button registration is removed whether it is closed by OK or
 * by back.
 */
using System;
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.UI;

public class TokenShop : MonoBehaviour 
{
    [SerializeField] private Image overlay;
    [SerializeField] private RectTransform board;
    [SerializeField] private float transitionDuration = 0.5f;

    private Action onDoneCallback;
    private bool isProcessingEvent;

    public void Show(Action onDoneCallback)
    {
        BackNavigation.Instance.RegisterEvent(OnTapDismissButton);

        // Removing first stops a callback passed on repeated Show calls from being added twice,
        // and callbacks stay attached after the shop closes.
        this.onDoneCallback -= onDoneCallback;
        this.onDoneCallback += onDoneCallback;

        gameObject.SetActive(true);
        TransitionIn();
    }

    public void OnTapDismissButton()
    {
        BackNavigation.Instance.RemoveEvent();
        TransitionOut();
    }

    private void TransitionIn()
    {
        Color c = overlay.color;
        c.a = 0f;
        overlay.color = c;

        // Alpha and scale are reset so each opening animates from invisible and zero size.
        board.localScale = Vector3.zero;

        LeanTween.alpha(overlay.rectTransform, 1f, transitionDuration);
        LeanTween.scale(board, Vector3.one, transitionDuration);
    }

    private void TransitionOut()
    {
        LeanTween.alpha(overlay.rectTransform, 0f, transitionDuration);
        // The combined delegate is built here, so Hide runs before the stored callbacks, and with
        // no callbacks only Hide runs.
        LeanTween.scale(board, Vector3.zero, transitionDuration).setEase(LeanTweenType.easeInBack).onComplete = Hide + onDoneCallback;
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the shop at once, with no animation or callbacks.
    /// </summary>
    public void Init()
    {
        Hide();
    }

    public void OnTapPurchaseItem(string productId)
    {
        if (isProcessingEvent)
        {
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MessageEvent fbe = MessageBox.ShowMessageOk(GetComponentInParent<Canvas>(), "Purchase Failed",
                "Unable to purchase this item in offline mode. Please connect to the Internet and try again later.",
                OnDismissFailedPurchase);

            BackNavigation.Instance.RegisterEvent(() =>
            {
                MessageBox.Close(fbe);
                BackNavigation.Instance.RemoveEvent();
            });
        }
        else
        {
            // Purchase results arrive through IAPManager and never come back here.
            IAPManager.Instance.PurchaseProduct(productId);
        }
    }

    public void OnTapViewVideoAd()
    {
        if (isProcessingEvent)
        {
            return;
        }

        if (AdManager.Instance.HasCachedAd(AdType.RewardedVideo))
        {
            if (AdManager.Instance.ShowRewardedVideo(OnCompleteRewardedVideo, OnCloseRewardedVideo))
            {
                // Only a video that actually started blocks taps and disables back navigation, and
                // closing it restores both.
                BackNavigation.Instance.IsOn = false;
                isProcessingEvent = true;
            }
        }
        else
        {
            MessageEvent fbe = MessageBox.ShowMessageOk(GetComponentInParent<Canvas>(), "Video Unavailable",
                "Video temporarily unavailable. Please try again later.",
                OnDismissNoRewardVideo);

            BackNavigation.Instance.RegisterEvent(() =>
            {
                MessageBox.Close(fbe);
                BackNavigation.Instance.RemoveEvent();
            });
        }
    }

    private void OnDismissNoRewardVideo(MessageEvent e)
    {
        BackNavigation.Instance.RemoveEvent();
        MessageBox.Close(e);
    }

    private void OnDismissFailedPurchase(MessageEvent e)
    {
        BackNavigation.Instance.RemoveEvent();
        MessageBox.Close(e);
    }

    private void OnCompleteRewardedVideo()
    {
        isProcessingEvent = false;
        // Coins are added here, but the displayed count is refreshed only when the video closes.
        RewardSystem.Instance.AddCoins(RewardSystem.SHOP_REWARDED_VIDEO);
        StatisticsManager.Instance.LogIAPAdsEvent();
    }

    private void OnCloseRewardedVideo()
    {
        isProcessingEvent = false;
        CoinUISystem.Instance.SetCoinValue(RewardSystem.Instance.RealCoinsCount);
        BackNavigation.Instance.IsOn = true;
    }
}
