/*
 * Holds one coin's name, value and probability, and loads its preview sprite from Resources only
 * when CoinPreview is first read, then keeps it.
 */
using UnityEngine;

public class CoinData {
	private string coinName;
	private int coinValue;
	private Sprite coinPreview;
	private float probability;

	private string coinPreviewPath = "UI/SlotMachine/";

	public CoinData(string coinName,
									int coinValue,
									float probability) {
		this.coinName = coinName;
		this.coinValue = coinValue;
		this.probability = probability;
	}

	public string CoinName {
	  get {
	  	return coinName;
	  }
	}

	public int CoinValue {
		get {
			return coinValue;
		}
	}

	public float Probability {
	  get {
	  	return probability;
	  }
	}

	public Sprite CoinPreview {
		get {
			if (coinPreview == null) {
				// The asset path is "UI/SlotMachine/" followed by the coin name, so the Resources
				// asset must carry exactly that name.
				var spriteHolder = Resources.Load<SpriteHolder>(coinPreviewPath + CoinName);
				coinPreview = spriteHolder.sprite;
			}

			// If the holder has no sprite, the field stays null, so the next read tries the load
			// again.
			if (coinPreview == null) {
				Debug.LogError("Coin Data: Failed to load CoinPreview Sprite: " + CoinName);
			}

			return coinPreview;
		}
	}
}
