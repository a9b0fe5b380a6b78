using System.Linq;
using UnityEngine;
using Xunit;

// Issue 6: the inventory scene (lucky draw, galleries, buying pieces) and the coin shop.
public class InventoryTests
{
	// The lever: pressed at its top, dragged down, let go; the reels stop and the result shows after about 6.5 s.
	static readonly string[] Pull = { "mouse 640 600", "click Stick down", "mouse 640 100", "wait 0.5", "click Stick up", "wait 7" };

	static GameProgress Progress => GameDataManager.Instance.GameProgress;

	// InventoryScene opened on a page as the main menu's buttons open it, with these coins.
	static Game Open(MenuPage page, int coins)
	{
		// before runs ahead of the scene, so the page and coins are in place when the scene reads
		// them.
		var g = new Game("InventoryScene", null, () => { GameDataManager.Instance.GameData.CurrentMenuPage = page; Progress.Coins = coins; });
		g.Do("wait 1.5");
		return g;
	}

	[Fact]
	public void TheMainMenuOpensTheInventoryWhosePagesSwitchAndLeadBack()
	{
		var g = new Game("MainMenu");
		g.Do("wait 1.5", "click TouchToPlay", "wait 3", "click InventoryButton", "wait 4");
		Assert.Equal("InventoryScene", Application.loadedLevelName);
		string screen = g.Screen();
		Assert.Contains("InventoryPage/TotalUnlockText: 0/19", screen);
		Assert.DoesNotContain("SlotMachineCost", screen);
		Assert.True(Object.FindObjectOfType<TokenBar>().IsVisible); // the coin bar is pinned here

		g.Do("click LuckyDrawButton", "wait 2");
		screen = g.Screen();
		Assert.Contains("SlotMechinePage/SlotMachineCost: 500", screen);
		Assert.DoesNotContain("TotalUnlockText", screen);
		Assert.Equal(MenuPage.SLOT_MECHINE, GameDataManager.Instance.GameData.CurrentMenuPage);

		g.Do("click SlotMechinePage/BackButton", "wait 4");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(MenuPage.MAIN, GameDataManager.Instance.GameData.CurrentMenuPage);
	}

	[Fact]
	public void ALeverPullCosts500AndShowsWhatTheDrawGave()
	{
		// Exactly one pull's cost, so after the draw the coins are the prize alone.
		var g = Open(MenuPage.SLOT_MECHINE, 500);
		g.Do(Pull);
		string screen = g.Screen();
		int prize = Progress.Coins; // a coin prize is paid at once
		// A piece never comes with coins: with coins left, the check below looks in an empty
		// string and fails.
		if (Progress.UnlockPiecesCount.Sum() == 1)
			Assert.Contains("TouchToContinue/Text: Great!", prize == 0 ? screen : ""); // a piece, and no coins left
		else
			Assert.Contains(prize > 0 ? "TouchToContinue/Text: " + prize + " Coins" : "TouchToContinue/Text: Try Again!", screen);
		Assert.Contains("TokenBar/tokenCount/text: " + prize.ToString("n0"), screen);

		g.Do("click TouchToContinue", "wait 1", "click InventoryButton", "wait 2");
		Assert.Equal(MenuPage.INVENTORY_MENU, GameDataManager.Instance.GameData.CurrentMenuPage); // the draw has ended
		Assert.DoesNotContain("TouchToContinue", g.Screen());

		int pieces = Progress.UnlockPiecesCount.Sum();
		// A second run on the same data folder; from here Progress is that run's.
		new Game("InventoryScene", g.Data); // a second run reads what was saved
		Assert.Equal(prize, Progress.Coins);
		Assert.Equal(pieces, Progress.UnlockPiecesCount.Sum());
	}

