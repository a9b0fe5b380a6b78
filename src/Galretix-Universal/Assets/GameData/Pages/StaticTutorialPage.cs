/*
 * Shows a paged tutorial panel whose slides come from a tutorial database, keyed by a fixed
 * tutorial id. Init must run before Show: it loads the data, sizes the page indicator and leaves
 * the panel hidden. Show returns to the first page and routes back navigation to dismissal. Next
 * and Previous move a clamped index, then InvalidateView sets the arrow buttons and reloads the
 * slide.
 */
#region

using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class StaticTutorialPage : MonoBehaviour
{
    private int pageCount = 1;
    private int currentIndex;
    private float viewStartTime;
    private TutorialDataCollection tutorialData;
    private string tutorialToLoad = "001";

    [SerializeField] private TutorialSlideComponent slideComponent;

    [SerializeField] private PageIndicator pageIndicator;

    [SerializeField] private GameObject prevButton;

    [SerializeField] private GameObject nextButton;

    public void Init()
    {
        // The database manager is added only to load the tutorial data and is destroyed once the
        // collection has been read.
        var databaseManager = gameObject.AddComponent<DatabaseManager>();

        databaseManager.LoadDatabase(DatabaseType.TutorialDatabase);
        tutorialData = databaseManager.TutorialDatabase;

        Destroy(databaseManager);

        pageCount = tutorialData.GetItemCount(tutorialToLoad);

        pageIndicator.Initialize(pageCount, currentIndex);

        InvalidateView();

        gameObject.SetActive(false);
    }

    private void InvalidateView()
    {
        // Both arrows are shown first and then hidden at the ends, so a single-page tutorial shows
        // neither.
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

    private void IncrementPage()
    {
        // Clamped to the last page, so with 3 pages, next on index 2 stays at 2.
        currentIndex = Mathf.Min(pageCount - 1, currentIndex + 1);

        pageIndicator.SetPage(currentIndex);
    }

    private void DecrementPage()
    {
        currentIndex = Mathf.Max(0, currentIndex - 1);

        pageIndicator.SetPage(currentIndex);
    }

    private void Reset()
    {
        currentIndex = 0;

        pageIndicator.SetPage(currentIndex);

        InvalidateView();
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

    public void OnClickDismiss()
    {
        // Removes the back-navigation event that Show registered; calling Hide directly leaves it
        // registered.
        Singleton<BackNavigation>.Instance.RemoveEvent();
        Hide();
    }

    public void Show()
    {
        // Unscaled time keeps the logged duration independent of the game's time scale.
        viewStartTime = Time.unscaledTime;

        Singleton<BackNavigation>.Instance.RegisterEvent(OnClickDismiss);

        // Runs before activation so the panel first appears on page 0.
        Reset();

        gameObject.SetActive(true);

        StatisticsManager.Instance.LogTutorialEvent(false);
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        var viewDuration = Time.unscaledTime - viewStartTime;
        StatisticsManager.Instance.LogTutorialEvent(false, viewDuration);
    }
}
