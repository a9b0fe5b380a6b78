/*
 * Runs the main menu as a small page state machine. A Load call starts the out-transition of the
 * page currently shown, records that page as PreviousPage and the target as NextPage. When the
 * transition reports back through OnLoad, or after a short coroutine wait, OnDoneDeactive hides
 * the old page, shows the new one and hands off to ActiveUi for the in-transition. The end of that
 * in-transition reaches AddRegisterPage through onActived, which registers the page's
 * hardware-back handler and clears isTransitioning, the flag the back handlers check together with
 * isBackButton. Leaving for the game copies the selections into the shared game data, logs them
 * with the time spent on each page, and loads another scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.Util;

/// <summary>
/// Pages tracked by the controller. NONE is the enum's default value, so NextPage and PreviousPage
/// hold it before the first transition, and DeactiveUi writes it into CurrentPage while a page is
/// leaving. The target page is saved in the shared game data's CurrentMenuPage, which Start reads
/// to decide whether to skip the touch-to-play screen.
/// </summary>
public enum MenuPage
{
    NONE,
    FIRST_PAGE,
    MAIN,
    TOUCH_TO_PLAY,
    TEAM,
    STADIUM,
    EFFECT,
    SLOT_MECHINE,
    INVENTORY_MENU,
    INVENTORY_GALLERY,
    GAME_ROUND,
    TUTORIAL
}

/// <summary>
/// Expects TeamSelection, StadiumSelection, EffectSelection, GameRoundSelection and
/// UISystemController on the same GameObject; Start fetches them with GetComponent and adds its own
/// DatabaseManager.
/// </summary>
public class MainMenuScript : MonoBehaviour
{
    public GameObject MainMenuPage;
    
    public GameObject TeamPage;
    TeamSelection TeamSelect;

    public GameObject StadiumPage;
    StadiumSelection StadiumSelect;

    public GameObject EffectPage;
    EffectSelection EffectSelect;

    public GameObject EffectShowRoom;

    public GameObject GameRoundPage;
    GameRoundSelection GameRoundSelect;

    public RectTransform GameRoundMenu;

    /// <summary>
    /// SettingPage is the overlay toggled by OnSetting and SettingBack; Setting is the panel inside
    /// it that is scaled up from zero on open.
    /// </summary>
    public RectTransform SettingPage, Setting;

    /// <summary>
    /// Page whose UI is up; DeactiveUi sets it to NONE and ActiveUi sets it to NextPage, so
    /// Update's timers and AddRegisterPage see a page only once its in-transition has begun.
    /// </summary>
    [SerializeField] MenuPage CurrentPage;
    /// <summary>
    /// Target of the latest transition; between transitions it equals the page on screen, which is
    /// why Load and the game-scene launchers pass it to DeactiveUi as the page to hide.
    /// </summary>
    [SerializeField] MenuPage NextPage;
    /// <summary>
    /// Page being left by the current transition, set by Load; OnDoneDeactive hides it and ActiveUi
    /// uses it to decide whether scrolling is re-enabled by timer.
    /// </summary>
    [SerializeField] MenuPage PreviousPage;

    [SerializeField] MainMenuConditionalEventManager conditionalEventManager;

    DatabaseManager dataBaseManager;

    UISystemController uiSystem;
    /// <summary>
    /// Bound to OnDoneDeactive in Start and handed to ActivateUI for one element of each animated
    /// out-transition, so the page swap follows that element's transition.
    /// </summary>
    System.Action OnLoad;
    System.Action OnStadiumInput;

    /// <summary>
    /// Seconds spent on each selection page, added in Update while that page is current, zeroed
    /// every frame on the main page, and sent to analytics in onLoadGameScene.
    /// </summary>
    float TimeSpanOnTeam;
    float TimeSpanOnStadium;
    float TimeSpanOnBallEffect;
    float TimeSpanOnGameRound;

    public Text TouchToPlayText;

    /// <summary>
    /// True while the touch-to-play text's alpha is falling; Update flips it at alpha 1 and 0.
    /// </summary>
    bool fading;
    float fadingTime;
    public RectTransform logo;
    /// <summary>
    /// Set by the page back handlers before calling the selection's OnBack; while true, further
    /// back presses are ignored, OnDoneDeactive removes the left page's back event, and
    /// AddRegisterPage clears it instead of registering a new one.
    /// </summary>
    public bool isBackButton = false;
    /// <summary>
    /// Bound to AddRegisterPage in Start and handed to ActivateUI for one element of each page's
    /// in-transition.
    /// </summary>
    System.Action onActived;
    public RollSpikeLogoAnimation rollSpikeLogoAnimation;

    public Canvas canvas;

    /// <summary>
    /// True from Load until AddRegisterPage runs; back handlers ignore presses meanwhile.
    /// </summary>
    private bool isTransitioning;

    /// <summary>
    /// Alpha change per second for the touch-to-play text in Update. At the idle 1.3 a full fade
    /// from 1 to 0 takes about 0.77 s. OnTouchToPlay raises it to 33, about 0.03 s per fade, and
    /// Blinking sets it to 0, which freezes the alpha. Any value other than 1.3 also marks the
    /// screen as already touched.
    /// </summary>
    float blinkSpeed = 1.3f;

    private void Start()
    {
        // Subscribed before any transition, so the first in-transition already reaches
        // AddRegisterPage.
        onActived += AddRegisterPage;

        // The main page's back action; page handlers registered later by AddRegisterPage are
        // removed again in OnDoneDeactive when a page is left by back.
        Singleton<BackNavigation>.Instance.RegisterEvent(() =>
        {
            MainMenuBack();
        });

        //Create Databasemanager.
        dataBaseManager = this.gameObject.AddComponent<DatabaseManager>();
        //LoadDatabase
        dataBaseManager.LoadDatabase(DatabaseType.EffectDatabase);
        dataBaseManager.LoadDatabase(DatabaseType.StadiumDatabase);
        dataBaseManager.LoadDatabase(DatabaseType.TeamDatabase);
        dataBaseManager.LoadDatabase(DatabaseType.ItemDatabase);

        //Initialize TeamSelection scripts
        TeamSelect = this.gameObject.GetComponent<TeamSelection>();
        // Each selection component gets its own database, the shared item database and a back
        // reference to this script, all assigned before its Initialization call below.
        TeamSelect.SetTeamDatabase = dataBaseManager.TeamDatabase;
        TeamSelect.SetIteamDataBase = dataBaseManager.ItemDatabase;
        TeamSelect.SetMainMenuScript = this;

        StadiumSelect = this.gameObject.GetComponent<StadiumSelection>();
        StadiumSelect.SetStadiumDatabase = dataBaseManager.StadiumDatabase;
        StadiumSelect.SetIteamDataBase = dataBaseManager.ItemDatabase;
        StadiumSelect.SetMainMenuScript = this;

        EffectSelect = this.gameObject.GetComponent<EffectSelection>();
        EffectSelect.SetEffectPackageDatabase = dataBaseManager.EffectDatabase;
        EffectSelect.SetIteamDataBase = dataBaseManager.ItemDatabase;
        EffectSelect.SetMainMenuScript = this;

        GameRoundSelect = this.gameObject.GetComponent<GameRoundSelection>();
        GameRoundSelect.SetMainMenuScript = this;

        uiSystem = this.gameObject.GetComponent<UISystemController>();

        // MainMenuPage is active during the Initialization calls and switched off again below;
        // OnDoneDeactive turns it on once MAIN becomes the target.
        MainMenuPage.SetActive(true);
        TeamPage.SetActive(false);
        StadiumPage.SetActive(false);
        EffectPage.SetActive(false);
        EffectShowRoom.SetActive(false);
        GameRoundPage.SetActive(false);

        //Initialize Teams
        TeamSelect.Initialization();
        StadiumSelect.Initialization();
        EffectSelect.Initialization();

        // From here on, out-transitions that receive OnLoad end by calling OnDoneDeactive.
        OnLoad += OnDoneDeactive;
        OnStadiumInput += TurnOnStadiumInput;

        TeamPage.SetActive(false);
        StadiumPage.SetActive(false);
        MainMenuPage.SetActive(false);

        // With MAIN saved, for example after the reboot path in Blinking, touch-to-play is
        // skipped: Load(MAIN) with NextPage still NONE goes through DeactiveUi's 0.1 s fallback,
        // then OnDoneDeactive shows the main page.
        if (GameDataManager.Instance.GameData.CurrentMenuPage == MenuPage.MAIN)
        {
            Load(MenuPage.MAIN);
        }
        else
        {
            // NextPage is set directly rather than through Load, so PreviousPage stays NONE and
            // Delay runs OnDoneDeactive after 0.5 s to show the touch-to-play screen.
            NextPage = MenuPage.TOUCH_TO_PLAY;
            StartCoroutine(Delay(0.5f));
        }
    }

    /// <summary>
    /// Shows the touch-to-play screen named by NextPage, then loads audio resources and starts the
    /// main menu music; Start uses it only when MAIN isn't saved.
    /// </summary>
    IEnumerator Delay(float time)
    {
        yield return new WaitForSeconds(time);

        OnDoneDeactive();
        GameAudio.Instance.LoadResources();
        GameAudio.Instance.Play(BGM.MainMenu, 0, "InGame");
    }

    public void OnTouchToPlay()
    {
        // already touched: the blinking has sped up, then stopped
        if (blinkSpeed != 1.3f)
            return;

        // Speeding the pulse to 33 alpha per second makes the text flicker for the 0.33 s before
        // Blinking stops it.
        blinkSpeed = 33;
        GameAudio.Instance.Play(UISoundEffect.TOUCH_PLAY, 0, GameDataManager.Instance.GameData.AudioChannelUISFX);
        StartCoroutine(Blinking(0.33f));
    }

    /// <summary>
    /// After the flicker delay, hides the text, waits for a cloud pull when one is due, and then
    /// either reloads the scene or moves to the main page.
    /// </summary>
    public IEnumerator Blinking(float time)
    {
        yield return new WaitForSeconds(time);

        blinkSpeed = 0;
        TouchToPlayText.color = Color.clear;

        bool _requireReboot = false;

        // A pull is attempted only when GPGS is enabled, the player didn't sign out voluntarily,
        // and HadSuccessfullyCloudSynced is false.
        bool _hasGPGS = !GameDataManager.Instance.GameData.NoGPGS;
        if (_hasGPGS && !GoogleLoginManager.Instance.WasVoluntarySignOut && !CloudSaveManager.Instance.HadSuccessfullyCloudSynced)
        {
            // isDone ends the wait loop. isProcessing is set once and never cleared, so
            // PullFromRemote is requested on the first pass only, and later passes just yield a
            // frame each until the callback or the error dialog sets isDone.
            bool isDone = false;
            bool isProcessing = false;
            do
            {
                yield return null;

                if (isProcessing)
                    continue;
                isProcessing = true;

                CloudSaveManager.Instance.PullFromRemote(
                   true, 
                   false,
                   (result, requireReboot) =>
                   {
                        // On failure the loop keeps waiting until the player dismisses the error
                        // by its OK button or by back; both close the box and remove the back
                        // event registered just below.
                        if (!result)
                        {
                            MessageEvent e = MessageBox.ShowMessageOk(canvas, "Connection Error", "Failed to establish cloud saving connection!\n\nPlease try again later", ok_event =>
                            {
                                isDone = true;
                                MessageBox.Close(ok_event);
                                Singleton<BackNavigation>.Instance.RemoveEvent();
                            });

                            Singleton<BackNavigation>.Instance.RegisterEvent(() =>
                            {
                                isDone = true;
                                MessageBox.Close(e);
                                Singleton<BackNavigation>.Instance.RemoveEvent();
                            });
                        }
                        else
                        {
                            Singleton<AchievementSystem>.Instance.Refresh();
                            isDone = true;
                        }
                        // Recorded on both outcomes, so the reboot path depends only on what the
                        // callback reports.
                        _requireReboot = requireReboot;
                   }
                );
            }
            while (!isDone);
        }

        // The reboot reloads the MainMenu scene with MAIN saved, so Start takes its Load(MAIN)
        // path and touch-to-play isn't shown again.
        if (_requireReboot)
        {
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.MAIN;
            LoadingManager.Instance.LoadLevel("MainMenu", 0f);
            yield break;
        }

        // NextPage is set without Load, so PreviousPage and isTransitioning are left as they were;
        // the touch-to-play container is hidden here rather than by OnDoneDeactive's previous-page
        // branch, and AddRegisterPage clears isTransitioning when the main in-transition ends.
        NextPage = MenuPage.MAIN;
        TouchToPlayText.transform.parent.gameObject.SetActive(false);
        OnDoneDeactive();
    }

    /// <summary>
    /// Starts team selection for player 1 and lets the coin bar move with the UI.
    /// </summary>
    public void OnPlay()
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, GameDataManager.Instance.GameData.AudioChannelUISFX);
        TeamSelect.playerSlot = PlayerSlot.PLAYER_1;
        Load(MenuPage.TEAM);
        CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Dynamic);
    }

    /// <summary>
    /// This route and OnInventory both end in OnDoneDeactive loading InventoryScene.
    /// </summary>
    public void OnSlotMechine()
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, GameDataManager.Instance.GameData.AudioChannelUISFX);
        Load(MenuPage.SLOT_MECHINE);
    }

    /// <summary>
    /// Opens the achievement view on the canvas; the callback given to it opens the settings
    /// overlay.
    /// </summary>
    public void OnAchievement()
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, GameDataManager.Instance.GameData.AudioChannelUISFX);

        AchievementSystem.Instance.ShowAchievement(canvas, () =>
        {
            OnSetting();
        });
    }

    public void OnInventory()
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, GameDataManager.Instance.GameData.AudioChannelUISFX);
        Load(MenuPage.INVENTORY_MENU);
    }

    /// <summary>
    /// Starts a transition: hides the page NextPage still names, then shifts it into PreviousPage
    /// and stores the target. The order matters because DeactiveUi needs the old page, while
    /// OnDoneDeactive, which runs later from a callback or coroutine, reads the updated pair.
    /// Example: on the main page, Load(TEAM) plays MAIN's out-transition, then PreviousPage = MAIN
    /// and NextPage = TEAM.
    /// </summary>
    public void Load(MenuPage _NextPage)
    {
        isTransitioning = true;
        DeactiveUi(NextPage);
        PreviousPage = NextPage;
        NextPage = _NextPage;
    }

    /// <summary>
    /// Plays the out-transition for the given page and arranges for OnDoneDeactive to follow. For
    /// MAIN, STADIUM, TEAM, EFFECT and GAME_ROUND, OnLoad goes to ActivateUI for one element and
    /// then to RemoveOnCompleteTransition for the same element; any other page, NONE and
    /// TOUCH_TO_PLAY included, gets a 0.1 s coroutine instead.
    /// </summary>
    void DeactiveUi(MenuPage _currentPage)
    {
        // CurrentPage stays NONE until ActiveUi, so Update's branches are idle during the swap.
        CurrentPage = MenuPage.NONE;

        if (_currentPage == MenuPage.MAIN)
        {
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.1f, GameDataManager.Instance.GameData.AudioChannelUISFX);

            // Animation OUT
            rollSpikeLogoAnimation.TransitionOut();

            uiSystem.ActivateUI(false, null, "PlayButton");
            uiSystem.ActivateUI(false, null, "InventoryButton");
            uiSystem.ActivateUI(false, OnLoad, "LuckyDrawButton");
            uiSystem.ActivateUI(false, null, "AchievementButton");
            uiSystem.ActivateUI(false, null, "TutorialButton");
            uiSystem.ActivateUI(false, null, "SettingButton");
            uiSystem.ActivateUI(false, null, "FacebookButton");
            uiSystem.ActivateUI(false, null, "ExitButton");

            // The coin bar switches to dynamic 0.5 s into the main page's exit.
            LeanTween.delayedCall(0.5f, OnExitMainUIEvents);

            uiSystem.RemoveOnCompleteTransition(OnLoad, "LuckyDrawButton");
        }
        else if (_currentPage == MenuPage.STADIUM)

        {
            uiSystem.ActivateUI(false, OnLoad, "StadiumOut");
            uiSystem.ActivateUI(false, null, "StadiumButton");
            uiSystem.ActivateUI(false, null, "StadiumTitle");
            // Scrolling is disabled on the outgoing page; AddRegisterPage or SwitchOnInput turns
            // it back on when the page is entered again.
            StadiumSelect.uiScrolling.Interactable = false;
            uiSystem.RemoveOnCompleteTransition(OnLoad, "StadiumOut");

            // The preview's grandparent shrinks to zero in 0.33 s; ActiveUi zeroes it again and
            // scales it back to 1 on entry.
            LeanTween.scale(StadiumSelect.StadiumPreview.gameObject.transform.parent.transform.parent.gameObject.GetComponent<RectTransform>(), Vector3.zero, 0.33f).setEase(LeanTweenType.easeInOutCubic);
        }
        else if (_currentPage == MenuPage.TEAM)
        {
            uiSystem.ActivateUI(false, OnLoad, "TeamOut");
            uiSystem.ActivateUI(false, null, "TeamButton");
            uiSystem.ActivateUI(false, null, "InfoStats");
            uiSystem.ActivateUI(false, null, "TeamTitle");
            TeamSelect.uiScrolling.Interactable = false;
            uiSystem.RemoveOnCompleteTransition(OnLoad, "TeamOut");

            // The preview and its first child fade to transparent; ActiveUi fades both back in.
            LeanTween.alpha(TeamSelect.TeamPreview.gameObject.GetComponent<RectTransform>(), 0, 0.33f).setEase(LeanTweenType.easeInCubic);
            LeanTween.alpha(TeamSelect.TeamPreview.transform.GetChild(0).gameObject.GetComponent<RectTransform>(), 0, 0.33f).setEase(LeanTweenType.easeInCubic);
        }
        else if (_currentPage == MenuPage.EFFECT)
        {
            uiSystem.ActivateUI(false, OnLoad, "EffectOut");
            uiSystem.ActivateUI(false, null, "EffectButton");
            uiSystem.ActivateUI(false, null, "EffectTitle");
            EffectSelect.uiScrolling.Interactable = false;
            uiSystem.RemoveOnCompleteTransition(OnLoad, "EffectOut");

            // The showcase effect is switched off once the preview has shrunk, and OnDoneDeactive
            // switches it off again when the page is hidden.
            LeanTween.scale(EffectSelect.Preview.gameObject.GetComponent<RectTransform>(), Vector3.zero, 0.33f).setEase(LeanTweenType.easeInOutCubic).onComplete += () =>
            {
                EffectSelect.showCaseEffect.isOn = false;
            };
        }
        else if (_currentPage == MenuPage.GAME_ROUND)
        {
            uiSystem.ActivateUI(false, OnLoad, "GameRoundButton");
            uiSystem.ActivateUI(false, null, "GameRoundTitle");
            uiSystem.RemoveOnCompleteTransition(OnLoad, "GameRoundButton");

            // The round menu shrinks after a 0.15 s delay; ActiveUi resets it to zero before
            // scaling it up.
            LeanTween.scale(GameRoundMenu, Vector3.zero, 0.33f).setEase(LeanTweenType.easeInOutCubic).setDelay(0.15f);
        }
        else
        {
            StartCoroutine(WaitOnDoneDeactive(0.1f));
        }
    }

    /// <summary>
    /// Fallback for pages without an out-animation: calls OnDoneDeactive after the given seconds.
    /// </summary>
    IEnumerator WaitOnDoneDeactive(float waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);
        OnDoneDeactive();
    }

    /// <summary>
    /// Swaps pages in two steps: tears down PreviousPage, then brings up NextPage, saves it in the
    /// shared game data and calls ActiveUi. A selection page is reset only when its needReset flag
    /// is set, and the team, stadium and effect flags are cleared afterwards. The left page's back
    /// event is removed only when the swap came from a back press.
    /// </summary>
    void OnDoneDeactive()
    {
        if (PreviousPage == MenuPage.MAIN)
        {
            MainMenuPage.SetActive(false);
        }
        else if (PreviousPage == MenuPage.STADIUM)
        {
            if (StadiumSelect.needReset)
            {
                StadiumSelect.Reset();
            }

            StadiumSelect.needReset = false;
            StadiumPage.SetActive(false);

            if (isBackButton == true)
                Singleton<BackNavigation>.Instance.RemoveEvent();
        }
        else if (PreviousPage == MenuPage.TEAM)
        {
            if (TeamSelect.needReset)
            {
                TeamSelect.Reset();
            }

            TeamSelect.needReset = false;
            TeamPage.SetActive(false);

            if (isBackButton == true)
                Singleton<BackNavigation>.Instance.RemoveEvent();
        }
        else if (PreviousPage == MenuPage.TOUCH_TO_PLAY)
        {
            // Runs only when PreviousPage is TOUCH_TO_PLAY; Blinking hides the container itself.
            TouchToPlayText.transform.parent.gameObject.SetActive(false);
        }
        else if (PreviousPage == MenuPage.EFFECT)
        {
            if (EffectSelect.needReset)
            {
                EffectSelect.Reset();
            }

            EffectSelect.needReset = false;
            EffectPage.SetActive(false);
            EffectShowRoom.SetActive(false);
            EffectSelect.showCaseEffect.isOn = false;

            if (isBackButton == true)
                Singleton<BackNavigation>.Instance.RemoveEvent();
        }
        else if (PreviousPage == MenuPage.GAME_ROUND)
        {
            if (GameRoundSelect.needReset)
            {
                GameRoundSelect.Reset();
            }

            GameRoundPage.SetActive(false);

            if (isBackButton == true)
                Singleton<BackNavigation>.Instance.RemoveEvent();
        }

        if (NextPage == MenuPage.MAIN)
        {
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.MAIN;
            MainMenuPage.SetActive(true);
        }
        else if (NextPage == MenuPage.STADIUM)
        {
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.STADIUM;
            StadiumPage.SetActive(true);
        }
        else if (NextPage == MenuPage.TEAM)
        {
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.TEAM;
            TeamPage.SetActive(true);
        }
        else if (NextPage == MenuPage.TOUCH_TO_PLAY)
        {
            // The container appears now and its text 0.5 s later through TouchToPlayDelay.
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.TOUCH_TO_PLAY;
            TouchToPlayText.transform.parent.gameObject.SetActive(true);
            TouchToPlayText.gameObject.SetActive(false);

            StartCoroutine(TouchToPlayDelay(0.5f));
        }
        else if (NextPage == MenuPage.EFFECT)
        {
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.EFFECT;
            EffectPage.SetActive(true);
            EffectShowRoom.SetActive(true);
        }
        else if (NextPage == MenuPage.SLOT_MECHINE)
        {
            // Back delegates are cleared before InventoryScene is loaded, as on the inventory
            // branch below.
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.SLOT_MECHINE;

            Singleton<BackNavigation>.Instance.ClearDelegate();
            LoadingManager.Instance.LoadLevel("InventoryScene", 0.8f);
        }
        else if (NextPage == MenuPage.INVENTORY_MENU)
        {
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.INVENTORY_MENU;

            Singleton<BackNavigation>.Instance.ClearDelegate();
            LoadingManager.Instance.LoadLevel("InventoryScene", 0.8f);
        }
        else if (NextPage == MenuPage.GAME_ROUND)
        {
            GameRoundPage.SetActive(true);
        }

        // Called even when NextPage is NONE or a scene is loading; ActiveUi then only copies
        // NextPage into CurrentPage.
        ActiveUi();
    }

    /// <summary>
    /// The four page back handlers share one pattern: they act only when no back press is pending
    /// and no transition is running, set isBackButton, and leave the rest to the selection's
    /// OnBack.
    /// </summary>
    void StadiumBack()
    {
        if (isBackButton == false && !isTransitioning)
        {
            isBackButton = true;
            StadiumSelect.OnBack();
        }
    }

    void TeamBack()
    {
        if (isBackButton == false && !isTransitioning)
        {
            isBackButton = true;
            TeamSelect.OnBack();
        }
    }

    /// <summary>
    /// Closes the settings overlay and removes the back event OnSetting registered.
    /// </summary>
    void SettingBack()
    {
        SettingPage.gameObject.SetActive(false);

        Singleton<BackNavigation>.Instance.RemoveEvent();
    }

    /// <summary>
    /// Back on the main page asks for exit confirmation unless a transition or back press is
    /// pending.
    /// </summary>
    void MainMenuBack()
    {
        if (isBackButton == false && !isTransitioning)
        {
            GameFramework.Instance.ConfirmExit();
        }
    }

    void EffectBack()
    {
        if (isBackButton == false && !isTransitioning)
        {
            isBackButton = true;
            EffectSelect.OnBack();
        }
    }

    void GameRoundBack()
    {
        if (isBackButton == false && !isTransitioning)
        {
            isBackButton = true;

            GameRoundSelect.OnBack();
        }
    }

    /// <summary>
    /// Reached through onActived at the end of an in-transition. Arriving forward, it enables the
    /// page's scrolling and registers its back handler; arriving by back, it only clears
    /// isBackButton, so no second handler is registered. Either way isTransitioning ends here,
    /// reopening back presses. MAIN and TOUCH_TO_PLAY register nothing here; the main page relies
    /// on the handler from Start.
    /// </summary>
    private void AddRegisterPage()
    {
        if (!isBackButton)
        {
            if (CurrentPage == MenuPage.TEAM)
            {
                TeamSelect.uiScrolling.Interactable = true;

                Singleton<BackNavigation>.Instance.RegisterEvent(() =>
                {
                    TeamBack();
                });
            }
            else if (CurrentPage == MenuPage.STADIUM)
            {
                StadiumSelect.uiScrolling.Interactable = true;

                Singleton<BackNavigation>.Instance.RegisterEvent(() =>
                {
                    StadiumBack();
                });
            }
            else if (CurrentPage == MenuPage.EFFECT)
            {
                EffectSelect.uiScrolling.Interactable = true;

                Singleton<BackNavigation>.Instance.RegisterEvent(() =>
                {
                    EffectBack();
                });
            }
            else if (CurrentPage == MenuPage.GAME_ROUND)
            {
                Singleton<BackNavigation>.Instance.RegisterEvent(() =>
                {
                    GameRoundBack();
                });
            }
        }
        else
        {
            isBackButton = false;
        }

        isTransitioning = false;
    }

    /// <summary>
    /// Shows the touch-to-play text the given seconds after its container appears.
    /// </summary>
    IEnumerator TouchToPlayDelay(float waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);
        TouchToPlayText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Plays the in-transition for NextPage and makes it current; onActived is handed to one
    /// element per page so AddRegisterPage follows the transition.
    /// </summary>
    void ActiveUi()
    {
        CurrentPage = NextPage;

        if (NextPage == MenuPage.MAIN)
        {
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, GameDataManager.Instance.GameData.AudioChannelUISFX);

            // Animation IN
            rollSpikeLogoAnimation.TransitionIn();

            uiSystem.ActivateUI(true, null, "PlayButton");
            uiSystem.ActivateUI(true, null, "InventoryButton");
            uiSystem.ActivateUI(true, null, "LuckyDrawButton");
            uiSystem.ActivateUI(true, null, "AchievementButton");
            uiSystem.ActivateUI(true, null, "TutorialButton");
            uiSystem.ActivateUI(true, null, "SettingButton");
            uiSystem.ActivateUI(true, onActived, "FacebookButton");
            uiSystem.ActivateUI(true, null, "ExitButton");
			
            uiSystem.RemoveOnCompleteTransition(onActived, "FacebookButton");

            LeanTween.delayedCall(0.5f, OnEnterMainUIEvents);
        }
        else if (NextPage == MenuPage.STADIUM)
        {
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.75f, GameDataManager.Instance.GameData.AudioChannelUISFX);

            uiSystem.ActivateUI(true, null, "StadiumIn");
            uiSystem.ActivateUI(true, null, "StadiumTitle");
            uiSystem.ActivateUI(true, onActived, "StadiumButton");
            uiSystem.RemoveOnCompleteTransition(onActived, "StadiumButton");

            // A 1 s timer turns scrolling on except when arriving from the page before this one in
            // forward order (TEAM here, MAIN for TEAM, STADIUM for EFFECT); on those arrivals
            // AddRegisterPage enables it instead.
            if (PreviousPage != MenuPage.TEAM)
            {
                StartCoroutine(SwitchOnInput(StadiumSelect.uiScrolling, 1f));
            }

            // Reset to zero so the preview grows from nothing, starting 1 s in and taking 0.5 s.
            StadiumSelect.StadiumPreview.gameObject.transform.parent.transform.parent.transform.localScale = Vector3.zero;

            LeanTween.scale(StadiumSelect.StadiumPreview.gameObject.transform.parent.transform.parent.gameObject.GetComponent<RectTransform>(), new Vector3(1, 1, 1), 0.50f).setEase(LeanTweenType.easeInOutCubic).setDelay(1.0f);
        }
        else if (NextPage == MenuPage.TEAM)
        {
            // Refreshes the team selection for the stored player slot, PLAYER_1 when entered
            // through OnPlay.
            TeamSelect.Switch(TeamSelect.playerSlot);
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.75f, GameDataManager.Instance.GameData.AudioChannelUISFX);

            uiSystem.ActivateUI(true, null, "TeamIn");
            uiSystem.ActivateUI(true, onActived, "TeamButton");
            uiSystem.ActivateUI(true, null, "InfoStats");
            uiSystem.ActivateUI(true, null, "TeamTitle");
            uiSystem.RemoveOnCompleteTransition(onActived, "TeamButton");

            if (PreviousPage != MenuPage.MAIN)
            {
                StartCoroutine(SwitchOnInput(TeamSelect.uiScrolling, 1f));
            }

            // The preview's alpha is set to 0 so its fade starts from transparent; its first child
            // starts from the alpha left by DeactiveUi.
            TeamSelect.TeamPreview.color = new Color(TeamSelect.TeamPreview.color.r, TeamSelect.TeamPreview.color.g, TeamSelect.TeamPreview.color.b, 0);
            LeanTween.alpha(TeamSelect.TeamPreview.gameObject.GetComponent<RectTransform>(), 1, 0.33f).setEase(LeanTweenType.easeInCubic).setDelay(1.0f);
            LeanTween.alpha(TeamSelect.TeamPreview.transform.GetChild(0).gameObject.GetComponent<RectTransform>(), 1, 0.33f).setEase(LeanTweenType.easeInCubic).setDelay(1.0f);
        }
        else if (NextPage == MenuPage.EFFECT)
        {
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.75f, GameDataManager.Instance.GameData.AudioChannelUISFX);

            uiSystem.ActivateUI(true, null, "EffectIn");
            uiSystem.ActivateUI(true, null, "EffectTitle");
            uiSystem.ActivateUI(true, onActived, "EffectButton");
            uiSystem.RemoveOnCompleteTransition(onActived, "EffectButton");

            if (PreviousPage != MenuPage.STADIUM)
            {
                StartCoroutine(SwitchOnInput(EffectSelect.uiScrolling, 1f));
            }

            EffectSelect.Preview.gameObject.transform.localScale = Vector3.zero;

            // The showcase ball is reset while the preview is hidden and resumes only when the
            // scale-in completes.
            EffectSelect.showCaseEffect.ResetBall();

            LeanTween.scale(EffectSelect.Preview.gameObject.GetComponent<RectTransform>(), new Vector3(1, 1, 1), 0.50f).setEase(LeanTweenType.easeInOutCubic).setDelay(1.0f).onComplete += () =>
            {
                EffectSelect.showCaseEffect.isOn = true;
            };
        }
        else if (NextPage == MenuPage.GAME_ROUND)
        {
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.75f, GameDataManager.Instance.GameData.AudioChannelUISFX);

            uiSystem.ActivateUI(true, null, "GameRoundTitle");
            uiSystem.ActivateUI(true, onActived, "GameRoundButton");
            uiSystem.RemoveOnCompleteTransition(onActived, "GameRoundButton");

            // Zeroed so the menu grows to full size over 0.5 s after a 0.5 s delay.
            GameRoundMenu.localScale = Vector3.zero;

            LeanTween.scale(GameRoundMenu, new Vector3(1, 1, 1), 0.50f).setEase(LeanTweenType.easeInOutCubic).setDelay(0.5f);
        }
    }

    /// <summary>
    /// Enables the given scroller after the given seconds.
    /// </summary>
    IEnumerator SwitchOnInput(UiScrolling ui, float waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);
        ui.Interactable = true;
    }

    /// <summary>
    /// Enables stadium scrolling; bound to OnStadiumInput in Start.
    /// </summary>
    void TurnOnStadiumInput()
    {
        StadiumSelect.uiScrolling.Interactable = true;
    }

    /// <summary>
    /// Leaves for the game: logs the chosen team, stadium, effect package and round mode with the
    /// seconds spent on each page, starts the current page's out-transition, copies the selections
    /// into the shared game data and loads GameScene.
    /// </summary>
    public void onLoadGameScene()
    {
        StatisticsManager.Instance.LogMenuEvent(AnalyticsMenuEvent.CharacterSelection, TeamSelect.GetTeam1.TeamID);
        StatisticsManager.Instance.LogMenuEvent(AnalyticsMenuEvent.CharacterSelection, TimeSpanOnTeam);

        StatisticsManager.Instance.LogMenuEvent(AnalyticsMenuEvent.StadiumSelection, StadiumSelect.getStadium.StadiumID);
        StatisticsManager.Instance.LogMenuEvent(AnalyticsMenuEvent.StadiumSelection, TimeSpanOnStadium);

        StatisticsManager.Instance.LogMenuEvent(AnalyticsMenuEvent.BallEffectSelection, EffectSelect.getEffectPackages.ID);
        StatisticsManager.Instance.LogMenuEvent(AnalyticsMenuEvent.BallEffectSelection, TimeSpanOnBallEffect);

        StatisticsManager.Instance.LogMenuEvent(AnalyticsMenuEvent.GameRoundModeSelection, GameRoundSelect.GetRound.ToString());
        StatisticsManager.Instance.LogMenuEvent(AnalyticsMenuEvent.GameRoundModeSelection, TimeSpanOnGameRound);

        AudioManager.Instance.Stop(string.Empty, string.Empty);
        // NextPage is cleared after DeactiveUi, so if OnDoneDeactive still runs it activates no
        // page.
        DeactiveUi(NextPage);
        NextPage = MenuPage.NONE;

        GameDataManager.Instance.GameData.Team1 = TeamSelect.GetTeam1;
        GameDataManager.Instance.GameData.Team2 = TeamSelect.GetTeam2;
        GameDataManager.Instance.GameData.Stadium = StadiumSelect.getStadium;
        GameDataManager.Instance.GameData.EffectPackage1 = EffectSelect.getEffectPackages;
        // Player two's effect package isn't picked in the menu; it is looked up in the effect
        // database by team 2's EffectID.
        GameDataManager.Instance.GameData.EffectPackage2 = dataBaseManager.EffectDatabase.GetPackage(TeamSelect.GetTeam2.EffectID);
        GameDataManager.Instance.GameData.GameRoundMode = GameRoundSelect.GetRound;
        GameDataManager.Instance.GameData.GamePlayMode = GamePlayMode.INGAME;

        // All back events and delegates are cleared before the scene load.
        Singleton<BackNavigation>.Instance.Clear();
        Singleton<BackNavigation>.Instance.ClearDelegate();
        LoadingManager.Instance.LoadLevel("GameScene", 0.8f);
    }

    /// <summary>
    /// Starts the tutorial in GameScene with the same teardown as onLoadGameScene, but CurrentPage
    /// is cleared too, tutorial mode is saved and no selections are copied.
    /// </summary>
    public void OnTutorial()
    {
        Singleton<BackNavigation>.Instance.Clear();
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, "UISFX");
        DeactiveUi(NextPage);
        NextPage = MenuPage.NONE;
        CurrentPage = MenuPage.NONE;

        GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.TUTORIAL;
        GameDataManager.Instance.GameData.GamePlayMode = GamePlayMode.TUTORIAL;

        AudioManager.Instance.Stop(string.Empty, string.Empty);

        Singleton<BackNavigation>.Instance.ClearDelegate();
        LoadingManager.Instance.LoadLevel("GameScene", 0.8f);
    }

    /// <summary>
    /// Opens the settings overlay, popping its panel from zero to full size in 0.15 s; back closes
    /// it through SettingBack.
    /// </summary>
    public void OnSetting()
    {
        Singleton<BackNavigation>.Instance.RegisterEvent(() =>
        {
            SettingBack();
        });

        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, "UISFX");

        SettingPage.gameObject.SetActive(true);

        Setting.localScale = Vector3.zero;

        LeanTween.scale(Setting, new Vector3(1, 1, 1), 0.15f).setEase(LeanTweenType.easeInOutCubic);
    }

    /// <summary>
    /// Exit button: plays the back sound and asks for confirmation.
    /// </summary>
    public void OnExit()
    {
        GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0, GameDataManager.Instance.GameData.AudioChannelUISFX);

        GameFramework.Instance.ConfirmExit();
    }

    /// <summary>
    /// Per-frame work keyed on CurrentPage, which is NONE during transitions, so no branch runs
    /// then.
    /// </summary>
    private void Update()
    {
        if (CurrentPage == MenuPage.MAIN)
        {
            TimeSpanOnTeam = 0;
            TimeSpanOnStadium = 0;
            TimeSpanOnBallEffect = 0;
            TimeSpanOnGameRound = 0;
        }
        else if (CurrentPage == MenuPage.TEAM)
        {
            TimeSpanOnTeam += Time.deltaTime;
        }
        else if (CurrentPage == MenuPage.STADIUM)
        {
            TimeSpanOnStadium += Time.deltaTime;
        }
        else if (CurrentPage == MenuPage.EFFECT)
        {
            TimeSpanOnBallEffect += Time.deltaTime;
        }
        else if (CurrentPage == MenuPage.GAME_ROUND)
        {
            TimeSpanOnGameRound += Time.deltaTime;
        }
        else if (CurrentPage == MenuPage.TOUCH_TO_PLAY)
        {
            // Fade
            fadingTime += Time.deltaTime;

            // Alpha bounces between 0 and 1: reaching 1 starts the fade out, reaching 0 the fade
            // in. At blinkSpeed 1.3 and 60 fps each frame moves alpha by about 0.022.
            if (TouchToPlayText.color.a >= 1.0f)
            {
                fading = true;
            }
            else if (TouchToPlayText.color.a <= 0.0f)
            {
                fading = false;
            }

            // Fade In && Fade Out
            if (fading == true)
            {
                TouchToPlayText.color -= new Color(0, 0, 0, Time.deltaTime * blinkSpeed);
            }
            else
            {
                TouchToPlayText.color += new Color(0, 0, 0, Time.deltaTime * blinkSpeed);
            }
        }
    }

    /// <summary>
    /// Runs 0.5 s after the main page's in-transition starts; schedules the conditional event check
    /// 0.7 s later, 1.2 s in total, and pins the coin bar as static.
    /// </summary>
    void OnEnterMainUIEvents()
    {
        // Conditional Event
        LeanTween.delayedCall(0.7f, conditionalEventManager.DoCheck);

        CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Static);
    }

    /// <summary>
    /// Runs 0.5 s after the main page's out-transition starts.
    /// </summary>
    void OnExitMainUIEvents()
    {
        // Force unpin Coin Bar
        CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Dynamic);
    }

}
