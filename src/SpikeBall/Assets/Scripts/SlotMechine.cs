/*
 * Runs the slot machine screen. Initialization gathers coin, effect, stadium and team item IDs,
 * gives each reel a copy and hooks up the stick and reel events. A final stick pull spins the
 * reels, draws a prize from unlockSystem and has the next suitable reel tile display it. The first
 * reel to report its current slot then plays the puzzle, coin or fail animation for that prize and
 * unlocks the stick. Tiles that are not the prize show random items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Galretix.Framework.Util;

public class SlotMechine : MonoBehaviour 
{
	public GameObject 						SlotTemplate;
	public GameObject 						UiTemplate;
	private TeamDatabase 					teamDatabase;
	public List<string> 					CombineIdList;
	public List<SlotMechineScrolling> 		slotScrollingList;
	public List<GameObject> 				PiecesPrefabList;
	public List<Sprite>						SpriteList;
	public MainMenuScript					mainMenu;
	public SlotMechineStick					stick;
	/// <summary>
	/// Seconds between reel nudges while the stick is dragged, counted down in OnPull(false).
	/// </summary>
	private float							CoolDownTimer = .5f;
	private float							timer;
	public PuzzleAnima						puzzleAnimation;
	private bool							isPull;
	/// <summary>
	/// Prize from the last final pull. OnCreate puts it on a reel tile and OnDoneRolling animates
	/// its result.
	/// </summary>
	private ItemData						LuckyDrawPiece;
	public GameObject						PieceBoard;
	private int								PieceIndex;
	private Sprite							PiecePreview;
	public UnlockSystem						unlockSystem;
	private ItemDatabase					itemDatabase;
	public bool								IsDoneSlotting = true;
	private List<int>						SampleStoreage = new List<int>();
	public Text SlotMachineCost;

	public ItemDatabase SetItemDataBase{
		set{ itemDatabase = value;}
	}
	public MainMenuScript SetMainMenuScript{
		set{ mainMenu = value;}
	}
	public TeamDatabase SetTeamDatabase{
		set{ teamDatabase = value;}
	}
	/// <summary>
	/// Needs itemDatabase to be set through SetItemDataBase first. The AddRange order fixes the ID
	/// order that each reel copies before it shuffles its own list.
	/// </summary>
	public void Initialization()
	{
		unlockSystem.Init (itemDatabase);
		SlotMachineCost.text = "500";
		CombineIdList = new List<string>();
		CombineIdList.AddRange(itemDatabase.GetItemIDList(ItemType.CoinItem));
		CombineIdList.AddRange(itemDatabase.GetItemIDList(ItemType.EffectItem));
		CombineIdList.AddRange(itemDatabase.GetItemIDList(ItemType.StadiumItem));
		CombineIdList.AddRange(itemDatabase.GetItemIDList(ItemType.TeamItem));
		stick.OnPull += OnPull;
		puzzleAnimation.OnComplete += OnDoneSlotting;

		foreach(SlotMechineScrolling scrolling in slotScrollingList)
		{
			scrolling.SetSlotIDList(CombineIdList);
			scrolling.UiTemplate = UiTemplate;
			scrolling.SlotTemplate = SlotTemplate;
			scrolling.OnCreate += OnCreate;
			scrolling.OnCurrent += OnDoneRolling;
			scrolling.uiScrolling.onScrolling += ScrollingSoundEffect;
			scrolling.Initialization();
		}
	}

	public void OnDoneSlotting(bool isDone)
	{
		IsDoneSlotting = isDone;
	}

	public void OnBack()
	{
		GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
		GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.15f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
		mainMenu.Load (MenuPage.MAIN);
	}
	public void ScrollingSoundEffect()
	{
		GameAudio.Instance.Play(UISoundEffect.SLOTMACHINE_ROLL, 0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
	}
	public void OnCreate(UiScrollEvent ui, string ID, SlotMechineScrolling ss)
	{
		ItemData pieceItem = null;
		Image pieceImage = null;
		int slotIndex = 0;
		GameObject obj = null;

		// Only one tile per pull becomes the prize: the first one created at MoveSlot 3 after a
		// final pull. isPull is shared by all reels and is cleared here.
		if (ss.uiScrolling.MoveSlot == 3 && isPull) 
		{
			ss.uiScrolling.MaxTransitionTime = 1f;
			pieceItem = LuckyDrawPiece;
			if (pieceItem.Type == ItemType.CoinItem) {
				obj = Instantiate (PiecesPrefabList [9]);
				pieceImage = obj.GetComponentInChildren<Image> ();
			} else {			
				slotIndex = LuckyDrawPiece.PieceIndex;
				obj = GameObject.Instantiate (PiecesPrefabList [slotIndex]);
				pieceImage = obj.transform.GetChild(0).GetChild(1).GetComponentInChildren<Image>();
			}
			obj.transform.SetParent(ui.transform);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			pieceImage.sprite = pieceItem.ItemPreview;
			isPull = false;
			PieceIndex = slotIndex;
			PiecePreview = pieceImage.sprite;
		}
		else 
		{
			pieceItem = RandomAssignPieces ();
			if (pieceItem.Type == ItemType.CoinItem) {
				obj = Instantiate (PiecesPrefabList [9]);
				pieceImage = obj.GetComponentInChildren<Image> ();
			} else {
				// The upper bound is exclusive, so the last prefab is never picked here. With ten
				// prefabs this chooses 0 to 8, leaving out index 9, which is the one used for
				// coins.
				slotIndex = Random.Range (0, PiecesPrefabList.Count - 1);
				obj = GameObject.Instantiate (PiecesPrefabList [slotIndex]);
				pieceImage = obj.transform.GetChild(0).GetChild(1).GetComponentInChildren<Image>();
			}
			obj.transform.SetParent(ui.transform);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			pieceImage.sprite = pieceItem.ItemPreview;
		}
		// Each tile is set to its sprite's native size and then scaled by type: team pieces to
		// .625, coins to .45, and effect and stadium pieces to 1.
		if (pieceItem.Type == ItemType.EffectItem) 
		{
			pieceImage.SetNativeSize ();
			pieceImage.gameObject.transform.localScale = Vector3.one;
		}
		else if (pieceItem.Type == ItemType.StadiumItem) {
			pieceImage.SetNativeSize ();
			pieceImage.gameObject.transform.localScale = Vector3.one;
		}
		else if (pieceItem.Type == ItemType.TeamItem) 
		{
			pieceImage.SetNativeSize ();
			pieceImage.gameObject.transform.localScale = new Vector3 (.625f, .625f, .625f);
		}
		else if (pieceItem.Type == ItemType.CoinItem) 
		{
			pieceImage.SetNativeSize ();
			pieceImage.gameObject.transform.localScale = new Vector3 (.45f, .45f, .45f);
		}

	}

	public ItemData RandomAssignPieces()
	{
		// Picks a type uniformly by casting 0 to 3 to ItemType, then picks an item uniformly
		// within that type, so a type with few items is as likely as one with many. An empty ID
		// list for the drawn type makes listString[0] throw.
		int ItemKey = Random.Range(0,4);
		List<string> listString = itemDatabase.GetItemIDList ((ItemType)ItemKey);
		int rndKey = Random.Range (0, listString.Count);
		return itemDatabase.GetItem ((ItemType)ItemKey, listString[rndKey]);
	}
	public void OnDoneRolling(UiScrollEvent uiEvent)
	{
		// Runs as each reel reports, but acts only while the stick is locked after a final pull.
		// Setting IsAbleToPull to true at the end means only the first reel to report shows the
		// result.
		if (!stick.IsAbleToPull) 
		{
			slotScrollingList[0].uiScrolling.MaxTransitionTime = .5f;
			List<bool> tempBool = new List<bool> ();
			BitArray tempItemPieces  = LuckyDrawPiece.PiecesProgress;
			if (LuckyDrawPiece.Type != ItemType.CoinItem) 
			{
				puzzleAnimation.SetPuzzle (uiEvent.gameObject, tempItemPieces, PiecePreview, LuckyDrawPiece.Type, .5f);
				StartCoroutine (puzzleAnimation.StorePuzzle (PieceBoard.transform.GetChild (PieceIndex).GetComponent<RectTransform>().anchoredPosition3D, 1f, .5f));
				if (LuckyDrawPiece.Result == ItemResult.Completed) 
				{
					if (LuckyDrawPiece.Type == ItemType.TeamItem) 
					{
						StartCoroutine (puzzleAnimation.StorePuzzleComplete (PieceIndex, 1.7f,"New Team !"));
					}
					else if (LuckyDrawPiece.Type == ItemType.EffectItem) 
					{
						StartCoroutine (puzzleAnimation.StorePuzzleComplete (PieceIndex, 1.7f,"New Ball Effect !"));
					}
					else if (LuckyDrawPiece.Type == ItemType.StadiumItem) 
					{
						StartCoroutine (puzzleAnimation.StorePuzzleComplete (PieceIndex, 1.7f,"New Stadium!"));
					}
				} 
				else if (LuckyDrawPiece.Result == ItemResult.Failed) 
				{
					StartCoroutine (puzzleAnimation.StorePuzzleFail (1.7f,0.5f,"Try Again!"));
				} 
				else if (LuckyDrawPiece.Result == ItemResult.InProgress) 
				{
					StartCoroutine (puzzleAnimation.StorePuzzleSuccess (PieceIndex, 1.7f,"Great!"));
				}
			}
			else 
			{
				// For coin prizes, ItemProgress is the amount won; zero or less shows the fail
				// animation.
				if (LuckyDrawPiece.ItemProgress > 0) 
				{
					puzzleAnimation.GetCoinAnimation (uiEvent.gameObject, .5f, "" + LuckyDrawPiece.ItemProgress + " Coins" );
				} 
				else 
				{
					puzzleAnimation.GetFailAnimation (uiEvent.gameObject, .5f, "Try Again!" );
				}
			}
		}
		stick.IsAbleToPull = true;
	}

	public void OnPull(bool isFinal)
	{
		OnDoneSlotting (false);
		if (!isFinal) 
		{
			// The timer falls by the frame time on each call. When it drops below zero it restarts
			// at CoolDownTimer and each reel is nudged, the first by 15 slots and each later one
			// by 10 more: 15, 25 and 35 for three reels.
			timer -= Time.deltaTime;
			if (timer < 0) 
			{
				timer = CoolDownTimer;
				int slotsToMove = 5;
				foreach(SlotMechineScrolling scrolling in slotScrollingList)
				{
					slotsToMove += 10;
					scrolling.uiScrolling.KeyTriggerInput(1,slotsToMove);
				}
			}
		}
		else 
		{
			// A final pull spins every reel 20 slots, locks the stick until OnDoneRolling and
			// draws the prize that the next MoveSlot 3 tile will show.
			int slotsToMove = 20;
			stick.IsAbleToPull = false;
			foreach(SlotMechineScrolling scrolling in slotScrollingList)
			{
				scrolling.uiScrolling.KeyTriggerInput(1, slotsToMove);
			}
			LuckyDrawPiece = unlockSystem.LuckyDraw ();
			isPull = true;
		}

	}

}
