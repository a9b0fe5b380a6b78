/*
 * Holds coin payout amounts and reads and writes the player's coin balance, which is stored in
 * GameDataManager's game progress and saved after each change. LastInvalidatedCoinsCount is a
 * snapshot taken on Awake and on each InvalidateCoinsCount call, while RealCoinsCount reads the
 * live balance.
 */
using Galretix.Framework.Util;
using UnityEngine;

public class RewardSystem : Singleton<RewardSystem> 
{
	// Variable Payout Constants
	public const int SLOT_MACHINE_PER_SPIN = 500;
	public const int PUZZLE_UNLOCK_SINGLE_PIECE = 10000;
	public const int PUZZLE_UNLOCK_REMAINING_PER_PIECE = 8000;
	public const int PUZZLE_UNLOCK_FULLSET_PER_PIECE = 4000;
    public const int GAME_LOSE_BASE = 100;
    public const int GAME_LOSE_ADDITIONAL = 25;
    public const int GAME_WIN_BASE = 500;
    public const int GAME_WIN_ADDITIONAL = 250;
    public const int SHOP_REWARDED_VIDEO = 800;
    public const int NEW_PLAYER_REWARD = 1000;
    public const int DAILY_REWARD = 300;

    private const int MAX_COIN_COUNT = 9999999;

    private int lastInvalidatedCoinsCount;

    private void Awake()
    {
        base.Awake();
        InvalidateCoinsCount();
    }

    public int LastInvalidatedCoinsCount
    {
        get
        {
            return lastInvalidatedCoinsCount;
        }
    }

    public int RealCoinsCount
    {
        get
        {
            return Galretix.Framework.Util.Singleton<GameDataManager>.Instance.GameProgress.Coins;
        }
    }

    public void InvalidateCoinsCount()
    {
        lastInvalidatedCoinsCount = Galretix.Framework.Util.Singleton<GameDataManager>.Instance.GameProgress.Coins;
    }

    public void AddCoins(int value)
    {
        // The sum is capped at MAX_COIN_COUNT, e.g. 9,990,000 plus 36,000 stores 9,999,999.
        Galretix.Framework.Util.Singleton<GameDataManager>.Instance.GameProgress.Coins = 
            Mathf.Min(MAX_COIN_COUNT, Galretix.Framework.Util.Singleton<GameDataManager>.Instance.GameProgress.Coins + value);
        Galretix.Framework.Util.Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
    }

    public bool DeductCoins(int value)
    {
        // With too few coins nothing changes or is saved and false is returned, e.g. a 500
        // deduction from 400 coins.
        if (Galretix.Framework.Util.Singleton<GameDataManager>.Instance.GameProgress.Coins >= value)
        {
            Galretix.Framework.Util.Singleton<GameDataManager>.Instance.GameProgress.Coins -= value;
            Galretix.Framework.Util.Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
            return true;
        }

        return false;
    }
}
