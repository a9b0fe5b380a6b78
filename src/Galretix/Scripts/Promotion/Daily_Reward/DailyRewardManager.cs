/*
 * Runs a daily reward on two fixed daily time windows and keeps the last claim time in saved game
 * progress. HasDailyReward reads that saved time, finds which window the current and last claim
 * times fall in, and reports the reward for the current window. ShowDialog then shows it, and
 * ProvisionReward grants it and writes a new claim time. Because ProvisionReward writes the claim
 * time, the next HasDailyReward call refuses a second reward in the same window.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;
using Galretix.Framework.Util;

public class DailyRewardManager : MonoBehaviour
{
	#region Constants

	/// <summary>
	/// Used both to write and to parse the saved claim time; changing it makes older saved values
	/// fail to parse, so they are read as no claim at all.
	/// </summary>
	private const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

	#endregion // Constants

	#region Inner Classes

	/// <summary>
	/// One reward window, given as times of day; when Start is later than End, the window wraps
	/// past midnight.
	/// </summary>
	private class RewardData
	{
		public readonly TimeSpan Start;
		public readonly TimeSpan End;
		public readonly string RewardId;
		public readonly int RewardQuantity;

		public RewardData(TimeSpan start, TimeSpan end, string rewardId, int rewardQuantity)
		{
			this.Start = start;
			this.End = end;
			this.RewardId = rewardId;
			this.RewardQuantity = rewardQuantity;
		}
	}

	#endregion // Inner Classes

	private bool verboseMode = false;

	[SerializeField]
	private DailyRewardDialog dialog;

	/// <summary>
	/// Window order matters: a window's index here is the zone index that HasDailyReward compares
	/// and uses to pick the reward.
	/// </summary>
	private List<RewardData> rewardDataTable = new List<RewardData>()
	{
		new RewardData(new TimeSpan(7, 0, 0), new TimeSpan(18, 59, 59), "coins", RewardSystem.DAILY_REWARD),
		new RewardData(new TimeSpan(19, 0, 0), new TimeSpan(6, 59, 59), "coins", RewardSystem.DAILY_REWARD),
	};

	public void ShowDialog(string rewardId, int quantity, TimeSpan timeLeftToNextReward, Action onDoneCallback)
	{
		this.dialog.Show(rewardId, quantity, timeLeftToNextReward, onDoneCallback);
	}

	/// <summary>
	/// Eligible when the clock is past the last claim, the current time is inside a window, and
	/// either the window differs from the last claim's or the next window start after the last
	/// claim has passed. Example: claim at 08:00 (window 0), now 08:00 next day: same window, but
	/// the next start was 19:00 the day before, so a reward is granted.
	/// </summary>
	public bool HasDailyReward(bool isNewPlayer, out string rewardId, out int quantity)
	{
		bool result = false;
		rewardId = string.Empty;
		quantity = 0;

		DateTime currentTime = DateTime.Now;
		DateTime lastRewardTime = this.LastRewardTime;

		this.Log("lastRewardTime: " + lastRewardTime);

		// A last claim at or after now means the clock went backwards, so no reward is given.
		if (lastRewardTime < currentTime)
		{
			int currentTimeZone;
			if (this.IsWithinRewardTimeZone(currentTime, out currentTimeZone))
			{
				this.Log("currentTimeZone: " + currentTimeZone);

				int lastRewardTimeZone;
				if (this.IsWithinRewardTimeZone(lastRewardTime, out lastRewardTimeZone))
				{
					this.Log("lastRewardTimeZone: " + lastRewardTimeZone);

					DateTime nextElligibleTime = this.GetNextElligibleRewardTime(lastRewardTime);
					this.Log("nextElligibleTime: " + nextElligibleTime);

					if (lastRewardTimeZone != currentTimeZone || currentTime >= nextElligibleTime)
					{
						Log("Elligible for daily reward!");
						result = true;
						rewardId = rewardDataTable[currentTimeZone].RewardId;
						// New players get RewardSystem.NEW_PLAYER_REWARD instead of the window's
						// quantity.
						quantity = isNewPlayer ? RewardSystem.NEW_PLAYER_REWARD : rewardDataTable[currentTimeZone].RewardQuantity;
					}
					else
					{
						Log("Reward already collected for this timezone!");
					}
				}
				else
				{
					Log("Impossibru! Check logic...");
				}
			}
			else
			{
				Log("Current time not elligible for reward...");
			}
		}
		else
		{
			Log("Time desynced!");
		}
		return result;
	}

	/// <summary>
	/// On a miss, zoneIndex is left at the last index checked, so only the return value tells
	/// whether a window matched. Example: 03:00 fails window 0, then matches the wrapped window 1
	/// because 03:00 &lt;= 06:59:59.
	/// </summary>
	private bool IsWithinRewardTimeZone(DateTime time, out int zoneIndex)
	{
		TimeSpan timeOfDay = time.TimeOfDay;
		bool found = false;
		zoneIndex = -1;

		for(int i = 0, length = this.rewardDataTable.Count; i < length; i++)
		{
			RewardData rewardData = this.rewardDataTable[i];

			zoneIndex = i;
			if (rewardData.Start < rewardData.End)
			{
				if (timeOfDay >= rewardData.Start && timeOfDay <= rewardData.End)
				{
					found = true;
					break;
				}
			}
			else // Cross day timezone
			{
				if(timeOfDay <= rewardData.End || timeOfDay >= rewardData.Start)
				{
					found = true;
					break;
				}
			}
		}
		return found;
	}

    /// <summary>
    /// A missing or unparsable value gives DateTime.MinValue, whose 00:00 time lies in window 1.
    /// That lets a first-time player through every check in HasDailyReward.
    /// </summary>
    private DateTime LastRewardTime
	{
		get
		{
			DateTime lastRewardTime = DateTime.MinValue;

			string data = Singleton<GameDataManager>.Instance.GameProgress.LastDailyRewardTime;
			if (!string.IsNullOrEmpty(data) &&
				!DateTime.TryParseExact(data, TIME_FORMAT, null, DateTimeStyles.None, out lastRewardTime))
			{
				lastRewardTime = DateTime.MinValue;
			}
            return lastRewardTime;
		}
	}

	private void Log(string message)
	{
		if (this.verboseMode)
		{
			Debug.Log("[DailyRewardManager] " + message);
		}
	}

	/// <summary>
	/// Finds the shortest wait until any window's start from the current local time, moving starts
	/// already passed to the next day. Example: at 20:00, window 0's start becomes 31:00 (11h left)
	/// and window 1's becomes 43:00 (23h), so the result is 11h.
	/// </summary>
	public TimeSpan TimeLeftToNextReward
	{
		get
		{
			TimeSpan timeOfDay = DateTime.Now.TimeOfDay;
			TimeSpan result = TimeSpan.MaxValue;
			int index = -1;

			for (int i = 0, length = this.rewardDataTable.Count; i < length; i++)
			{
				RewardData rewardData = this.rewardDataTable[i];

				TimeSpan start = rewardData.Start;
				if(timeOfDay > rewardData.Start)
				{
					start = start.Add(TimeSpan.FromDays(1));
				}

				TimeSpan timeLeft = (start - timeOfDay);
				if (timeLeft < result)
				{
					result = timeLeft;
					index = i;
				}
			}

			return index >= 0 ? result : TimeSpan.MaxValue;
		}
	}

	/// <summary>
	/// Only the "coins" id adds currency, but the claim time is stamped and saved for any id.
	/// </summary>
	public void ProvisionReward(string rewardId, int quantity)
	{
		if (rewardId == "coins")
		{
			Singleton<RewardSystem>.Instance.AddCoins(quantity);
		}

		Singleton<GameDataManager>.Instance.GameProgress.LastDailyRewardTime = DateTime.Now.ToString(TIME_FORMAT);    
        Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);

		// Log Event
		StatisticsManager.Instance.LogDailyRewardCollectedEvent();
	}

	/// <summary>
	/// Same nearest-start search as TimeLeftToNextReward, measured from the last claim. A claim at
	/// 20:00 gives 07:00 on the next day.
	/// </summary>
	private DateTime GetNextElligibleRewardTime(DateTime lastRewardTime)
	{
		TimeSpan timeOfDay = lastRewardTime.TimeOfDay;
		TimeSpan result = TimeSpan.MaxValue;
		int index = -1;

		for (int i = 0, length = this.rewardDataTable.Count; i < length; i++)
		{
			RewardData rewardData = this.rewardDataTable[i];

			TimeSpan start = rewardData.Start;
			if(timeOfDay > rewardData.Start)
			{
				start = start.Add(TimeSpan.FromDays(1));
			}

			TimeSpan timeLeft = (start - timeOfDay);
			if (timeLeft < result)
			{
				result = timeLeft;
				index = i;
			}
		}

		return lastRewardTime.Add(result);
	}

	private void Awake()
	{
		this.dialog.Init();
	}
}
