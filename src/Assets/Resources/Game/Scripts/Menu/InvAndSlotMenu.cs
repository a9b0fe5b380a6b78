/*
 * Switches between the lucky-draw slot machine, the inventory tab screen, an item gallery and a
 * return to the MainMenu scene. Start loads four databases, hands them to the slot machine and
 * galleries, initializes those and reopens the page saved in game data. Load runs each switch in
 * phases. DeactiveUi plays the outgoing page's exit animations and logs the time spent there.
 * OnDoneDeactive swaps the page objects when those finish, and ActiveUi plays the entry
 * animations, whose completion runs AddRegisterPage to register a back handler. isBackButton and
 * isTransitioning keep back presses from starting a second switch.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Galretix.Framework.Util;
using System;

public class InvAndSlotMenu : MonoBehaviour
{
    /// <summary>
    /// NextPage is the page last requested by Load and PreviousPage the one before it. CurrentPage
    /// is set only when a page starts entering in ActiveUi, and it is NONE during the exit phase.
    /// </summary>
    [SerializeField]
    MenuPage CurrentPage;
    [SerializeField]
    MenuPage NextPage;
    [SerializeField]
    MenuPage PreviousPage;
    DatabaseManager dataBaseManager;
    UISystemController uiSystem;

    /// <summary>
    /// OnLoad is bound to OnDoneDeactive and onActived to AddRegisterPage in Start, before any
    /// Load.
    /// </summary>
    Action OnLoad;
    Action onActived;
    Action OnStadiumInput;

    float TimeSpanOnTeam = 0f;
    float TimeSpanOnStadium = 0f;

    bool fading = false;
    float fadingTime = 0;

    public GameObject SlotMechinePage;
    public GameObject InventoryPage;
    public GameObject InventoryMenuPage;
    public GameObject InventoryGalleryPage;

    SlotMechine slotMechine;
    InventorySelection InventorySelect;

    /// <summary>
    /// Set when a switch starts from a back press. OnDoneDeactive then removes the left page's back
    /// handler, and AddRegisterPage clears the flag instead of registering a new handler.
    /// </summary>
    public bool isBackButton;

    public RectTransform Preview;

    bool isTransitioning = false;

    readonly float blinkSpeed = 1.3f;

    void Start()
    {

        GameAudio.Instance.LoadResources();

        onActived = AddRegisterPage;
        // This is the root back handler: a back press on the first page reloads the MainMenu scene
        // without going through Load.
        Singleton<BackNavigation>.Instance.RegisterEvent(() =>
        {
            MainMenuBack();
        });

        // Load Database
        dataBaseManager = gameObject.AddComponent<DatabaseManager>();
        // Here we load the database
        dataBaseManager.LoadDatabase(DatabaseType.EffectDatabase);
        dataBaseManager.LoadDatabase(DatabaseType.StadiumDatabase);
        dataBaseManager.LoadDatabase(DatabaseType.TeamDatabase);
        dataBaseManager.LoadDatabase(DatabaseType.ItemDatabase);

        // Intialization of slot mechine component
        slotMechine = SlotMechinePage.GetComponent<SlotMechine>();
        slotMechine.SetTeamDatabase = dataBaseManager.TeamDatabase;

        // Intialization of inventory component
        InventorySelect = InventoryPage.GetComponent<InventorySelection>();
        InventorySelect.teamGallery.SetIteamDataBase = dataBaseManager.ItemDatabase;
        InventorySelect.StadiumGallery.SetIteamDataBase = dataBaseManager.ItemDatabase;
        InventorySelect.EffectGallery.SetIteamDataBase = dataBaseManager.ItemDatabase;
        gallerySelection.SetIteamDataBase = dataBaseManager.ItemDatabase;

        // Set items databse
        slotMechine.SetItemDataBase = dataBaseManager.ItemDatabase;

        uiSystem = gameObject.GetComponent<UISystemController>();

        // Both components are initialized only after their databases are assigned above.
        slotMechine.Initialization();
        InventorySelect.Initialization();

        CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Static);
        // OnLoad must be bound before the Load calls below, because DeactiveUi passes it to
        // ActivateUI.
        OnLoad = OnDoneDeactive;

        // Only the slot machine and the inventory menu are reopened here; any other saved page
        // loads nothing.
        if (Singleton<GameDataManager>.Instance.GameData.CurrentMenuPage == MenuPage.SLOT_MECHINE)
        {
            Load(MenuPage.SLOT_MECHINE);
        }
        else if (Singleton<GameDataManager>.Instance.GameData.CurrentMenuPage == MenuPage.INVENTORY_MENU)
        {
            Load(MenuPage.INVENTORY_MENU);
        }
    }

    /// <summary>
    /// This timer is shared by all button handlers, so any accepted press blocks every button for
    /// one second.
    /// </summary>
    float AntiSpamTimer;

    /// <summary>
    /// Per-page seconds accumulated in Update, then logged and zeroed in DeactiveUi. Time in the
    /// gallery also counts toward InventoryTimer.
    /// </summary>
    float InventoryTimer;
    float GalleryTimer;
    float SlotTimer;

    /// <summary>
    /// Time accrues only while CurrentPage names a page; CurrentPage is NONE during the exit phase,
    /// so that part of a switch is not counted.
    /// </summary>
    public void Update()
    {
        if (CurrentPage == MenuPage.INVENTORY_MENU)
        {
            InventoryTimer += Time.deltaTime;
        }

        else if (CurrentPage == MenuPage.INVENTORY_GALLERY)
        {
            InventoryTimer += Time.deltaTime;
            GalleryTimer += Time.deltaTime;
        }
        else if (CurrentPage == MenuPage.SLOT_MECHINE)
        {
            SlotTimer += Time.deltaTime;
        }
    }

    public void OnSlotMechine()
    {
        if (Time.time > AntiSpamTimer)
        {
            AntiSpamTimer = Time.time + 1f;

            GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            Load(MenuPage.SLOT_MECHINE);
        }
    }
    public void OnInventoryPage()
    {
        // Leaving for the inventory or the main menu also waits until slotMechine.IsDoneSlotting
        // is true.
        if (Time.time > AntiSpamTimer && slotMechine.IsDoneSlotting)
        {
            AntiSpamTimer = Time.time + 1f;

            GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            Load(MenuPage.INVENTORY_MENU);
        }
    }
    public void onInventoryBack()
    {
        if (Time.time > AntiSpamTimer)
        {
            // Goes through BackNavigation.BackEvent instead of calling Load directly.
            Singleton<BackNavigation>.Instance.BackEvent();
            AntiSpamTimer = Time.time + 1f;

            GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        }
    }
    public void OnMainMenu()
    {
        if (Time.time > AntiSpamTimer && slotMechine.IsDoneSlotting)
        {
            AntiSpamTimer = Time.time + 1f;

            GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            Load(MenuPage.MAIN);
        }
    }
    /// <summary>
    /// There is no spam check here; InventorySelection.OnGallery, which calls this, applies its own
    /// one-second limit. The gallery is initialized with the item before the switch starts.
    /// </summary>
    public void OnGallery(ItemData itemData, PuzzleType puzzleType)
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        gallerySelection.Initialization(itemData, puzzleType);
        Load(MenuPage.INVENTORY_GALLERY);
    }

    public GallerySelection gallerySelection;
    /// <summary>
    /// DeactiveUi receives the old NextPage before NextPage and PreviousPage move on. Example: on
    /// INVENTORY_MENU, Load(INVENTORY_GALLERY) plays the inventory exit, then sets PreviousPage to
    /// INVENTORY_MENU and NextPage to INVENTORY_GALLERY.
    /// </summary>
    public void Load(MenuPage _NextPage)
    {

        isTransitioning = true;

        DeactiveUi(NextPage, _NextPage);
        PreviousPage = NextPage;
        NextPage = _NextPage;
    }

    void DeactiveUi(MenuPage _currentPage, MenuPage _NextPage)
    {

        // Setting NONE here stops the Update timers until ActiveUi names the new page.
        CurrentPage = MenuPage.NONE;

        if (_currentPage == MenuPage.SLOT_MECHINE)
        {
            uiSystem.ActivateUI(false, null, "LuckyDrawTitle");
            // In each branch, OnLoad goes on one exit animation so that OnDoneDeactive follows it.
            uiSystem.ActivateUI(false, OnLoad, "LuckyDrawMenuButton");
            uiSystem.RemoveOnCompleteTransition(OnLoad, "LuckyDrawMenuButton");

            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);

            StatisticsManager.Instance.LogMenuEvent(AnalyticsMenuEvent.LuckyDraw, SlotTimer);
            SlotTimer = 0f;

        }
        else if (_currentPage == MenuPage.INVENTORY_MENU)
        {
            // The title stays up when entering the gallery, and ActiveUi skips showing it again
            // when coming back from the gallery.
            if (_NextPage != MenuPage.INVENTORY_GALLERY)
            {
                uiSystem.ActivateUI(false, null, "InventoryTitle");
            }
            uiSystem.ActivateUI(false, OnLoad, "InventoryMenuButton");
            uiSystem.ActivateUI(false, null, "InventoryButton");
            uiSystem.ActivateUI(false, null, "ScrollingOut");
            uiSystem.RemoveOnCompleteTransition(OnLoad, "InventoryMenuButton");

            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);


            // Inventory time keeps running through gallery visits and is logged only when the
            // inventory is left for another page.
            if (_NextPage != MenuPage.INVENTORY_GALLERY)
            {
                StatisticsManager.Instance.LogMenuEvent(AnalyticsMenuEvent.InventorySelection, InventoryTimer);
                InventoryTimer = 0f;
            }
        }
        else if (NextPage == MenuPage.INVENTORY_GALLERY)
        {
            uiSystem.ActivateUI(false, null, "PurchaseButton1");
            uiSystem.ActivateUI(false, null, "PurchaseButton2");
            uiSystem.ActivateUI(false, OnLoad, "GalleryButton");
            LeanTween.scale(Preview, Vector3.zero, 0.5f).setEase(LeanTweenType.easeOutCubic);
            uiSystem.RemoveOnCompleteTransition(OnLoad, "GalleryButton");

            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);

            StatisticsManager.Instance.LogMenuEvent(AnalyticsMenuEvent.InventorySelectedItem, GalleryTimer);
            GalleryTimer = 0f;
        }
        else
        {
            // Any other outgoing page has no exit animation, so OnDoneDeactive runs after 0.1 s.
            StartCoroutine(WaitOnDoneDeactive(.1f));
        }
    }

    IEnumerator WaitOnDoneDeactive(float waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);
        OnDoneDeactive();
    }

    /// <summary>
    /// Hides the objects of PreviousPage (the page just left) and shows those of NextPage. NextPage
    /// is also saved as CurrentMenuPage in game data so Start can reopen it. After a back press,
    /// the left page's back handler is removed.
    /// </summary>
    void OnDoneDeactive()
    {
        if (PreviousPage == MenuPage.SLOT_MECHINE)
        {
            SlotMechinePage.SetActive(false);

            if (isBackButton)
            {
                Singleton<BackNavigation>.Instance.RemoveEvent();
            }
        }

        else if (PreviousPage == MenuPage.INVENTORY_MENU)
        {

            // Going from the inventory to the gallery keeps InventoryPage active and hides only
            // the tab menu.
            if (NextPage != MenuPage.INVENTORY_GALLERY)
            {
                InventoryGalleryPage.SetActive(false);
                InventoryPage.SetActive(false);
                if (isBackButton)
                {
                    Singleton<BackNavigation>.Instance.RemoveEvent();
                }
            }
            else
            {
                InventoryMenuPage.SetActive(false);
            }
        }

        else if (PreviousPage == MenuPage.INVENTORY_GALLERY)
        {
            InventoryGalleryPage.SetActive(false);
            if (isBackButton)
            {
                Singleton<BackNavigation>.Instance.RemoveEvent();
            }
        }

        if (NextPage == MenuPage.SLOT_MECHINE)
        {
            SlotMechinePage.SetActive(true);
            Singleton<GameDataManager>.Instance.GameData.CurrentMenuPage = MenuPage.SLOT_MECHINE;
        }

        else if (NextPage == MenuPage.INVENTORY_MENU)
        {
            Singleton<GameDataManager>.Instance.GameData.CurrentMenuPage = MenuPage.INVENTORY_MENU;

            InventoryPage.SetActive(true);
            InventoryMenuPage.SetActive(true);
            InventoryGalleryPage.SetActive(false);

            // Galleries and the unlock counter are refreshed on every entry to the inventory.
            InventorySelect.OnRefresh();
        }
        else if (NextPage == MenuPage.INVENTORY_GALLERY)
        {
            Singleton<GameDataManager>.Instance.GameData.CurrentMenuPage = MenuPage.INVENTORY_GALLERY;
            InventoryMenuPage.SetActive(false);
            InventoryGalleryPage.SetActive(true);
        }
        else if (NextPage == MenuPage.MAIN)
        {
            // Back handlers are cleared before the scene changes.
            Singleton<BackNavigation>.Instance.ClearDelegate();
            Singleton<GameDataManager>.Instance.GameData.CurrentMenuPage = MenuPage.MAIN;
            Singleton<LoadingManager>.Instance.LoadLevel("MainMenu", .8f);
        }

        // For MAIN no ActiveUi branch matches, so AddRegisterPage never runs and isTransitioning
        // stays true until the scene loads.
        ActiveUi();
    }

    /// <summary>
    /// A back press on the slot machine goes to MAIN. It is ignored while slotting, during a
    /// switch, or while another back press is being handled.
    /// </summary>
    void SlotMechineBack()
    {
        if (!isBackButton && !isTransitioning && slotMechine.IsDoneSlotting)
        {
            isBackButton = true;
            Load(MenuPage.MAIN);
        }
    }
    /// <summary>
    /// The target page is fixed when the handler is registered in AddRegisterPage.
    /// </summary>
    void InventoryBack(MenuPage page)
    {

        if (!isBackButton && !isTransitioning)
        {
            isBackButton = true;
            Load(page);
        }
    }
    void GalleryBack()
    {
        if (!isBackButton && !isTransitioning)
        {
            isBackButton = true;
            Load(MenuPage.INVENTORY_MENU);
        }
    }

    /// <summary>
    /// Loads the scene directly, without the Load exit and entry animations.
    /// </summary>
    void MainMenuBack()
    {
        if (!isBackButton && !isTransitioning)
        {
            Singleton<LoadingManager>.Instance.LoadLevel("MainMenu", .8f);
        }
    }
    /// <summary>
    /// Runs when a page's entry animation finishes. After forward navigation it registers the new
    /// page's back handler: slot machine to MAIN; inventory to the slot machine if it came from
    /// there, otherwise to MAIN; gallery to inventory. After a back press, OnDoneDeactive has
    /// already removed the left page's handler, so only isBackButton is cleared.
    /// </summary>
    void AddRegisterPage()
    {
        if (!isBackButton)
        {
            if (CurrentPage == MenuPage.SLOT_MECHINE)
            {
                Singleton<BackNavigation>.Instance.RegisterEvent(() =>
                {
                    SlotMechineBack();
                });
            }

            else if (CurrentPage == MenuPage.INVENTORY_MENU)
            {
                if (PreviousPage == MenuPage.SLOT_MECHINE)
                {
                    Singleton<BackNavigation>.Instance.RegisterEvent(() =>
                    {
                        InventoryBack(MenuPage.SLOT_MECHINE);
                    });
                }

                else
                {
                    Singleton<BackNavigation>.Instance.RegisterEvent(() =>
                    {
                        InventoryBack(MenuPage.MAIN);
                    });
                }
            }
            else if (CurrentPage == MenuPage.INVENTORY_GALLERY)
            {
                Singleton<BackNavigation>.Instance.RegisterEvent(() =>
                {
                    GalleryBack();
                });
            }
        }
        else
        {
            isBackButton = false;
        }

        // isTransitioning is cleared only here, so back handlers stay blocked until the entry
        // animation completes.
        isTransitioning = false;
    }

    /// <summary>
    /// CurrentPage becomes NextPage, so the Update timers resume. The entry animation that carries
    /// onActived decides when AddRegisterPage runs.
    /// </summary>
    void ActiveUi()
    {
        CurrentPage = NextPage;

        if (NextPage == MenuPage.SLOT_MECHINE)
        {
            uiSystem.ActivateUI(true, null, "LuckyDrawTitle");
            uiSystem.ActivateUI(true, onActived, "LuckyDrawMenuButton");
            uiSystem.RemoveOnCompleteTransition(onActived, "LuckyDrawMenuButton");

            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        }

        else if (NextPage == MenuPage.INVENTORY_MENU)
        {
            // The title is skipped when returning from the gallery, because DeactiveUi left it
            // showing.
            if (PreviousPage != MenuPage.INVENTORY_GALLERY)
            {
                uiSystem.ActivateUI(true, null, "InventoryTitle");
            }
            uiSystem.ActivateUI(true, null, "InventoryMenuButton");
            uiSystem.ActivateUI(true, null, "InventoryButton");
            uiSystem.ActivateUI(true, onActived, "ScrollingIn");
            uiSystem.RemoveOnCompleteTransition(onActived, "ScrollingIn");

            // The unlock counter slides in after a one-second delay; InventorySelection.OnGallery
            // slides it out.
            InventorySelect.TransitionInTC(1f);
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        }

        else if (NextPage == MenuPage.INVENTORY_GALLERY)
        {
            uiSystem.ActivateUI(true, null, "PurchaseButton1");
            uiSystem.ActivateUI(true, null, "PurchaseButton2");
            uiSystem.ActivateUI(true, onActived, "GalleryButton");
            // The preview starts at zero scale and springs to full size over 0.9 s, which mirrors
            // the 0.5 s shrink in DeactiveUi.
            Preview.localScale = Vector3.zero;
            LeanTween.scale(Preview, Vector3.one, 0.9f).setEase(LeanTweenType.easeSpring);
            uiSystem.RemoveOnCompleteTransition(onActived, "GalleryButton");

            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        }
    }

    /// <summary>
    /// Re-enables input on a scrolling list after waitingTime seconds.
    /// </summary>
    IEnumerator SwitchOnInput(UiScrolling ui, float waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);
        ui.Interactable = true;
    }
}
