/*
 * Builds a scrolling gallery of one item type from an item database and keeps each cell and the
 * next button in step with the scroller's callbacks. Initialization reads itemDataBase, so
 * SetIteamDataBase has to be called first. It hooks the handlers onto the scroller, keeps only the
 * items that are not unlocked by default, and loads one cell per kept ID. Every index the scroller
 * passes back is read as a position in DataIDList. OnCreated draws the preview and the lock
 * overlays, and OnSelectedCurrent shows the item name and refreshes the next button through
 * CheckCurrentMain.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Galretix.Framework.Util;

public class EffectGallery : MonoBehaviour {

	public UiScrolling uiScrolling;
	
	public GameObject SlotTemplate;
	public GameObject UiTemplate;

    public int StartingDataIndex;
    public int StartingSlotIndex = 3;

    /// <summary>
    /// Item IDs in scroller order; the cell and main-slot indices from the scroller index this list
    /// directly.
    /// </summary>
    private List<string> DataIDList = new List<string>();


    public GameObject EmptyScrolling;

    public Sprite LockStadium;
	public Button NextButton;

	public bool needReset;
	float AntiSpamTimer;
    public Sprite Default;

    /// <summary>
    /// Write-only; must be set before Initialization and before any scroller callback reads
    /// itemDataBase.
    /// </summary>
    public ItemDatabase SetIteamDataBase
	{
		set { itemDataBase = value; }
	}

	private ItemDatabase itemDataBase;

	// The item type of this gallery; the team and stadium galleries are this one for their type.
	protected virtual ItemType Type { get { return ItemType.EffectItem; } }

	// The scale of the preview in a cell.
	protected virtual float PreviewScale { get { return 1f; } }

	public void Initialization()
	{
		uiScrolling.OnDoubleClick 		+= 	OnDoubleClick;
		uiScrolling.onScrolling			+=  ScrollingSoundEffect;
		uiScrolling.OnSelectedCurrent	+=	OnSelectedCurrent;
		uiScrolling.OnSelectedPrevious	+=	OnSelectedPervious;
		uiScrolling.OnUiCreated			+=  OnCreated;
		uiScrolling.DisableAutoScrollingSound = true;

        List<string> itemIDList = itemDataBase.GetItemIDList(Type);

        for (int i = 0; i < itemIDList.Count; i++)
        {
            // Items with UnlockDefault set get no cell, so five items with two unlocked by default
            // give three cells.
            if (itemDataBase.GetItem(Type, itemIDList[i]).UnlockDefault == false)
                DataIDList.Add(itemIDList[i]);
        }

		// The new scroller is reparented under EmptyScrolling, then its local position and scale
		// are reset so it sits at the holder's origin at unit size.
		GameObject scrolling = uiScrolling.Load(DataIDList.Count, SlotTemplate ,UiTemplate , StartingSlotIndex , StartingDataIndex , "Ui Scrolling: StadiumSelection");
        scrolling.transform.SetParent(EmptyScrolling.gameObject.transform);
        scrolling.transform.localPosition = Vector3.zero;
        scrolling.transform.localScale = Vector3.one;

	}

	private void OnDoubleClick(UiScrollEvent ui,int index) {
		// A double click moves a cell to the main slot only while the scroller accepts input, the
		// cell is not already main, and no slot move is running.
		if (uiScrolling.Interactable && uiScrolling.GetMainSlot != index && uiScrolling.MoveSlot == 0) {
			uiScrolling.MoveUiSlotToMain (uiScrolling.GetUiSlot (ui), false);
		}
	}

	private void OnSelectedCurrent(UiScrollEvent ui,int index)
	{
		// Child 1 of a cell holds the name label; its child 0 carries the Text.
		ui.transform.GetChild (1).gameObject.SetActive (true);
        ui.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = itemDataBase.GetItem(Type, DataIDList[index]).ItemName;
        CheckCurrentMain();
	}
	
	private void OnSelectedPervious(UiScrollEvent ui,int index)
	{
		ui.transform.GetChild (1).gameObject.SetActive (false);

	}
	
	private void OnCreated(UiScrollEvent ui,int index)
	{
        ItemData item = itemDataBase.GetItem(Type, DataIDList[index]);
		
		// Fixed child path inside the cell prefab; changing the prefab hierarchy changes which
		// Image this finds.
		Image image = ui.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetComponent<Image>();

        image.sprite = item.ItemPreview;
        image.SetNativeSize();
        // SetNativeSize takes the sprite's pixel size, and PreviewScale then scales that
        // uniformly.
        image.transform.localScale = Vector3.one * PreviewScale;

        // Unlocked items hide overlays 1 to 3. Locked items keep the overlays and hide one piece
        // image under child 1 for each collected piece.
        if (item.Unlock || item.UnlockDefault)
        {
			ui.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
            ui.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
            ui.transform.GetChild(0).GetChild(3).gameObject.SetActive(false);
        }
        else
        {
            // Expects PiecesProgress and the children of child 1 to have at least MaxPieces
            // entries each, with piece i drawn by child i.
            for (int i = 0; i < ItemData.MaxPieces; i++)
            {
                if (item.PiecesProgress[i])
                {
                    image = ui.transform.GetChild(0).GetChild(1).GetChild(i).GetChild(0).GetComponent<Image>();
                    image.gameObject.SetActive(false);
                }
            }
        }	
	}


	public void Interactable(bool isInteractable) { 
		NextButton.interactable = isInteractable; 
	}

	public void CheckCurrentMain()
	{
        // Hides the next button's parent when the main item is already unlocked and shows it
        // otherwise, then re-enables the button either way.
        if (itemDataBase.GetItem(Type, DataIDList[uiScrolling.GetMainSlot]).Unlock == true)
			NextButton.transform.parent.gameObject.SetActive (false);
		else
			NextButton.transform.parent.gameObject.SetActive (true);

		Interactable (true);
	}

	public void ScrollingSoundEffect() {
		GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0.0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
	}

	/// <summary>
	/// Re-centres the scroller on the slot that is currently main.
	/// </summary>
	public void Reset() { uiScrolling.Reset(uiScrolling.GetMainSlot); }

	public ItemData GetMainSlotItemData() { return (itemDataBase.GetItem (Type, DataIDList [uiScrolling.GetMainSlot])); }
}
