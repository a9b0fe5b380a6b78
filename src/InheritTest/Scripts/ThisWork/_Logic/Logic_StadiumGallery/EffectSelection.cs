/*
 * Runs the effect-package selection screen as a scroller over the packages in
 * EffectPackageDatabase. Each package's lock state comes from the EffectItem entry at the same
 * index in the item database. Initialization needs both databases set. It hooks the scroller
 * handlers, reads the package ID and name lists, registers OnPage with BackNavigation and loads
 * one cell per package. Selecting a cell loads that package into the showcase and switches the
 * lock and next-button visuals. OnNext stores the chosen index in EffectID, which
 * getEffectPackages reads, and then opens the game-round page. OnBack sets EffectID back to -1 and
 * returns to the stadium page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Galretix.Framework.Util;

public class EffectSelection : MonoBehaviour {

	public UiScrolling uiScrolling;
	
	public GameObject SlotTemplate;
	public GameObject UiTemplate;
	

	public int StartingDataIndex;
	public int StartingSlotIndex = 3;

	public EffectDatabase EffectPackageDatabase;
    public bool needReset;

	private List<string> EffectPackageIDList = new List<string>();
	private List<string> EffectPackageNameList = new List<string>();
    public Image EffectPreview;

    public Sprite LockEffect;
    public Sprite Default;

    public MainMenuScript mainMenu;
    public GameObject EffectSelectionScrolling;

    public Text EffectTitle;

    public Text EffectName;
    public GameObject Lock;
    public GameObject NextButton;

    public ShowCaseEffectManager showCaseEffect;
    public GameObject Preview;


    public ItemDatabase SetIteamDataBase
	{
		set { itemDataBase = value; }
	}

	private ItemDatabase itemDataBase;

    private float AntiSpamTimer;
    /// <summary>
    /// Index of the confirmed package, or -1 when none is chosen; getEffectPackages only has a
    /// valid index after OnNext.
    /// </summary>
    private int EffectID = -1;

	public MainMenuScript SetMainMenuScript
	{
		set { mainMenu = value; }
	}

	public EffectDatabase SetEffectPackageDatabase
	{
		set { EffectPackageDatabase = value; }
	}

	public void Initialization()
	{
		uiScrolling.OnDoubleClick 		+= 	OnDoubleClick;
		uiScrolling.onScrolling			+=  ScrollingSoundEffect;
		uiScrolling.OnSelectedCurrent	+=	OnSelectedCurrent;
		uiScrolling.OnSelectedPrevious	+=	OnSelectedPervious;
		uiScrolling.OnUiCreated			+=  OnCreated;
        uiScrolling.DisableAutoScrollingSound = true;

		// load
        EffectPackageIDList = EffectPackageDatabase.GetPackageIDList;
		EffectPackageNameList = EffectPackageDatabase.GetPackageNameList;

		// Lets OnPage hear every page change, so the scroller can be locked while another page is
		// on top.
		BackNavigation.Instance.onUpdate += OnPage;
		GameObject scrolling = uiScrolling.Load(EffectPackageIDList.Count , SlotTemplate ,UiTemplate , StartingSlotIndex , StartingDataIndex , "Ui Scrolling: StadiumSelection");
        scrolling.transform.SetParent(EffectSelectionScrolling.gameObject.transform);
     
    }
 
    /// <summary>
    /// Stays -1 until OnPage first runs while the scroller is active; that first page number
    /// becomes this screen's page.
    /// </summary>
    public int pageNumber = -1;
	public int PageNumber{
		get{return pageNumber;}
		set{pageNumber = value;}
	}
	/// <summary>
	/// Starts true; while true, each newly selected package is loaded into the showcase.
	/// </summary>
	bool isInstand = true;
	/// <summary>
	/// After the page is recorded, input is allowed only when the reported page matches it. If 4
	/// was recorded, an update of 5 blocks the scroller and a later 4 unblocks it. Updates arriving
	/// while the scroller object is inactive are ignored.
	/// </summary>
	public void OnPage(int _pageNumber){
		if (uiScrolling.gameObject.activeSelf) {
			if(PageNumber < 0)
				PageNumber = _pageNumber;
			else if(PageNumber != _pageNumber)         
				uiScrolling.Interactable = false;
			else if(PageNumber == _pageNumber)         
				uiScrolling.Interactable = true;
		}
	}

	private void OnDoubleClick(UiScrollEvent ui,int index) {
		if (uiScrolling.Interactable && uiScrolling.GetMainSlot != index && uiScrolling.MoveSlot == 0) {
			Debug.Log (uiScrolling.MoveSlot);
			uiScrolling.MoveUiSlotToMain (uiScrolling.GetUiSlot (ui), false);
		}
	}

	private void OnSelectedCurrent(UiScrollEvent ui,int index)
	{
		if (isInstand) {
			showCaseEffect.LoadEffectPackages (EffectPackageDatabase.GetPackage (EffectPackageIDList [index]));
				}

		ui.transform.GetChild (2).gameObject.SetActive (true);
		EffectName.text = EffectPackageDatabase.GetPackage(EffectPackageDatabase.GetPackageIDList[index]).PackageName;
        // The lock is looked up by position in the EffectItem ID list, so package order and
        // EffectItem order must match and both lists must cover every index.
        if (itemDataBase.GetItem(ItemType.EffectItem, itemDataBase.GetItemIDList(ItemType.EffectItem)[index]).Unlock == true)
        {
            Lock.SetActive(false);
			// Lock and next button always take opposite states: an unlocked package shows the
			// button and hides the lock.
			if(NextButton.activeSelf == false)
				NextButton.SetActive(true);
			
        }
        else {
            Lock.SetActive(true);
			if(NextButton.activeSelf == true)
				NextButton.SetActive(false);
        }
	}
	
	private void OnSelectedPervious(UiScrollEvent ui,int index)
	{
		ui.transform.GetChild (2).gameObject.SetActive (false);
		
	}
	
	private void OnCreated(UiScrollEvent ui,int index)
	{
        // First Image found in child 0's subtree, which can be child 0's own Image.
        Image image = ui.transform.GetChild(0).GetComponentInChildren<Image>();
        image.sprite = EffectPackageDatabase.GetPackage(EffectPackageDatabase.GetPackageIDList[index]).PreviewSprite;

        // A locked package's cell shows the Default sprite instead of its preview.
        if (itemDataBase.GetItem(ItemType.EffectItem, itemDataBase.GetItemIDList(ItemType.EffectItem)[index]).Unlock == true)
        {
            image.sprite = EffectPackageDatabase.GetPackage(EffectPackageDatabase.GetPackageIDList[index]).PreviewSprite;
        }
        else {
            image.sprite = Default;
        }
	}

	public void OnNext()
	{
		// Needs the main package unlocked and at least one second since the last accepted OnNext
		// or OnBack; both share AntiSpamTimer. A press at t=10 sets the timer to 11, so a press at
		// 10.5 does nothing.
		if (itemDataBase.GetItem (ItemType.EffectItem, itemDataBase.GetItemIDList (ItemType.EffectItem)[uiScrolling.GetMainSlot]).Unlock == true && Time.time > AntiSpamTimer) {
            AntiSpamTimer = Time.time + 1f;
			GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0.0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
			GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, GameDataManager.Instance.GameData.AudioChannelUISFX);
            // The main slot index doubles as the index into EffectPackageIDList.
            EffectID = uiScrolling.GetMainSlot;
            mainMenu.Load(MenuPage.GAME_ROUND);
		}
	}

	public void OnBack()
	{
        if (Time.time > AntiSpamTimer)
        {
			AntiSpamTimer = Time.time + 1f;
           	GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0.0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
			GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, GameDataManager.Instance.GameData.AudioChannelUISFX);
            // Clears the selection and sets needReset and isBackButton before the menu switches
            // pages.
            EffectID = -1;
            needReset = true;
            mainMenu.isBackButton = true;
            mainMenu.Load(MenuPage.STADIUM);

        }
       
	}

	public void ScrollingSoundEffect() {
		GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0.0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
	}

	public EffectPackages getEffectPackages { get { return (EffectPackageDatabase.GetPackage(EffectPackageIDList[EffectID])); } }
	/// <summary>
	/// Resets the scroller without passing a slot, unlike the gallery, which passes its current
	/// main slot.
	/// </summary>
	public void Reset() { uiScrolling.Reset(); }
}
