/*
 * Picks the ad-doubling or the plain reward dialog and remembers the amount, so a finished
 * rewarded video can credit that amount through RewardSystem. Awake hides both dialogs before any
 * Show.
 */
using System;

using UnityEngine;
using Galretix.Framework.Util;

public class MatchRewardManager : MonoBehaviour
{
	#region Unity Inspector Variables

	[SerializeField]
	private MatchRewardDefaultDialog defaultDialog;

	[SerializeField]
	private MatchRewardAdDialog adDialog;

	#endregion // Unity Inspector Variables

	private int lastRewardQuantity;

	private void Awake()
	{
		this.adDialog.Init();
		this.defaultDialog.Init();
	}

	public void Show(int rewardQuantity, bool isRewardVideoAvailable, Action onDismissCallback)
	{
		this.lastRewardQuantity = rewardQuantity;

		if (isRewardVideoAvailable)
			this.adDialog.Show(rewardQuantity, this.OnTapDoubleRewardCallback, onDismissCallback);
		else
			this.defaultDialog.Show(rewardQuantity, onDismissCallback);
	}

	public void ProvisionMatchReward(int rewardQuantity)
	{
		Singleton<RewardSystem>.Instance.AddCoins(rewardQuantity);
	}

	private void OnTapDoubleRewardCallback()
	{
		// If no video starts, the dialog closes without crediting; Close then sets IsOn back to
		// the value saved in Show.
		if (!AdManager.Instance.ShowRewardedVideo(this.OnCompleteRewardVideo, this.OnCloseRewardVideo, 0f))
		{
			Singleton<BackNavigation>.Instance.IsOn = false;

			this.adDialog.Close();
		}
	}

	private void OnCompleteRewardVideo()
	{
		StatisticsManager.Instance.LogDoubleMatchRewardEvent();

		this.ProvisionMatchReward(this.lastRewardQuantity);
		this.adDialog.Close();
	}

	private void OnCloseRewardVideo()
	{
		// Close restores the saved back-navigation state first, and then this line forces it on.
		this.adDialog.Close();
		Singleton<BackNavigation>.Instance.IsOn = true;
	}
}
