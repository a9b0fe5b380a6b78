/*
 * Shows Unity Ads interstitials and rewarded videos unless the saved data says the player has no
 * ads. Init starts the SDK once. Show checks that the placement is ready, then a coroutine waits
 * the delay and shows the ad. The ad's result is passed to a wrapper that calls the caller's
 * actions.
 */
using System;
using System.Collections;
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : Singleton<AdManager>
{
	private const string gameId = "YOUR_UNITY_ADS_GAME_ID";
	private const string interstitialPlacement = "video";
	private const string rewardedVideoPlacement = "rewardedVideo";

	/// <summary>
	/// Read from the saved game data on every check, so Init and HasCachedAd follow a change at
	/// once.
	/// </summary>
	private bool NoAds
	{
		get { return GameDataManager.Instance.GameData.NoAds; }
	}

	public void Init()
	{
		if (NoAds || Advertisement.isInitialized)
		{
			return;
		}

		Advertisement.Initialize(gameId);
		Debug.Log("[AdManager] Initialized");
	}

	public bool HasCachedAd(AdType type)
	{
		return !NoAds && Advertisement.IsReady(Placement(type));
	}

	// True when the ad will show; onDismiss is then called once it closes.
	public bool ShowInterstitial(Action onDismiss, float delay)
	{
		return Show(AdType.Interstitial, result =>
		{
			if (onDismiss != null) onDismiss();
		}, delay);
	}

	// True when the video will show; onComplete only when it was watched to the end, then onClose whenever it closes.
	public bool ShowRewardedVideo(Action onComplete, Action onClose, float delay = 0f)
	{
		return Show(AdType.RewardedVideo, result =>
		{
			if (result == ShowResult.Finished && onComplete != null) onComplete();
			if (onClose != null) onClose();
		}, delay);
	}

	private bool Show(AdType type, Action<ShowResult> onResult, float delay)
	{
		// On false no callback ever runs, so callers must handle that case themselves.
		if (!HasCachedAd(type))
		{
			return false;
		}

		StartCoroutine(DoShow(Placement(type), onResult, delay));
		return true;
	}

	private IEnumerator DoShow(string placement, Action<ShowResult> onResult, float delay)
	{
		if (delay > 0f)
		{
			// Real time, so the wait still ends while Time.timeScale is 0.
			yield return new WaitForSecondsRealtime(delay);
		}

		ShowOptions options = new ShowOptions();
		options.resultCallback = result =>
		{
			Debug.Log("[AdManager] " + placement + ": " + result);
			// onResult is the wrapper from ShowInterstitial or ShowRewardedVideo, which skips null
			// actions.
			onResult(result);
		};
		Advertisement.Show(placement, options);
	}

	private static string Placement(AdType type)
	{
		return type == AdType.RewardedVideo ? rewardedVideoPlacement : interstitialPlacement;
	}
}
