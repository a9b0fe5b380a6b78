/*
 * Defines the saved player progress: coin count, daily reward time, per-item progress values
 * grouped into three item types, unlock counters and timestamps. ItemProgressData is a
 * string-keyed dictionary whose indexer reads a missing key as 0 and creates the key on write.
 * UpgradeData applies version steps in order to older saves, and Version1 rebuilds the unlock
 * counters from the stored progress values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ItemProgressData : SerializeDictionary<string, int>
{
	public int this[string key] 
	{
		get
		{
			// Reading never adds a key, so checking an unknown item leaves the saved data
			// unchanged.
			if(!ContainsKey(key))
			{
				return 0;
			}
			return data[key];
		}
		set
		{
			if(!ContainsKey(key))
			{
				Add(key, 0);
			}
			data[key] = value;
		}
	}
}

[System.Serializable]
public class GameProgress
{
	public const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
	private static int totalItemType = 3; // MONSTER, HUMAN, OBJECT since its fixed dont need to be saved
	public static int Version = 1;
		
	public int VersionCode = Version;
	
	public int Coins = 0;
	public string LastDailyRewardTime;

	// instead of using dictionary used list because, bug in save, the string it self;
	public List<ItemProgressData> ItemProgress = new List<ItemProgressData>(totalItemType){
															new ItemProgressData(),
															new ItemProgressData(),
															new ItemProgressData()
														};
		
	public bool FirstStartPlay;

	public int[] UnlockPiecesCount = new int[totalItemType];
	public int[] UnlockItemsCount = new int[totalItemType];
	public int[] TotalItemsCount = new int[totalItemType];

	//not saved in serialize
	public int TotalItems 
	{
		get 
		{
			int totalItem = 0;
			for(int i=0; i<totalItemType; i++)
				totalItem += TotalItemsCount[i];
			return totalItem;
		}
	}
	public int TotalPieces 
	{
		get 
		{
			// Each item holds ItemData.MaxPieces pieces, so with 4 items and 5 pieces each this
			// gives 20.
			return TotalItems * ItemData.MaxPieces;
		}
	}
	public int TotalUnlockItems 
	{
		get 
		{
			int totalItem = 0;
			for(int i=0; i<totalItemType; i++)
				totalItem += UnlockItemsCount[i];
			return totalItem;
		}
	}
	public int TotalUnlockPieces 
	{
		get 
		{
			int totalPiece = 0;
			for(int i=0; i<totalItemType; i++)
				totalPiece += UnlockPiecesCount[i];
			return totalPiece;
		}
	}

	public string CreatedTimestamp = System.DateTime.UtcNow.ToString(TIME_FORMAT);
	public string LastModifiedTimestamp = string.Empty;
	public string OwnerID = string.Empty;

	public void Overwrite(GameProgress progress)
	{
		VersionCode = progress.VersionCode;
		Coins = progress.Coins;
		LastDailyRewardTime = progress.LastDailyRewardTime;

		// The list and the three arrays are assigned by reference, so this object then shares them
		// with progress and edits show in both.
		ItemProgress = progress.ItemProgress;
		
		FirstStartPlay = progress.FirstStartPlay; 

		UnlockPiecesCount = progress.UnlockPiecesCount;
		UnlockItemsCount = progress.UnlockItemsCount;
		TotalItemsCount = progress.TotalItemsCount;

		CreatedTimestamp = progress.CreatedTimestamp;
		LastModifiedTimestamp = progress.LastModifiedTimestamp;
		OwnerID = progress.OwnerID;
	}
	
	public void UpgradeData(int fromVersion, int toVersion)
	{
		// Steps run from fromVersion up to toVersion one at a time; from 0 to 1 the loop runs once
		// with to = 1 and calls Version1, and a step with no case does nothing.
		VersionCode = Version;
		for(int i=fromVersion; i<toVersion; i++)
		{
			int to = i+1;
			switch(to){
			case 1:
				Version1();
				break;
			}
		}
	}

	private void Version1()
	{
		FirstStartPlay = true;

		UnlockPiecesCount = new int[totalItemType];
		UnlockItemsCount = new int[totalItemType];
		TotalItemsCount = new int[totalItemType];
		
		CreatedTimestamp = System.DateTime.UtcNow.ToString(TIME_FORMAT);
		LastModifiedTimestamp = string.Empty;
		OwnerID = string.Empty;

		// upgrading here, since bit is still valid
		for(int i=0; i<ItemProgress.Count; i++)
		{
			ItemProgressData itemPerType = ItemProgress[i];
			foreach(string ItemID in itemPerType.Keys)
			{
				// A value equal to ItemData.MaxItemProgress counts as a fully unlocked item worth
				// all its pieces; any other value is read as a bit mask of unlocked pieces.
				int bit = itemPerType[ItemID];
				if(bit == ItemData.MaxItemProgress)
				{
					UnlockPiecesCount[i] += ItemData.MaxPieces;
					UnlockItemsCount[i] ++;
				}
				else
				{
					BitArray array = new BitArray(System.BitConverter.GetBytes(bit));
					// Only the lowest MaxPieces bits count, so with MaxPieces 5 a stored 13
					// (binary 1101) adds 3 pieces; GetBytes uses machine byte order, which puts
					// the low bits first on little-endian platforms.
					array.Length = ItemData.MaxPieces;
					for(int j=0; j< array.Length; j++)
					{
						if(array[j])
							UnlockPiecesCount[i]++;
					}
				}				
			}
		}
	}
}
