/*
 * Runs the stadium page of the main menu. Initialization hooks the UiScrolling events and loads
 * one slot per stadium ID, and each selection updates the name, preview, lock and Next button. The
 * three setters must supply the databases and the menu before Initialization runs. Next keeps the
 * main slot's index for getStadium and opens the effect page, while Back resets that index to 0
 * and returns to the team page. Lock state reads the stadium item list by the same index, so both
 * lists must share one order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.Util;

public class StadiumSelection : MonoBehaviour {
	public UiScrolling uiScrolling;
	public GameObject SlotTemplate;
	public GameObject UiTemplate;
	public int StartingDataIndex;
	public int StartingSlotIndex = 3;
	public GameObject StadiumSelectionScrolling;

	public Image StadiumPreview;
	public Text StadiumName;
	public Sprite LockStadium;
	public GameObject Lock;
	public GameObject NextButton;
	public bool needReset;
	/// <summary>
	/// -1 means no page recorded yet; OnPage stores the first one it sees.
	/// </summary>
	public int pageNumber = -1;

	public StadiumDatabase SetStadiumDatabase {
		set { stadiumDatabase = value; }
	}
	public ItemDatabase SetIteamDataBase {
		set { itemDataBase = value; }
	}
	public MainMenuScript SetMainMenuScript {
		set { mainMenu = value; }
	}

	private StadiumDatabase stadiumDatabase;
	private ItemDatabase itemDataBase;
	private MainMenuScript mainMenu;
	private List<string> stadiumIDList = new List<string>();
	private int StadiumIndex;
	private float AntiSpamTimer;

	public void Initialization()
	{
		uiScrolling.OnDoubleClick		+=	OnDoubleClick;
		uiScrolling.onScrolling			+=	ScrollingSoundEffect;
		uiScrolling.OnSelectedCurrent	+=	OnSelectedCurrent;
		uiScrolling.OnSelectedPrevious	+=	OnSelectedPervious;
		uiScrolling.OnUiCreated			+=	OnCreated;
		uiScrolling.DisableAutoScrollingSound = true;

		Singleton<BackNavigation>.Instance.onUpdate += OnPage;

		stadiumIDList = stadiumDatabase.GetStadiumIDList();

		GameObject scrollingObject = uiScrolling.Load(stadiumIDList.Count, SlotTemplate, UiTemplate, StartingSlotIndex, StartingDataIndex, "Ui Scrolling: StadiumSelection");
		scrollingObject.transform.SetParent(StadiumSelectionScrolling.transform);
	}

	public void OnPage(int _pageNumber)
	{
		if (uiScrolling.gameObject.activeSelf) {
			// Example: the first call with the scroller active records page 2; later pages other
			// than 2 make it non-interactable, and page 2 again restores it.
			if (pageNumber < 0)
				pageNumber = _pageNumber;
			else
				uiScrolling.Interactable = (pageNumber == _pageNumber);
		}
	}

	private bool IsUnlocked(int index)
	{
		return itemDataBase.GetItem(ItemType.StadiumItem, itemDataBase.GetItemIDList(ItemType.StadiumItem)[index]).Unlock;
	}

	private void OnDoubleClick(UiScrollEvent ui, int index)
	{
		// Only a slot that is not already the main one moves, and only while MoveSlot is 0.
		if (uiScrolling.Interactable && uiScrolling.GetMainSlot != index && uiScrolling.MoveSlot == 0)
		{
			uiScrolling.MoveUiSlotToMain(uiScrolling.GetUiSlot(ui), false);
		}
	}

	private void OnSelectedCurrent(UiScrollEvent ui, int index)
	{
		// Child 2 is shown on the current slot and hidden again in OnSelectedPervious.
		ui.transform.GetChild(2).gameObject.SetActive(true);

		StadiumData stadium = stadiumDatabase.GetStadiumData(stadiumIDList[index]);
		bool unlock = IsUnlocked(index);
		StadiumName.text = stadium.StadiumName;
		StadiumPreview.sprite = unlock ? stadium.StadiumPreview : LockStadium;
		StadiumPreview.SetNativeSize();
		Lock.SetActive(!unlock);
		NextButton.SetActive(unlock);
	}

	private void OnSelectedPervious(UiScrollEvent ui, int index)
	{
		ui.transform.GetChild(2).gameObject.SetActive(false);
	}

	private void OnCreated(UiScrollEvent ui, int index)
	{
		Image image = ui.transform.GetChild(0).transform.GetChild(0).GetComponentInChildren<Image>();
		image.sprite = stadiumDatabase.GetStadiumData(stadiumIDList[index]).StadiumFlag.FlagImage;
		if (!IsUnlocked(index))
		{
			// Child 1 is turned on for locked stadiums; nothing here turns it off.
			ui.transform.GetChild(1).gameObject.SetActive(true);
		}
	}

	public void OnNext()
	{
		// One-second gate: a press at Time.time 10 sets the timer to 11, so presses until then are
		// ignored; OnBack shares the same timer.
		if (IsUnlocked(uiScrolling.GetMainSlot) && Time.time > AntiSpamTimer)
		{
			AntiSpamTimer = Time.time + 1f;
			GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, GameDataManager.Instance.GameData.AudioChannelUISFX);
			GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, GameDataManager.Instance.GameData.AudioChannelUISFX);
			StadiumIndex = uiScrolling.GetMainSlot;
			mainMenu.Load(MenuPage.EFFECT);
		}
	}

	public void OnBack()
	{
		if (Time.time > AntiSpamTimer)
		{
			AntiSpamTimer = Time.time + 1f;
			GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0, GameDataManager.Instance.GameData.AudioChannelUISFX);
			GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, GameDataManager.Instance.GameData.AudioChannelUISFX);
			StadiumIndex = 0;
			needReset = true;
			mainMenu.isBackButton = true;
			mainMenu.Load(MenuPage.TEAM);
		}
	}

	public void ScrollingSoundEffect()
	{
		GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0, GameDataManager.Instance.GameData.AudioChannelUISFX);
	}

	public StadiumData getStadium {
		// Before any Next, or after Back, StadiumIndex is 0, so this returns the first stadium.
		get { return stadiumDatabase.GetStadiumData(stadiumIDList[StadiumIndex]); }
	}

	public void Reset()
	{
		uiScrolling.Reset();
	}
}
