using System.Collections.Generic;
using Galretix.Framework.Util;
using UnityEngine;

// Unlocks the puzzle pieces of teams, stadiums and ball effects (nine pieces make an item): the slot machine's lucky draw
// and the pieces bought in the gallery. Progress is the piece bits in GameProgress.ItemProgress, with its unlock counters.
public class UnlockSystem : MonoBehaviour {
	private ItemDatabase itemDatabase;

	public void Init(ItemDatabase itemDatabase) {
		this.itemDatabase = itemDatabase;
	}

	// Draws a coin prize or a piece of an item that is not unlocked by default, weighted by ItemData.Probability.
	// A coin prize is paid at once; a piece is unlocked and saved, or Failed when the item already had it.
	// The returned item keeps its progress from before the draw, so the puzzle animation can uncover the new piece.
	public ItemData LuckyDraw() {
		var items = new List<ItemData>();
		var total = 0f;
		for (var type = ItemType.TeamItem; type <= ItemType.CoinItem; type++) {
			foreach (var id in itemDatabase.GetItemIDList(type)) {
				var item = itemDatabase.GetItem(type, id);
				if (type == ItemType.CoinItem || !item.UnlockDefault) {
					items.Add(item);
					total += item.Probability;
				}
			}
		}

		var pick = Random.Range(0f, total);
		var drawn = items[items.Count - 1];
		foreach (var item in items) {
			if (pick < item.Probability) {
				drawn = item;
				break;
			}
			pick -= item.Probability;
		}

		if (drawn.Type == ItemType.CoinItem) {
			if (drawn.ItemProgress > 0) {
				Singleton<RewardSystem>.Instance.AddCoins(drawn.ItemProgress);
			}
			Debug.Log("[UnlockSystem] Lucky draw: " + drawn.ItemName + ", " + drawn.ItemProgress + " coins");
			return drawn;
		}

		drawn.PieceIndex = Random.Range(0, ItemData.MaxPieces);
		if (UnlockPiece(drawn.Type, drawn.ItemID, drawn.PieceIndex)) {
			Save();
			drawn.Result = Progress.ItemProgress[(int) drawn.Type][drawn.ItemID] == ItemData.MaxItemProgress ? ItemResult.Completed : ItemResult.InProgress;
		} else {
			drawn.Result = ItemResult.Failed;
		}
		Debug.Log("[UnlockSystem] Lucky draw: " + drawn.ItemName + " (" + drawn.ItemID + ") piece " + drawn.PieceIndex + ", " + drawn.Result);
		return drawn;
	}

	public void UnlockItem(ItemType type, string itemID, int pieceIndex) {
		if (UnlockPiece(type, itemID, pieceIndex)) {
			Save();
		}
	}

	// Unlocks all the remaining pieces.
	public void UnlockItem(ItemType type, string itemID) {
		for (var i = 0; i < ItemData.MaxPieces; i++) {
			UnlockPiece(type, itemID, i);
		}
		Save();
	}

	private GameProgress Progress {
		get {
			return Singleton<GameDataManager>.Instance.GameProgress;
		}
	}

	// Sets the piece's bit and counts it (and the item, when it is the last piece); false if it was already unlocked.
	private bool UnlockPiece(ItemType type, string itemID, int pieceIndex) {
		if (type == ItemType.CoinItem || !ItemData.CheckValidPiece(pieceIndex)) {
			return false;
		}
		var bits = itemDatabase.GetItem(type, itemID).ItemProgress;
		var unlocked = bits | (1 << pieceIndex);
		if (unlocked == bits) {
			return false;
		}

		Progress.ItemProgress[(int) type][itemID] = unlocked;
		Progress.UnlockPiecesCount[(int) type]++;
		if (unlocked == ItemData.MaxItemProgress) {
			Progress.UnlockItemsCount[(int) type]++;
		}
		StatisticsManager.Instance.LogPuzzleUnlockEvent(itemID, pieceIndex, Singleton<GameDataManager>.Instance.GameData.CurrentMenuPage);
		return true;
	}

	private void Save() {
		Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
	}
}
