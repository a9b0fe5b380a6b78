/*
 * Describes one collectible item whose collection state is a nine-bit mask in ItemProgress, with
 * one bit for each piece. A value of 511 means every piece is collected. Unlock is true at 511,
 * and always true for coin items. PiecesProgress exposes the mask as bits, and LastPieceLeft
 * counts those bits.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ItemData {
	/// <summary>
	/// 511 is 2^9 - 1, which is all nine piece bits set, matching MaxPieces.
	/// </summary>
	public static int MaxItemProgress = 511;
	public static int MaxPieces = 9;
	public int ItemProgress;
	
	public string ItemID = string.Empty;
	private string itemName;
	private int pieceIndex = -1;
	private ItemType itemType;
	private float probability;
	private Sprite itemPreview;
	private ItemResult result;
	private bool isUnlockDefault;

	public ItemData(string itemID, string itemName, int itemProgress, ItemType itemType, bool unlockDefault, float probability, Sprite itemPreview) {
		this.itemName = itemName;
		this.ItemID = itemID;

		this.ItemProgress = itemProgress;
		this.itemType = itemType;
		this.isUnlockDefault = unlockDefault;
		this.probability = probability;
		this.itemPreview = itemPreview;

		// Coin items keep the progress they were given, because Unlock already reports them as
		// unlocked.
		if (isUnlockDefault && (itemType != ItemType.CoinItem)) {
			this.ItemProgress = ItemData.MaxItemProgress;
		}
	}

	public string ItemName {
		get {
			return itemName;
		}
	}

	public BitArray PiecesProgress {
		get {
			// On a little-endian platform, index i of the BitArray matches bit i of ItemProgress,
			// and Length = 9 drops the higher bits. For example, a progress of 5 sets pieces 0 and
			// 2.
			byte[] reverseByte = BitConverter.GetBytes(ItemProgress);

			return new BitArray(reverseByte) {
				Length = ItemData.MaxPieces
			};
		}
	}

	public ItemType Type {
		get {
			return itemType;
		}
	}

	public float Probability {
		get {
			return probability;
		}
	}

	public Sprite ItemPreview {
		get {
			return itemPreview;
		}
	}

	public int PieceIndex {
		set {
			// An out-of-range value is logged and the previous index is kept, which starts at -1.
			if (CheckValidPiece(value)) {
				pieceIndex = value;
			} else {
				Debug.LogError("ItemData: Invalid piece index assigned, please make sure the value between 0 to " + (ItemData.MaxPieces - 1));
			}
		}
		get {
			return pieceIndex;
		}
	}

	public bool Unlock {
		get {
			return ((ItemProgress == ItemData.MaxItemProgress) || (itemType == ItemType.CoinItem)) ? true : false;
		}
	}

	public bool UnlockDefault {
		get {
			return isUnlockDefault;
		}
	}

	public bool LastPieceLeft {
		get {
			var sum = 0;
			for (var i = 0; i < PiecesProgress.Count; i++) {
				if (PiecesProgress[i]) {
					sum++;
				}
			}
			// True when exactly eight of the nine bits are set, for example a progress of 510.
			return (sum == ItemData.MaxPieces - 1) ? true : false;
		}
	}

	public ItemResult Result {
		get {
			return result;
		}
		set {
			result = value;
		}
	}

	public static bool CheckValidPiece(int targetPiece) {
		return targetPiece >= 0 && targetPiece < ItemData.MaxPieces;
	}
}
