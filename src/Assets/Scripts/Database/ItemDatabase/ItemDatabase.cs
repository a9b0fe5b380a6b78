/*
 * Gives one ItemData view over teams, stadiums, effect packages and a fixed coin table, taking
 * names, probabilities, previews and default-unlock flags from the injected databases and saved
 * progress from GameDataManager. Init must run before any query: it stores the three databases,
 * builds the coin table, then reconciles the saved per-type totals through GetItem. Coin items
 * skip saved progress and carry their coin value in its place.
 */
using System.Collections.Generic;
using Galretix.Framework.Util;
using UnityEngine;

public class ItemDatabase : MonoBehaviour, IDatabase {
	private TeamDatabase teamDatabase;
	private StadiumDatabase stadiumDatabase;
	private EffectDatabase effectDatabase;
	
	/// <summary>
	/// Coin IDs in the order GetItemIDList returns them; each must also be a key of coinDatabase,
	/// since GetItem looks coins up by key and a missing key throws.
	/// </summary>
	private List<string> coinIDList;
	private Dictionary<string, CoinData> coinDatabase;

	public void Init(
		TeamDatabase teamDatabase, 
		StadiumDatabase stadiumDatabase, 
		EffectDatabase effectDatabase) {
		this.teamDatabase = teamDatabase;
		this.stadiumDatabase = stadiumDatabase;
		this.effectDatabase = effectDatabase;

		LoadDatabase();
		CheckSavedTotal();
	}

	public void LoadDatabase() {		 
		LoadCoinDatabase();
	}

	public List<string> GetItemIDList(ItemType type) {
		var itemIDList = new List<string>();

		switch (type) {
			case ItemType.TeamItem:
				itemIDList = teamDatabase.GetTeamIDList();
				break;

			case ItemType.StadiumItem:
				itemIDList = stadiumDatabase.GetStadiumIDList();
				break;

			case ItemType.EffectItem: 
				itemIDList = effectDatabase.GetPackageIDList;
				break;

			case ItemType.CoinItem:
				// Returns the field itself, so a caller that edits the list changes the coin list;
				// a type with no case gets the empty list made above.
				itemIDList = coinIDList;
				break;
		}

		return itemIDList;
	}

	public ItemData GetItem(ItemType itemType, string itemID) {
		ItemData itemData = null;

		var savedProgress = 0;
		// Coins have no saved progress entry, so the lookup is skipped for them.
		if (itemType != ItemType.CoinItem) {
			savedProgress = GameDataManager.Instance.GameProgress.ItemProgress[(int) itemType][itemID];
		}

		switch (itemType) {
			case ItemType.TeamItem:
				var team = teamDatabase.GetTeamData(itemID);
				itemData = new ItemData(itemID, team.TeamName, savedProgress, itemType, team.UnlockDefault, team.Probability, team.TeamPreview);
				break;

			case ItemType.StadiumItem:
				var stadium = stadiumDatabase.GetStadiumData(itemID);
				itemData = new ItemData(itemID, stadium.StadiumName, savedProgress, itemType, stadium.UnlockDefault, stadium.Probability, stadium.StadiumPreview);
				break;

			case ItemType.EffectItem:
				var package = effectDatabase.GetPackage(itemID);
				itemData = new ItemData(itemID, package.PackageName, savedProgress, itemType, package.UnlockDefault, package.Probability, package.PreviewSprite);
				break;

			case ItemType.CoinItem:
				var coin = coinDatabase[itemID];
				// Coins pass their value where other types pass saved progress, and always count
				// as unlocked by default; a type with no case returns null.
				itemData = new ItemData(itemID, coin.CoinName, coin.CoinValue, itemType, true, coin.Probability, coin.CoinPreview);
				break;
		}

		return itemData;
	}

	private void LoadCoinDatabase() {
		coinIDList = new List<string> {
			"C1",
			"C2",
			"C3"
		};

		coinDatabase = new Dictionary<string, CoinData>();

		coinDatabase.Add("C1",
			new CoinData(
				"coin-type1",
				1000,
				0.2f));

		coinDatabase.Add("C2",
			new CoinData(
				"coin-type2",
				1500,
				0.1f));

		coinDatabase.Add("C3",
			new CoinData(
				"coin-type3",
				0,
				0.05f));
	}

	private void CheckSavedTotal() {
		var gameProgress = GameDataManager.Instance.GameProgress;

		// When the stored total differs from the ID count, it is replaced by the number of items
		// not unlocked by default; e.g. 10 team IDs of which 3 unlock by default store 7.
		if (gameProgress.TotalItemsCount[(int) ItemType.TeamItem] != teamDatabase.GetTeamIDList().Count) {
			gameProgress.TotalItemsCount[(int) ItemType.TeamItem] = CheckUnlockTotal(ItemType.TeamItem, teamDatabase.GetTeamIDList());
		}

		if (gameProgress.TotalItemsCount[(int) ItemType.StadiumItem] != stadiumDatabase.GetStadiumIDList().Count) {
			gameProgress.TotalItemsCount[(int) ItemType.StadiumItem] = CheckUnlockTotal(ItemType.StadiumItem, stadiumDatabase.GetStadiumIDList());
		}

		if (gameProgress.TotalItemsCount[(int) ItemType.EffectItem] != effectDatabase.GetPackageIDList.Count) {
			gameProgress.TotalItemsCount[(int) ItemType.EffectItem] = CheckUnlockTotal(ItemType.EffectItem, effectDatabase.GetPackageIDList);
		}
	}

	/// <summary>
	/// Counts entries whose UnlockDefault is false, going through GetItem, so each ID also has its
	/// saved progress read; an empty list gives 0.
	/// </summary>
	private int CheckUnlockTotal(ItemType type, List<string> lists) {
		var count = 0;
		for (int i = 0; i < lists.Count; i++) {
			var itemData = GetItem(type, lists[i]);
			if (!itemData.UnlockDefault) {
				count++;
			}
		}
		return count;
	}
}
