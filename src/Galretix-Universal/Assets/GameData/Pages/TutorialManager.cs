/*
 * Runs the tutorial scene. On Start it loads audio resources, reads the tutorial database through
 * a temporary DatabaseManager component and opens the selection page. SetTutorialToLoad picks a
 * tutorial and starts the Show coroutine, which animates from one page to the other and only then
 * records the new activeMenu and redraws the slide. While the content page is open, the previous
 * and next handlers move a clamped page index, and InvalidateView reloads the slide and shows or
 * hides the arrow buttons based on that index and the tutorial's item count. Back goes from the
 * content page to the selection page, or from the selection page to the main menu scene.
 */
#region

using System.Collections;
using Galretix.Framework.Util;
using UnityEngine;

#endregion

public class TutorialManager : MonoBehaviour
{
    private enum Menu
    {
        None,
        Selection,
        Content
    }

    /// <summary>
    /// Starts at 1 and is refreshed from the database on each content redraw, so IncrementPage
    /// clamps against the count from the latest redraw.
    /// </summary>
    private int pageCount = 1;
    private int currentIndex;
    private float viewStartTime;
    private Menu activeMenu;
    private TutorialDataCollection tutorialData;
    /// <summary>
    /// Static, so the chosen id is shared by every TutorialManager instance rather than held per
    /// object.
    /// </summary>
    private static string tutorialToLoad = string.Empty;

    [SerializeField] private TutorialSlideComponent slideComponent;

    [SerializeField] private GameObject prevButton;

    [SerializeField] private GameObject nextButton;

    [SerializeField] private GameObject backButton;

    [SerializeField] private GameObject selectionPage;

    [SerializeField] private GameObject contentPage;

    [SerializeField] private UISystemController UISystemController;

    private void Start()
    {
        GameAudio.Instance.LoadResources();

        Initialize();
    }

    private void Initialize()
    {
        // The component is only needed for loading; the database reference is kept and the
        // component is destroyed right after.
        var databaseManager = gameObject.AddComponent<DatabaseManager>();

        databaseManager.LoadDatabase(DatabaseType.TutorialDatabase);
        tutorialData = databaseManager.TutorialDatabase;

        Destroy(databaseManager);

        UISystemController.ActivateUI(true, null, "TutorialPage");
        // activeMenu is still None here, so Show hides the content page at once instead of playing
        // its out-animation.
        StartCoroutine(Show(Menu.Selection));
    }

    private void HidePreviousButton()
    {
        prevButton.SetActive(false);
    }

    private void HideNextButton()
    {
        nextButton.SetActive(false);
    }

    private void ShowPreviousButton()
    {
        prevButton.SetActive(true);
    }

    private void ShowNextButton()
    {
        nextButton.SetActive(true);
    }

    /// <summary>
    /// Does nothing unless the content page is active. Both arrows are shown first and then hidden
    /// at the ends: with 3 pages, index 0 hides previous and index 2 hides next, and a 1-page
    /// tutorial hides both.
    /// </summary>
    private void InvalidateView()
    {
        if (activeMenu == Menu.Content)
        {
            pageCount = tutorialData.GetItemCount(tutorialToLoad);

            ShowPreviousButton();
            ShowNextButton();

            if (currentIndex <= 0) HidePreviousButton();

            if (currentIndex >= pageCount - 1) HideNextButton();

            var name = tutorialData.GetName(tutorialToLoad);
            var title = tutorialData.GetTitle(tutorialToLoad, currentIndex);
            var image = tutorialData.GetImage(tutorialToLoad, currentIndex);
            var description = tutorialData.GetDescription(tutorialToLoad, currentIndex);

            slideComponent.Load(title, image, description);
        }
    }

    private IEnumerator Show(Menu menu)
    {
        switch (menu)
        {
            case Menu.Content:
                // None means the first display, so the other page is hidden at once; otherwise its
                // out-animation plays and gets half a second before the new page appears.
                if (activeMenu == Menu.None)
                {
                    selectionPage.SetActive(false);
                }
                else
                {
                    UISystemController.ActivateUI(false, null, "SelectionMenu-Out");
                    GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0f,
                        Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);

                    yield return new WaitForSeconds(0.5f);
                }

                contentPage.SetActive(true);
                UISystemController.ActivateUI(true, null, "ContentMenu-In");

                yield return new WaitForSeconds(0.5f);
                GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0f,
                    Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);

                break;
            case Menu.Selection:
                if (activeMenu == Menu.None)
                {
                    contentPage.SetActive(false);
                }
                else
                {
                    UISystemController.ActivateUI(false, null, "ContentMenu-Out");
                    GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0f,
                        Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);

                    yield return new WaitForSeconds(0.5f);
                }

                selectionPage.SetActive(true);
                UISystemController.ActivateUI(true, null, "SelectionMenu-In");

                yield return new WaitForSeconds(0.5f);
                GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0f,
                    Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);

                break;
        }

        // Set only after both transitions finish, so OnClickBack still acts on the old menu while
        // the animation runs.
        activeMenu = menu;

        InvalidateView();
    }

    private void IncrementPage()
    {
        // Example: with pageCount 3, index 1 becomes 2, and index 2 stays 2.
        currentIndex = Mathf.Min(pageCount - 1, currentIndex + 1);
    }

    private void DecrementPage()
    {
        currentIndex = Mathf.Max(0, currentIndex - 1);
    }

    public void OnClickPrevious()
    {
        DecrementPage();
        InvalidateView();
    }

    public void OnClickNext()
    {
        IncrementPage();
        InvalidateView();
    }

    public void OnClickBack()
    {
        // None, the state before the first transition finishes, matches no case and is ignored.
        switch (activeMenu)
        {
            case Menu.Content:
                StartCoroutine(Show(Menu.Selection));
                break;
            case Menu.Selection:
                Singleton<LoadingManager>.Instance.LoadLevel("MainMenu", 0f);
                break;
        }
    }

    public void SetTutorialToLoad(string id)
    {
        tutorialToLoad = id;
        // Each newly chosen tutorial opens at its first page.
        currentIndex = 0;
        viewStartTime = Time.realtimeSinceStartup;
        StartCoroutine(Show(Menu.Content));
    }
}