	[Fact]
	public void TheGalleriesListTheLockedItemsOfEachTypeWithTheirPieces()
	{
		var g = new Game("InventoryScene", null, () =>
		{
			GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.INVENTORY_MENU;
			// Bits 0 and 2 of 0b101 are the owned pieces; 511 sets all nine bits.
			Progress.ItemProgress[0]["T3"] = 0b101; // Malaysia: pieces 0 and 2
			Progress.ItemProgress[0]["T8"] = 511; // Myanmar: complete
		});
		g.Do("wait 1.5");
		string screen = g.Screen();
		Assert.Contains("/Slots/3/UiTemplate(Clone)/Child1/Child0: Malaysia", screen); // the first team not unlocked by default
		Assert.Contains("TeamGallery/OpenPuzzle/NextButton: OPEN PUZZLE", screen);
		Transform covers = GameObject.Find("TeamGallery/EmptyScrolling").transform.GetChild(0).Find("SlotTemplate(Clone)/Slots/3/UiTemplate(Clone)").GetChild(0).GetChild(1);
		// The covers over owned pieces 0 and 2 are hidden.
		Assert.Equal(new[] { false, true, false, true }, Enumerable.Range(0, 4).Select(i => covers.GetChild(i).GetChild(0).gameObject.activeSelf));

		g.Do("click Slots/2/UiTemplate(Clone)", "click Slots/2/UiTemplate(Clone)", "wait 1");
		screen = g.Screen();
		Assert.Contains("Child0: Myanmar", screen);
		Assert.DoesNotContain("OPEN PUZZLE", screen); // unlocked: no puzzle to open

		g.Do("click Tab1", "wait 1");
		Assert.Contains("StadiumGallery/EmptyScrolling/Ui Scrolling: StadiumSelection/SlotTemplate(Clone)/Slots/3/UiTemplate(Clone)/Child1/Child0: Thailand", g.Screen());
		g.Do("click Tab2", "wait 1");
		screen = g.Screen();
		Assert.Contains("Child0: Sakura", screen);
		Assert.DoesNotContain("Thailand", screen);
	}

	[Fact]
	public void BuyingPiecesWithCoinsUnlocksTheItemForTheMainMenu()
	{
		// 10000 for one piece plus 64000 for the remaining eight leaves 0.
		var g = Open(MenuPage.INVENTORY_MENU, 74000);
		g.Do("click OpenPuzzle/NextButton", "wait 2", "click BlackList4", "click BuyButton", "wait 1");
		Assert.Equal(64000, Progress.Coins);
		// 1 << 4 = 16: only piece 4 was bought.
		Assert.Equal(1 << 4, Progress.ItemProgress[0]["T3"]);
		Assert.Contains("PurchaseButton2/Price: 64000", g.Screen()); // the remaining eight at 8000

		g.Do("click PurchaseButton2", "click BuyButton", "wait 3", "click InventoryGalleryPage/BackButton", "wait 3");
		Assert.Equal(0, Progress.Coins);
		Assert.Equal(511, Progress.ItemProgress[0]["T3"]);
		// Index 0 counts team items, so Malaysia is the first unlocked.
		Assert.Equal(1, Progress.UnlockItemsCount[0]);
		Assert.Contains("InventoryPage/TotalUnlockText: 1/19", g.Screen());

		g.Do("click InventoryMenuPage/BackButton", "wait 5", "click DoneButton", "wait 1", "click PlayButton", "wait 2", "click Slots/5/UiTemplate(Clone)", "click Slots/5/UiTemplate(Clone)", "wait 2");
		string screen = g.Screen();
		Assert.Contains("TeamPage/CountryTextBox: Malaysia", screen);
		Assert.Contains("TeamPage/NextButton: NEXT", screen); // shown only for an unlocked team
	}

	[Fact]
	public void PricesFollowTheLockedPiecesAndTheLastPieceCompletesTheItem()
	{
		var g = new Game("InventoryScene", null, () =>
		{
			GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.INVENTORY_MENU;
			Progress.Coins = 46000;
			// 510 sets bits 1 to 8, leaving only piece 0.
			Progress.ItemProgress[0]["T8"] = 510; // Myanmar lacks piece 0
		});
		g.Do("wait 1.5", "click OpenPuzzle/NextButton", "wait 2");
		string screen = g.Screen();
		// 46000 pays the 36000 set for Malaysia and then Myanmar's last piece for 10000.
		Assert.Contains("PurchaseButton3/Price: 36000", screen); // no piece yet: one piece or the full set
		Assert.DoesNotContain("PurchaseButton2", screen);

		g.Do("click PurchaseButton3", "click BuyButton", "wait 3", "click InventoryGalleryPage/BackButton", "wait 3",
			"click Slots/2/UiTemplate(Clone)", "click Slots/2/UiTemplate(Clone)", "wait 1", "click OpenPuzzle/NextButton", "wait 2");
		Assert.Equal(10000, Progress.Coins);
		Assert.Equal(511, Progress.ItemProgress[0]["T3"]);
		Assert.False(Object.FindObjectOfType<GallerySelection>().ButtonList[1].interactable); // "the remaining pieces" of one piece

		g.Do("click BlackList0", "click BuyButton", "wait 2");
		Assert.Equal(0, Progress.Coins);
		Assert.Equal(511, Progress.ItemProgress[0]["T8"]);
		// Malaysia and Myanmar are the two complete teams.
		Assert.Equal(2, Progress.UnlockItemsCount[0]);
	}

