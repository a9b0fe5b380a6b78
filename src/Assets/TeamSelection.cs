/*
 * Drives the team-picking menu for two players over a scrolling list of teams. Initialization
 * needs the team and item databases set first through the write-only properties. It subscribes to
 * the scroller's events and to back-navigation page updates, then fills the scroller with one
 * entry per team ID. Selecting an entry shows its stats and preview, or a locked image when the
 * matching team item is not unlocked. OnNext and OnBack move between player 1, player 2, the main
 * menu and the stadium page, recording each player's chosen index for GetTeam1 and GetTeam2.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.Util;

public class TeamSelection : MonoBehaviour {
	public UiScrolling uiScrolling;
	public GameObject SlotTemplate;
	public GameObject UiTemplate;
	public int StartingDataIndex;
	public int StartingSlotIndex = 3;
	public ItemDatabase SetIteamDataBase {
		set {
			this.itemDataBase =	value;
		}
	}
	public MainMenuScript SetMainMenuScript {
		set {
			this.mainMenu = value;
		}
	}
	public TeamDatabase SetTeamDatabase {
		set {
			this.teamDatabase = value;
		}
	}
	private TeamDatabase teamDatabase;
	public UnityEngine.UI.Text StrengthTextBox;
	public UnityEngine.UI.Text AgilityTextBox;
	public UnityEngine.UI.Text IntellegentTextBox;
	public UnityEngine.UI.Text CountryTextBox;
	public UnityEngine.UI.Image   StrengthBar;
	public UnityEngine.UI.Image   AgilityBar;
	public UnityEngine.UI.Image   IntellegentBar;
	public UnityEngine.UI.Image 	  TeamPreview;
	public PlayerSlot playerSlot;
	public GameObject Title1;
	public GameObject Title2;
	MainMenuScript mainMenu;
	private List<string> teamIDList = new List<string>();
	/// <summary>
	/// Stays below zero until OnPage records the page this menu belongs to.
	/// </summary>
	public int pageNumber = -1;

	public GameObject TeamSelectionScrolling;
	int 	Team1Index;
	int 	Team2Index;
	/// <summary>
	/// Raised together with setting ResetIndex whenever the team page is reloaded. Reset scrolls to
	/// ResetIndex.
	/// </summary>
	public bool needReset;
	int 	ResetIndex;
	public GameObject StateOn;
	public GameObject StateOff;
	public Sprite LockTeam;
	public GameObject NextButton;

	/// <summary>
	/// OnNext and OnBack ignore clicks until Time.time passes this value, and each accepted click
	/// pushes it one second ahead.
	/// </summary>
	private float AntiSpamTimer; //OnClick Button time.

	//=============================================INITIALIZATION==============================================//
	private ItemDatabase itemDataBase;

	public void Initialization()
	{
		this.uiScrolling.OnDoubleClick += OnDoubleClick;
		this.uiScrolling.onScrolling += ScrollingSoundEffect;
		this.uiScrolling.OnSelectedCurrent += OnSelectedCurrent;
		this.uiScrolling.OnSelectedPrevious += OnSelectedPervious;
		this.uiScrolling.OnUiCreated += OnCreated;

		this.uiScrolling.DisableAutoScrollingSound = true;

		Singleton<BackNavigation>.Instance.onUpdate += OnPage;

		this.teamIDList = this.teamDatabase.GetTeamIDList();

		// The scroller gets one entry per team ID. The data index the handlers receive is used
		// directly as an index into teamIDList.
		GameObject scrollingObject = this.uiScrolling.Load(this.teamIDList.Count, this.SlotTemplate, this.UiTemplate, this.StartingSlotIndex, this.StartingDataIndex, "Ui Scrolling: TeamSelection");
		scrollingObject.transform.SetParent(this.TeamSelectionScrolling.gameObject.transform);
		State();
	}

	/// <summary>
	/// Current page number.
	/// </summary>
	/// <value>The page number.</value>
	public int PageNumber {
		get {
			return this.pageNumber;
		}
		set {
			this.pageNumber = value;
		}
	}
	public void OnPage(int _pageNumber) {
		if (this.uiScrolling.gameObject.activeSelf) {
			// Example: a first call with 2 records page 2 and enables the scroller, a later 3
			// disables it, and a later 2 enables it again. Calls while the scroller is inactive
			// change nothing.
			if (this.PageNumber < 0) { // first time
				this.PageNumber = _pageNumber;
				this.uiScrolling.Interactable = true;
			}
			else if (this.PageNumber != _pageNumber) {
				this.uiScrolling.Interactable = false;
			}
			else if (this.PageNumber == _pageNumber) {
				this.uiScrolling.Interactable = true;
			}
		}
	}
	public void StateChange(bool isTrue)
	{
		
		Singleton<GameDataManager>.Instance.GameConfig.ShowCharacterInfo	=	isTrue;
		Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_CONFIG);
		State();
	}
	/// <summary>
	/// When ShowCharacterInfo is true, StateOff is shown and StateOn hidden; when false, the
	/// reverse.
	/// </summary>
	public void State()
	{
		if (Singleton<GameDataManager>.Instance.GameConfig.ShowCharacterInfo)
		{
			StateOn.SetActive(false);
			StateOff.SetActive(true);
		}
		else
		{
			StateOn.SetActive(true);
			StateOff.SetActive(false);
		}
	}

	//========================================MOVE SLOT QUEUE ===========================================//
	private void OnDoubleClick (UiScrollEvent ui, int index)
	{
		
		// Moves the double-clicked entry to the main slot only if the scroller is interactive, the
		// entry is not already the main slot, and no move is in progress (MoveSlot is 0).
		if (this.uiScrolling.Interactable && this.uiScrolling.GetMainSlot != index && this.uiScrolling.MoveSlot == 0)	//MOVE SLOT QUEUE
		{
			this.uiScrolling.MoveUiSlotToMain (this.uiScrolling.GetUiSlot(ui), false);
		}
	}
	private void OnSelectedCurrent (UiScrollEvent ui, int index) {
		// The entry's third child is shown while it is the current selection and hidden again by
		// OnSelectedPervious.
		ui.transform.GetChild (2).gameObject.SetActive (true);

		// The same index selects the team item ID here and the team ID in the stats code, so the
		// item database's TeamItem list must follow teamIDList's order.
		if(
			!this.itemDataBase.GetItem(ItemType.TeamItem, this.itemDataBase.GetItemIDList(ItemType.TeamItem)[index]).Unlock
		){
			
			this.LockedTeam(index);
		}
		else {
			StatsAssign (index);
		}
	}
	private void OnSelectedPervious (UiScrollEvent ui, int index) {
		ui.transform.GetChild (2).gameObject.SetActive (false);
	}
	private void OnCreated (UiScrollEvent ui, int index) {
		// Expects the template to hold the flag Image under its first child's first child, and the
		// child at index 1 to be shown for locked teams.
		Image image	= ui.transform.GetChild(0).transform.GetChild(0).GetComponentInChildren<Image>();
		image.sprite	=	teamDatabase.GetTeamData(teamIDList[index]).TeamFlag.FlagImage;
		if(	!this.itemDataBase.GetItem(ItemType.TeamItem, this.itemDataBase.GetItemIDList(ItemType.TeamItem)[index]).Unlock	)
		{
			ui.transform.GetChild(1).gameObject.SetActive(true);
		}
	}
	private void LockedTeam(int index)
	{
		CaculateStats(index);
		this.CountryTextBox.text		=	teamDatabase.GetTeamData(teamIDList[index]).TeamName;
		this.TeamPreview.sprite			=	LockTeam;
		this.TeamPreview.SetNativeSize();
		// The preview's first child is shown only for locked teams. NextButton is hidden here and
		// shown again by StatsAssign.
		this.TeamPreview.transform.GetChild(0).gameObject.SetActive(true);
		if (NextButton.activeSelf)
		{
			NextButton.SetActive(false);
		}
	}
	private void StatsAssign(int index)
	{	
		CaculateStats(index);
		this.CountryTextBox.text		=	teamDatabase.GetTeamData(teamIDList[index]).TeamName;
		this.TeamPreview.sprite			=	teamDatabase.GetTeamData(teamIDList[index]).TeamPreview;
		this.TeamPreview.SetNativeSize();
		this.TeamPreview.transform.GetChild(0).gameObject.SetActive(false);
		if (!NextButton.activeSelf)
		{
			NextButton.SetActive(true);
		}
	}
	private void CaculateStats(int index)
	{
		// Each stat is the sum over the team's Tekong, Striker and Feeder. The text shows the
		// average rounded to a whole number, and the bar's x scale is the sum divided by 300.
		// Example: strengths 80, 60 and 70 sum to 210, giving "70/100" and a scale of 0.7.
		float Strength = 0;
		float Agility = 0;
		float Intellegent = 0;
		Strength += teamDatabase.GetTeamData(teamIDList[index]).Tekong.Strength;
		Strength += teamDatabase.GetTeamData(teamIDList[index]).Striker.Strength;
		Strength += teamDatabase.GetTeamData(teamIDList[index]).Feeder.Strength;
		this.StrengthTextBox.text 		= 	(Strength / 3).ToString("f0") + "/100";
		this.StrengthBar.transform.localScale	=	new Vector3(Strength/300, 1, 1);
		Agility += teamDatabase.GetTeamData(teamIDList[index]).Tekong.Agility;
		Agility += teamDatabase.GetTeamData(teamIDList[index]).Striker.Agility;
		Agility += teamDatabase.GetTeamData(teamIDList[index]).Feeder.Agility;
		this.AgilityTextBox.text 		= 	(Agility / 3).ToString("f0") + "/100";
		this.AgilityBar.transform.localScale	=	new Vector3(Agility/300, 1, 1);
		Intellegent += teamDatabase.GetTeamData(teamIDList[index]).Tekong.Intelligent;
		Intellegent += teamDatabase.GetTeamData(teamIDList[index]).Striker.Intelligent;
		Intellegent += teamDatabase.GetTeamData(teamIDList[index]).Feeder.Intelligent;
		this.IntellegentTextBox.text 	= 	(Intellegent / 3).ToString("f0") + "/100";
		this.IntellegentBar.transform.localScale =	new Vector3(Intellegent/300, 1, 1);

	}

	//===========================ON NEXT================================//
	public void OnNext()
	{
		// Accepts the click only when the team in the main slot is unlocked and the one-second
		// lockout from the last accepted Next or Back has passed.
		if(
			this.itemDataBase.GetItem(
				ItemType.TeamItem,
				this.itemDataBase.GetItemIDList(
					ItemType.TeamItem
				)[uiScrolling.GetMainSlot]
			).Unlock && (Time.time > this.AntiSpamTimer) 
		){
			this.AntiSpamTimer								= 	Time.time + 1f;
			GameAudio.Instance.Play (UISoundEffect.STADIUM_SCELECT, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
			GameAudio.Instance.Play (UISoundEffect.GAME_ENTER, 0.25f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
			if(playerSlot == PlayerSlot.PLAYER_1)
			{
				// Player 1's pick is stored, then the team page is loaded again for player 2, with
				// the scroller to be reset to index 0.
				Team1Index = uiScrolling.GetMainSlot;
				this.playerSlot									= 	PlayerSlot.PLAYER_2;
				this.mainMenu.Load(MenuPage.TEAM);
				ResetIndex	= 0;
				needReset	= true;
			}
			else if (playerSlot == PlayerSlot.PLAYER_2)
			{
				// Player 2's pick completes the selection and moves on to the stadium page.
				Team2Index = uiScrolling.GetMainSlot;
				this.mainMenu.Load(MenuPage.STADIUM);
			}
		}
	}

	//===========================ON BACK================================//
	public void OnBack()
	{
		if(Time.time > this.AntiSpamTimer) {
			this.AntiSpamTimer								= 	Time.time + 1f;
			GameAudio.Instance.Play (UISoundEffect.BACK_BUTTON, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
			GameAudio.Instance.Play (UISoundEffect.GAME_ENTER, 0.25f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
			// From player 1, Back clears the pick and returns to the main menu. From player 2, it
			// clears player 2's pick and returns to player 1, resetting to Team1Index so player
			// 1's earlier choice is selected again.
			if(playerSlot == PlayerSlot.PLAYER_1)
			{
				Team1Index = 0;
				ResetIndex	= 0;
				needReset	= true;
				this.mainMenu.isBackButton	= true;
				this.mainMenu.Load(MenuPage.MAIN);
				
			}
			else if (playerSlot == PlayerSlot.PLAYER_2)
			{
				Team2Index = 0;
				this.playerSlot									= 	PlayerSlot.PLAYER_1;
				this.mainMenu.isBackButton	= true;
				this.mainMenu.Load(MenuPage.TEAM);
				needReset	= true;
				ResetIndex	= Team1Index;
			}
		}
		
	}

	//==========================SWITCH PLAYER INFO TITLE==================================//
	public void Switch(PlayerSlot _playerSlot)
	{
		// Shows the title for the given player; any other value leaves both titles unchanged.
		if(_playerSlot == PlayerSlot.PLAYER_1)
		{
			Title1.SetActive(true);
			Title2.SetActive(false);
		}
		else if (_playerSlot == PlayerSlot.PLAYER_2)
		{
			Title1.SetActive(false);
			Title2.SetActive(true);
		}
	}

	//==========================UI SCROLLING SOUND==================================//
	public void ScrollingSoundEffect() {
		GameAudio.Instance.Play (UISoundEffect.SOFT_BUTTON, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
	}

	/// <summary>
	/// Until OnNext records a pick, or after OnBack clears it, the index is 0 and the first team's
	/// data is returned.
	/// </summary>
	public TeamData GetTeam1 {
		get {
			return this.teamDatabase.GetTeamData(this.teamIDList[this.Team1Index]);
		}
	}
	public TeamData GetTeam2 {
		get {
			return this.teamDatabase.GetTeamData(this.teamIDList[this.Team2Index]);
		}
	}
	/// <summary>
	/// Moves the scroller to ResetIndex: 0 for a fresh player 1 or player 2 page, or Team1Index
	/// after backing out of player 2.
	/// </summary>
	public void Reset() {
		this.uiScrolling.Reset(this.ResetIndex);
	}
}
