// Stand-in for the Unity scene InventoryScene: its root objects (see Scenes.cs).
using System.Collections.Generic;
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Scenes.Inventory;

public static partial class Scenes
{
	// The lucky draw (slot machine) and the inventory (three galleries, and the gallery selection that sells pieces).
	// Both pages start hidden: InvAndSlotMenu shows the one GameData.CurrentMenuPage names.
	static void InventoryScene()
	{
		Host.Root("GameAudio", typeof(GameAudio)).GetComponent<GameAudio>().data = Resources.Load<AudioData>("Data/Audio/AudioData");
		Host.Root("UnlockSystem", typeof(UnlockSystem)); // the one instance: SlotMechine inits it, GallerySelection uses it
		var menu = Host.Root("InvAndSlotMenu", typeof(InvAndSlotMenu), typeof(UISystemController)).GetComponent<InvAndSlotMenu>();

		GameObject slotPage = Host.Root("SlotMechinePage", typeof(RectTransform), typeof(SlotMechine));
		var slot = slotPage.GetComponent<SlotMechine>();
		Host.Set(slot, "mainMenu", null); // MainMenuScript lives in the MainMenu scene
		Host.Set(slot, "SlotTemplate", Slots(slotPage.transform)); // every reel's template
		slot.PiecesPrefabList = new List<GameObject>(); // 0..8: a piece of the puzzle; 9: a coin
		for (int i = 0; i < 10; i++) slot.PiecesPrefabList.Add(Resources.Load<GameObject>("Prefabs/SlotMachine/" + (i < 9 ? "Piece" + i : "Coin")));
		slot.slotScrollingList = new List<SlotMechineScrolling>();
		for (int i = 0; i < 3; i++)
		{
			var reel = New<SlotMechineScrolling>(slotPage.transform, "Reel" + i);
			reel.uiScrolling = Scroller(reel.transform, false);
			slot.slotScrollingList.Add(reel);
		}
		// The lever takes a press and a release (its drag follows the pointer in between).
		var stick = New<SlotMechineStick>(slotPage.transform, "Stick");
		Menu.Pointer(stick.gameObject, stick.OnPress, stick.OnRelease);
		stick.Ball = New<RectTransform>(stick.transform, "Ball");
		stick.Ball.anchoredPosition = new Vector2(0f, 120f); // the lever's top: pulling the ball below -3/4 of it pulls the lever
		slot.stick = stick;
		var anima = New<PuzzleAnima>(slotPage.transform, "PuzzleAnima");
		foreach (string list in new[] { "OutlineList", "BlackList", "PreviewList", "MaskingList" }) Host.Set(anima, list, Images(anima.transform, list, false));
		anima.BackgroundList = Images(anima.transform, "Background", true);
		anima.TouchToContinue = Menu.Button(anima.gameObject, "TouchToContinue", null, anima.Continue).GetComponent<RectTransform>();
		anima.TouchToContinueText = New<Text>(anima.TouchToContinue, "Text");
		slot.puzzleAnimation = anima;
		Menu.Button(slotPage, "InventoryButton", "INVENTORY", menu.OnInventoryPage);
		Menu.Button(slotPage, "BackButton", "BACK", menu.OnMainMenu);

		GameObject invPage = Host.Root("InventoryPage", typeof(RectTransform), typeof(InventorySelection));
		var inv = invPage.GetComponent<InventorySelection>();
		GameObject invMenu = New<RectTransform>(invPage.transform, "InventoryMenuPage").gameObject;
		inv.teamGallery = Gallery<TeamGallery>(invMenu.transform, inv.OnGallery);
		inv.StadiumGallery = Gallery<StadiumGallery>(invMenu.transform, inv.OnGallery);
		inv.EffectGallery = Gallery<EffectGallery>(invMenu.transform, inv.OnGallery);
		inv.InventoryMenu = new List<GameObject> { inv.teamGallery.gameObject, inv.StadiumGallery.gameObject, inv.EffectGallery.gameObject }; // the tabs' pages
		inv.MenuButtonList = new List<GameObject>();
		inv.MenuHeighlight = new List<GameObject>();
		inv.ButtonList = new List<Button>();
		string[] tabs = { "TEAMS", "STADIUMS", "EFFECTS" };
		for (int i = 0; i < 3; i++)
		{
			int tab = i;
			inv.MenuButtonList.Add(Menu.Button(invMenu, "Tab" + i, tabs[i], () => inv.SetMainButton(tab)));
			inv.ButtonList.Add(inv.MenuButtonList[i].GetComponent<Button>());
			inv.MenuHeighlight.Add(New<RectTransform>(inv.MenuButtonList[i].transform, "Heighlight").gameObject);
		}

		Menu.Button(invMenu, "LuckyDrawButton", "LUCKY DRAW", menu.OnSlotMechine);
		Menu.Button(invMenu, "BackButton", "BACK", menu.onInventoryBack);

		GameObject galleryPage = New<RectTransform>(invPage.transform, "InventoryGalleryPage").gameObject;
		var gallery = galleryPage.AddComponent<GallerySelection>();
		foreach (string list in new[] { "OutlineList", "BlackList", "PreviewList", "MaskingList" }) Host.Set(gallery, list, Images(galleryPage.transform, list, false));
		for (int i = 0; i < 9; i++)
		{
			int piece = i; // a locked piece is covered in black: a tap on the cover selects it
			gallery.BlackList[i].gameObject.AddComponent<Button>().onClick.AddListener(() => gallery.PiecesPressed(piece));
		}
		gallery.FullUnlockImage = Images(galleryPage.transform, "FullUnlock", true)[0];
		gallery.BlackSpriteList = new List<Sprite>();
		gallery.HighlightSpriteList = new List<Sprite>();
		for (int i = 0; i < 9; i++)
		{
			gallery.BlackSpriteList.Add(Resources.Load<Sprite>("UI/Puzzle/Black" + i));
			gallery.HighlightSpriteList.Add(Resources.Load<Sprite>("UI/Puzzle/Highlight" + i));
		}
		// One piece, the remaining pieces (PurchaseButton2) or the full set (PurchaseButton3), each with its price: a tap chooses what
		// to buy, BUY pays for it.
		gallery.ButtonList = new List<Button>();
		gallery.PriceTag = new List<Text>();
		UnityAction[] purchases = { gallery.SinglePieces, gallery.UnlockRemaining, gallery.HighlightAll };
		for (int i = 0; i < 3; i++)
		{
			gallery.ButtonList.Add(Menu.Button(galleryPage, "PurchaseButton" + (i + 1), null, purchases[i]).GetComponent<Button>());
			gallery.PriceTag.Add(New<Text>(gallery.ButtonList[i].transform, "Price"));
		}
		gallery.NextButton = Menu.Button(galleryPage, "BuyButton", "BUY", gallery.OnNext);
		gallery.onBackButton = Menu.Button(galleryPage, "BackButton", "BACK", gallery.OnBack).GetComponent<Button>();
		gallery.PurchaseButton2 = gallery.ButtonList[1].gameObject;
		gallery.PurchaseButton3 = gallery.ButtonList[2].gameObject;

		menu.SlotMechinePage = slotPage;
		menu.InventoryPage = invPage;
		menu.InventoryMenuPage = invMenu;
		menu.InventoryGalleryPage = galleryPage;
		menu.gallerySelection = gallery;
		slotPage.SetActive(false);
		invPage.SetActive(false);
	}

