/*
 * Shows a zero-padded "current/total" page label, hidden for a single page unless showSinglePage
 * is set; Initialize stores the page count, and SetPage clamps the index and refreshes the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageIndicator : MonoBehaviour 
{
    [SerializeField]
    private bool showSinglePage;

    [SerializeField]
    private Text pageLabel;

    private int currentIndex;
    private int pageCount = 1;

    public void Initialize(int pageCount, int currentIndex = 0)
    {
        this.pageCount = pageCount;
        this.SetPage(currentIndex);
    }

    public void SetPage(int pageIndex)
    {
        // Clamps into 0..pageCount-1, so with 5 pages index 7 becomes 4 and index -2 becomes 0.
        this.currentIndex = Mathf.Max(0, Mathf.Min(this.pageCount - 1, pageIndex));

        this.Invalidate();
    }

    void HideCounter()
    {
        this.pageLabel.gameObject.SetActive(false);
    }

    void ShowCounter()
    {
        this.pageLabel.gameObject.SetActive(true);
    }

    void Invalidate()
    {
        if (this.pageCount <= 1)
        {
            if (this.showSinglePage)
            {
                this.ShowCounter();
            }
            else
            {
                this.HideCounter();
            }
        }
        else
        {
            this.ShowCounter();
        }

        // Shown one-based with two digits, so index 3 of 12 pages reads "04/12".
        this.pageLabel.text = (this.currentIndex + 1).ToString("D2") + "/" + this.pageCount.ToString("D2");
    }
}
