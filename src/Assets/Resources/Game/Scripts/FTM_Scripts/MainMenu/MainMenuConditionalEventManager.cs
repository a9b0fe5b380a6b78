/*
 * Queues main-menu popups on EventQueueSystem. A rating dialog is queued when rateUsManager asks
 * for one. When a daily reward is due, it is granted at once, and its dialog is queued followed by
 * a coin-bar update. Each dialog gets EventQueueSystem.End as its close callback, so the queue can
 * go on to the next entry.
 */
using UnityEngine;
using Galretix.Framework.Util;

public class MainMenuConditionalEventManager : MonoBehaviour
{
    [SerializeField]
    private DailyRewardManager dailyRewardManager;
    [SerializeField]
    private RateUsManager rateUsManager;

    public void DoCheck()
    {
        // Rate us check
        if (rateUsManager.ShouldShowRatingDialog)
        {
            Singleton<EventQueueSystem>.Instance.Enqueue(() =>
            {
                rateUsManager.ShowDialog(Singleton<EventQueueSystem>.Instance.End);
            });
        }

        // Daily reward
        string rewardId;
        int quantity;

        // The first argument is true until FirstStartPlay is set, which happens here when the
        // first reward is granted.
        if (dailyRewardManager.HasDailyReward(!Singleton<GameDataManager>.Instance.GameProgress.FirstStartPlay, out rewardId, out quantity))
        {
            Singleton<GameDataManager>.Instance.GameProgress.FirstStartPlay = true;

            dailyRewardManager.ProvisionReward(rewardId, quantity);

            Singleton<EventQueueSystem>.Instance.Enqueue(() =>
            {
                dailyRewardManager.ShowDialog(rewardId, quantity, dailyRewardManager.TimeLeftToNextReward, Singleton<EventQueueSystem>.Instance.End);
            });

            // The coin count is read now, after ProvisionReward, so the queued update shows the
            // total that includes the reward.
            int updatedCoinCount = Singleton<RewardSystem>.Instance.RealCoinsCount;
            Singleton<EventQueueSystem>.Instance.Enqueue(() =>
            {
                CoinUISystem.Instance.SetCoinValue(updatedCoinCount);
            }, true);
        }
    }
}