	// The InventoryScene builder's helpers.
	internal static class Inventory
	{
		internal static T New<T>(Transform parent, string name) where T : Component
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent, false);
			return go.GetComponent<T>() ?? go.AddComponent<T>();
		}

		// A UiScrolling taking input anywhere on the screen (none: the reels), with a slot template.
		internal static UiScrolling Scroller(Transform parent, bool input)
		{
			var s = New<UiScrolling>(parent, "uiScrolling");
			s.InputFullScreen = true;
			s.IsDefualtInputOn = input;
			return s;
		}

		// A slot template: child(0) holds the slots, named by number.
		internal static GameObject Slots(Transform parent)
		{
			Transform slots = New<RectTransform>(New<RectTransform>(parent, "SlotTemplate"), "Slots");
			for (int i = 0; i < 7; i++) New<RectTransform>(slots, i.ToString());
			return slots.parent.gameObject;
		}

		internal static T Gallery<T>(Transform parent, UnityAction openPuzzle) where T : Component
		{
			var g = New<T>(parent, typeof(T).Name);
			Host.Set(g, "uiScrolling", Scroller(g.transform, true));
			Host.Set(g, "SlotTemplate", Slots(g.transform));
			var open = New<Button>(New<RectTransform>(g.transform, "OpenPuzzle"), "NextButton"); // its parent is shown for a locked item
			open.gameObject.AddComponent<Text>().text = "OPEN PUZZLE";
			open.onClick.AddListener(openPuzzle);
			Host.Set(g, "NextButton", open);
			return g;
		}

		// Nine images; with own, each under a parent of its own (code switches that parent off).
		internal static List<Image> Images(Transform parent, string name, bool own)
		{
			var list = new List<Image>();
			for (int i = 0; i < 9; i++) list.Add(New<Image>(own ? New<RectTransform>(parent, name + i) : parent, name + i));
			return list;
		}
	}
}
