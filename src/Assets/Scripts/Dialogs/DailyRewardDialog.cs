/*
 * Fills in the coin amount and the time until the next reward, then opens through the base Show
 * with the dismiss callback.
 */
using System;
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardDialog : DialogBehaviour {
    [SerializeField] private Text quantityText;
    [SerializeField] private Text countDownText;

    const string TEXT_QUANTITY_FORMAT = "{0:n0} COINS";
    const string COUNTDOWN_TIME_FORMAT = "NEXT FREE GIFT IN {0}H {1}M";

    public void Show(string rewardId, int quantity, TimeSpan timeLeftForNextReward, Action onDismissCallback) {
        // "n0" groups digits with no decimals, so 1500 shows as "1,500 COINS" under a culture that
        // uses commas.
        quantityText.text = string.Format(TEXT_QUANTITY_FORMAT, quantity);
        // Hours only ranges from 0 to 23, so whole days are dropped: 1 day 2 h 5 m shows "2H 5M".
        countDownText.text = string.Format(COUNTDOWN_TIME_FORMAT, timeLeftForNextReward.Hours, timeLeftForNextReward.Minutes);
        Show(onDismissCallback);
    }

    public void OnTapDoneButton() {
        Close();
    }
}
