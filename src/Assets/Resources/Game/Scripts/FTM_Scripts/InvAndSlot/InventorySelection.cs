/*
 * Drives the inventory screen's three tabs: team, stadium and effect galleries at index 0, 1 and 2
 * of InventoryMenu, MenuButtonList and MenuHeighlight. SetMainButton shifts the tab history,
 * rescales and highlights the chosen tab button, and on a later change plays a scroll-out
 * transition through uiSystem. When that finishes, OnDoneDeactive swaps the visible panel,
 * refreshes that gallery and scrolls back in, and ButtonList is re-enabled shortly afterwards.
 * OnPage turns gallery scrolling off while back navigation reports a page other than the one first
 * recorded, and OnGallery hands the shown tab's main item to invAndSlotMenu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Galretix.Framework.Util;

public class InventorySelection : MonoBehaviour
{
    public List<GameObject> MenuButtonList;
    public Vector3 SelectedSize;
    public Vector3 NonSelectedSize;
    public List<GameObject> InventoryMenu;
    public List<GameObject> MenuHeighlight;
    public List<Button> ButtonList;

    public TeamGallery teamGallery;
    public StadiumGallery StadiumGallery;
    public EffectGallery EffectGallery;

    public UISystemController uiSystem;
    /// <summary>
    /// Bound to OnDoneDeactive. The same delegate instance is handed to both ActivateUI and
    /// RemoveOnCompleteTransition in DeactiveUi.
    /// </summary>
    Action OnLoad;
    bool isTransitioning = false;
    /// <summary>
    /// Tab history: NextPage is the tab shown or being moved to, CurrentPage the tab before it, and
    /// PreviousPage the one before that. -1 means no tab yet.
    /// </summary>
    int CurrentPage = -1;
    int NextPage = -1;
    int PreviousPage;
    /// <summary>
    /// Time.time before which OnGallery ignores presses; each accepted press moves it one second
    /// ahead.
    /// </summary>
    private float AntiSpamTimer = 0;
    /// <summary>
    /// -1 means unset; OnPage stores the first back-navigation page number it receives while this
    /// object is active.
    /// </summary>
    public int pageNumber = -1;

    public int PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            pageNumber = value;
        }
    }
    

    public RectTransform TotalUnlock;
    public Text TotalUnlockText;

    [SerializeField]
    UnlockSystem unlockSystem;

    public InvAndSlotMenu invAndSlotMenu;

    public void Initialization()
    {
        OnLoad = OnDoneDeactive;
        // Panels 1 and 2 start hidden, so only the team panel shows. SetMainButton(0) then
        // highlights its tab without a transition, because CurrentPage is still -1.
        InventoryMenu[1].SetActive(false);
        InventoryMenu[2].SetActive(false);
        SetMainButton(0);

        teamGallery.Initialization();
        StadiumGallery.Initialization();
        EffectGallery.Initialization();

        Singleton<BackNavigation>.Instance.onUpdate += OnPage;

        // This second call does nothing, since NextPage is already 0.
        SetMainButton(0);
        teamGallery.CheckCurrentMain();
    }

    /// <summary>
    /// Nothing happens while the object is inactive. The first page number seen becomes this
    /// screen's page; after that, scrolling in all three galleries is on only when the reported
    /// page matches it. Example: with 2 recorded, a report of 3 disables scrolling and a later
    /// report of 2 enables it again.
    /// </summary>
    public void OnPage(int _pageNumber)
    {
        if (gameObject.activeSelf)
        {
            if (PageNumber < 0)
            {
                PageNumber = _pageNumber;
            }
            else if (PageNumber != _pageNumber)
            {
                teamGallery.uiScrolling.Interactable = false;
                StadiumGallery.uiScrolling.Interactable = false;
                EffectGallery.uiScrolling.Interactable = false;
            }
            else if (PageNumber == _pageNumber)
            {
                teamGallery.uiScrolling.Interactable = true;
                StadiumGallery.uiScrolling.Interactable = true;
                EffectGallery.uiScrolling.Interactable = true;
            }
        }
    }
    /// <summary>
    /// Selecting the tab already shown does nothing. Example after Initialization (PreviousPage -1,
    /// CurrentPage -1, NextPage 0): SetMainButton(2) gives PreviousPage -1, CurrentPage 0 and
    /// NextPage 2. Tab 0 shrinks and loses its highlight, tab 2 grows and is highlighted, and the
    /// panel swap starts.
    /// </summary>
    public void SetMainButton(int index)
    {
        if (index != NextPage)
        {
            PreviousPage = CurrentPage;
            CurrentPage = NextPage;
            NextPage = index;

            if (CurrentPage != -1)
            {
                MenuHeighlight[CurrentPage].SetActive(false);
            }
            if (CurrentPage != -1)
            {
                MenuButtonList[CurrentPage].transform.localScale = NonSelectedSize;
            }
            
            MenuButtonList[NextPage].transform.localScale = SelectedSize;
            MenuHeighlight[NextPage].SetActive(true);

            if (CurrentPage != -1)
            {
                // The swap starts, and every tab button stays disabled until WaitOnActive calls
                // Reactive after the scroll-in. This blocks a second switch from starting
                // mid-transition.
                Load();

                foreach (Button button in ButtonList)
                {
                    button.interactable = false;
                }
            }
        }
    }
    public void TransitionInTC(float _delay = 0)
    {
        // The counter panel snaps to y 0, then slides to y -65 over one second after _delay, and
        // its text is refreshed.
        TotalUnlock.anchoredPosition = new Vector2(-90, 0);
        LeanTween.move(TotalUnlock, new Vector2(-90, -65), 1f).setDelay(_delay).setEase(LeanTweenType.easeInOutCubic);
        UpdateTotalCompletion();
    }
    public void TransitionOutTC(float _delay = 0)
    {
        LeanTween.move(TotalUnlock, new Vector2(-90, 0), 1f).setDelay(_delay).setEase(LeanTweenType.easeInOutCubic);
    }
    public void UpdateTotalCompletion()
    {
        // Shows unlocked items over total items, for example "12/40".
        TotalUnlockText.text = "" + Singleton<GameDataManager>.Instance.GameProgress.TotalUnlockItems + "/" + Singleton<GameDataManager>.Instance.GameProgress.TotalItems;
    }

    /// <summary>
    /// All three galleries are reset, but only the tab currently in NextPage re-checks its main
    /// slot.
    /// </summary>
    public void OnRefresh()
    {
        StadiumGallery.Reset();
        EffectGallery.Reset();
        teamGallery.Reset();

        UpdateTotalCompletion();

        if (NextPage == 0)
        {
            teamGallery.CheckCurrentMain();
        }
        else if (NextPage == 1)
        {
            StadiumGallery.CheckCurrentMain();
        }
        else if (NextPage == 2)
        {
            EffectGallery.CheckCurrentMain();
        }
    }

    public void OnGallery()
    {
        // Accepts at most one press per second. The counter slides out, and the main slot item of
        // the tab in NextPage goes to invAndSlotMenu with the matching PuzzleType.
        if (Time.time > AntiSpamTimer)
        {
            TransitionOutTC();
            AntiSpamTimer = Time.time + 1f;
            if (NextPage == 0)
            {
                invAndSlotMenu.OnGallery(teamGallery.GetMainSlotItemData(), PuzzleType.TEAM);
            }
            else if (NextPage == 1)
            {
                invAndSlotMenu.OnGallery(StadiumGallery.GetMainSlotItemData(), PuzzleType.STADIUM);
            }
            else if (NextPage == 2)
            {
                invAndSlotMenu.OnGallery(EffectGallery.GetMainSlotItemData(), PuzzleType.EFFECT);
            }
        }   
    }

    public void Reactive()
    {
        foreach (Button button in ButtonList)
        {
            button.interactable = true;
        }
    }

    public void Load()
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0.1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        isTransitioning = true;
        DeactiveUi();
    }

    void DeactiveUi()
    {
        // OnLoad is the completion callback of the ScrollingOut group, so OnDoneDeactive runs once
        // the tabs have scrolled out.
        uiSystem.ActivateUI(false, OnLoad, "ScrollingOut");
        uiSystem.RemoveOnCompleteTransition(OnLoad, "ScrollingOut");

        GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
    }
    /// <summary>
    /// Used after the scroll-in to re-enable the tab buttons once waitingTime seconds have passed.
    /// </summary>
    IEnumerator WaitOnActive(float waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);
        Reactive();
    }

    /// <summary>
    /// CurrentPage holds the tab being left and NextPage the tab chosen. The old panel is hidden,
    /// the new one is shown and its gallery re-checks its main slot, and then the scroll-in starts.
    /// </summary>
    void OnDoneDeactive()
    {
        if (CurrentPage != -1)
        {
            InventoryMenu[CurrentPage].SetActive(false);
        }
        
        InventoryMenu[NextPage].SetActive(true);

        if (NextPage == 0)
        {
            teamGallery.CheckCurrentMain();
        }
        else if (NextPage == 1)
        {
            StadiumGallery.CheckCurrentMain();
        }
        else if (NextPage == 2)
        {
            EffectGallery.CheckCurrentMain();
        }

        ActiveUi();
    }
    void ActiveUi()
    {
        // No completion callback is given, so the buttons come back after a fixed 0.25 s, whatever
        // the animation's length.
        uiSystem.ActivateUI(true, null, "ScrollingIn");
        uiSystem.RemoveOnCompleteTransition(null, "ScrollingIn");
        StartCoroutine(WaitOnActive(.25f));

        GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.35f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
    }
}