	[Fact]
	public void TooFewCoinsOpenTheShopWhoseVideoPays800()
	{
		// One coin short of the 500 a pull costs.
		var g = Open(MenuPage.SLOT_MECHINE, 499);
		AdManager.Instance.Init(); // as Startup does
		g.Do(Pull);
		string screen = g.Screen();
		Assert.Contains("MessageBoxYesNo(Clone)/TitleBox/Title: Insufficient Coins", screen);
		Assert.DoesNotContain("TouchToContinue", screen); // no draw
		Assert.Equal(499, Progress.Coins);

		g.Do("click YesButton", "wait 1");
		screen = g.Screen();
		Assert.DoesNotContain("Insufficient Coins", screen);
		Assert.Contains("TokenShop/rollspike.coin6/priceLabel", screen);

		g.Do("click VideoButton", "wait 2");
		// 499 plus the 800 the video pays.
		Assert.Equal(1299, Progress.Coins);
		Assert.Contains("TokenBar/tokenCount/text: 1,299", g.Screen());

		// Offline, the video is unavailable and pays nothing.
		g.Do("net off", "click VideoButton", "wait 1");
		Assert.Contains("MessageBoxOk(Clone)/TitleBox/Title: Video Unavailable", g.Screen());
		g.Do("click OkButton", "click CloseButton", "wait 1");
		screen = g.Screen();
		Assert.DoesNotContain("TokenShop", screen);
		Assert.DoesNotContain("Video Unavailable", screen);
		Assert.Equal(1299, Progress.Coins);
	}

	// Every draw against the progress before it: a coin prize is paid; a piece is new (InProgress, or Completed as the ninth)
	// or already owned (Failed); items unlocked by default are never drawn; the counters count each new piece and item once.
	[Fact]
	public void TheLuckyDrawUnlocksNewPiecesOnlyAndCountsThem()
	{
		var g = Open(MenuPage.SLOT_MECHINE, 0);
		var unlock = Object.FindObjectOfType<UnlockSystem>();
		ItemDatabase items = Object.FindObjectOfType<DatabaseManager>().ItemDatabase;
		// This relies on every drawable item type lying between TeamItem and EffectItem in enum
		// order.
		for (var t = ItemType.TeamItem; t <= ItemType.EffectItem; t++)
			foreach (string id in items.GetItemIDList(t)) Progress.ItemProgress[(int)t][id] = 0b11111110; // all but pieces 0 and 8
		int completed = 0, pieces = 0;
		for (int i = 0; i < 100; i++)
		{
			int coins = Progress.Coins;
			ItemData d = unlock.LuckyDraw();
			// For a coin prize, ItemProgress holds the amount paid.
			if (d.Type == ItemType.CoinItem) { Assert.Equal(coins + d.ItemProgress, Progress.Coins); continue; }
			Assert.False(items.GetItem(d.Type, d.ItemID).UnlockDefault);
			int after = Progress.ItemProgress[(int)d.Type][d.ItemID];
			// d.ItemProgress is the progress before the draw; the drawn piece's bit is set after
			// it.
			Assert.Equal(d.ItemProgress | 1 << d.PieceIndex, after);
			bool had = (d.ItemProgress & 1 << d.PieceIndex) != 0;
			Assert.Equal(had ? ItemResult.Failed : after == 511 ? ItemResult.Completed : ItemResult.InProgress, d.Result);
			pieces += had ? 0 : 1;
			completed += d.Result == ItemResult.Completed ? 1 : 0;
		}
		Assert.Equal(pieces, Progress.UnlockPiecesCount.Sum());
		Assert.Equal(completed, Progress.UnlockItemsCount.Sum());
		// This holds for the draws seed 1 gives; a different seed or draw order can change the
		// counts.
		Assert.True(completed > 0 && pieces > completed);
	}
}
