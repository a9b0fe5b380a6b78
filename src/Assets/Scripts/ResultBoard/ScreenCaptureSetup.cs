/*
 * Lays out a result board and renders it through its own camera into a caller-supplied
 * RenderTexture. Init must run before UpdateResult, because it creates the slot pool that GetSlot
 * reads. UpdateResult widens the board to the match count and fills a two-row grid of ScoreSlots,
 * which grow lazily from a template and are reused across calls. The camera draws only between
 * AssignRenderTexture and UnAssignRenderTexture, with Render producing the frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenCaptureSetup : MonoBehaviour
{
    // Should match "ResultBoard"
    private const float BASE_WIDTH_PX = 540f;
    private const float ADDITIONAL_PER_MATCH_WIDTH_PX = 100f;

    [SerializeField]
    private RectTransform board;

    [SerializeField]
    private ScoreSlot slotTemplate;

    [SerializeField]
    private Image imgCountryTop;

    [SerializeField]
    private Image imgCountryBottom;

    [SerializeField]
    private Text labelCountryTop;

    [SerializeField]
    private Text labelCountryBottom;

    [SerializeField]
    private Text labelMatchTop;

    [SerializeField]
    private Text labelMatchBottom;

    [SerializeField]
    private RawImage photo;

    [SerializeField]
    private GameObject ribbonWin;

    [SerializeField]
    private RawImage background;

    [SerializeField]
    private GameObject tint;

    [SerializeField]
    private Camera renderCamera;

    private Color leadingColor = new Color(1.0f, 0.92f, 0.14f);
    private Color normalColor = new Color(1.0f, 1.0f, 1.0f);

    private bool isInteractable;

    /// <summary>
    /// Flat pool indexed as match index times two plus player (0 for PLAYER_1, 1 otherwise); entry
    /// 0 is the scene template itself.
    /// </summary>
    private List<ScoreSlot> slotPool;

    public void AssignRenderTexture(RenderTexture rt)
    {
        renderCamera.targetTexture = rt;
    }

    public void UnAssignRenderTexture()
    {
        renderCamera.targetTexture = null;
    }

    public void Render()
    {
        renderCamera.Render();
    }

    #region From MenuInterface

    /// <summary>
    /// Seeding the pool with the template means slot 0 is never instantiated, and the board starts
    /// inactive.
    /// </summary>
    public void Init()
    {
        slotPool = new List<ScoreSlot>();
        slotPool.Add(slotTemplate);
        Hide();
    }

    public void Show()
    {
        ShowInternal();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    #endregion

    private void ShowInternal()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Grows the pool just enough to reach flatIndex. For example, match 2 for PLAYER_2 gives
    /// flatIndex 5; with 4 slots pooled the loop runs 5 - 4 + 1 = 2 times, leaving 6 slots. When
    /// the pool is already large enough the bound is zero or negative and nothing is created.
    /// </summary>
    private ScoreSlot GetSlot(int matchIndex, PlayerSlot player)
    {
        int flatIndex = matchIndex * 2 + ((player == PlayerSlot.PLAYER_1) ? 0 : 1);
        for (int i = 0; i < flatIndex - slotPool.Count + 1; i++)
        {
            ScoreSlot slot = Instantiate(slotTemplate);
            // Passing false for worldPositionStays makes the clone sit beside the template under
            // the same parent in local layout coordinates.
            slot.transform.SetParent(slotTemplate.transform.parent, false);
            slotPool.Add(slot);
        }

        return slotPool[flatIndex];
    }

    /// <summary>
    /// For example, 3 matches give 540 + 2 × 100 = 740 px, and 1 match gives the base 540.
    /// </summary>
    private float ComputeTargetWidth(int matchCount)
    {
        return BASE_WIDTH_PX + (matchCount - 1) * ADDITIONAL_PER_MATCH_WIDTH_PX;
    }

    public void UpdateInfo(PlayerSlot player, Sprite flag, string country)
    {
        Image imgCountry = (player == PlayerSlot.PLAYER_1) ? imgCountryTop : imgCountryBottom;
        imgCountry.sprite = flag;

        Text labelCountry = (player == PlayerSlot.PLAYER_1) ? labelCountryTop : labelCountryBottom;
        labelCountry.text = country.ToUpperInvariant();
    }

    /// <summary>
    /// For every index below achievedMatchCount, resultTable needs entries for both players, or the
    /// dictionary lookup throws. Pooled slots at or beyond maxMatchCount from earlier calls are
    /// left as they were.
    /// </summary>
    public void UpdateResult(int achievedMatchCount, int maxMatchCount, Dictionary<PlayerSlot, Dictionary<int, int>> resultTable)
    {
        // Target board size
        Vector2 size = board.sizeDelta;
        size.x = ComputeTargetWidth(maxMatchCount);
        board.sizeDelta = size;

        int player1Match = 0;
        int player2Match = 0;
        for (int i = 0; i < maxMatchCount; i++)
        {
            ScoreSlot player1Slot = GetSlot(i, PlayerSlot.PLAYER_1);
            ScoreSlot player2Slot = GetSlot(i, PlayerSlot.PLAYER_2);
            if (i < achievedMatchCount)
            {
                // Completed
                if (resultTable[PlayerSlot.PLAYER_1][i] > resultTable[PlayerSlot.PLAYER_2][i])
                {
                    player1Match++;
                    player1Slot.SetScore(resultTable[PlayerSlot.PLAYER_1][i], leadingColor);
                    player2Slot.SetScore(resultTable[PlayerSlot.PLAYER_2][i], normalColor);
                }
                else
                {

                    player2Match++;
                    player1Slot.SetScore(resultTable[PlayerSlot.PLAYER_1][i], normalColor);
                    player2Slot.SetScore(resultTable[PlayerSlot.PLAYER_2][i], leadingColor);
                }
            }
            else
            {
                // Incomplete
                player1Slot.Cap();
                player2Slot.Cap();
            }
        }

        labelMatchTop.text = "" + player1Match;
        labelMatchBottom.text = "" + player2Match;

        // A tie in match wins highlights the bottom label.
        if (player1Match > player2Match)
        {
            labelMatchBottom.color = normalColor;
            labelMatchTop.color = leadingColor;
        }
        else
        {
            labelMatchBottom.color = leadingColor;
            labelMatchTop.color = normalColor;
        }
    }

    /// <summary>
    /// The ribbon and the tint are always shown or hidden together.
    /// </summary>
    public void UpdateWinState(bool isWin)
    {
        ribbonWin.SetActive(isWin);
        tint.SetActive(isWin);
    }

    public void UpdateBackground(Texture2D texture)
    {
        background.texture = texture;
    }

    public void UpdatePhoto(Texture2D texture)
    {
        photo.texture = texture;
    }
}
