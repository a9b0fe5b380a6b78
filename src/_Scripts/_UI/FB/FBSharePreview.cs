/*
 * Fills a share preview dialog with a photo, an editable caption, each player's flag and country,
 * and a per-match scoreboard. UpdateResult widens the scoreboard to fit the match count and writes
 * both players' scores for every played match, highlighting the higher one. It also caps unplayed
 * matches and tallies matches won. Score slots are pooled clones of a template, two per match.
 * Init must run before UpdateResult because it creates the pool with the template as its first
 * entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FBSharePreview : DialogBehaviour
{
    const float BASE_WIDTH_PX = 540f;
    const float ADDITIONAL_PER_MATCH_WIDTH_PX = 100f;

    [SerializeField]
    private RawImage photo;

    [SerializeField]
    private InputField captionField;

    [SerializeField]
    private RectTransform scoreboard;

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

    Color leadingColor = new Color(1f, 0.92f, 0.14f);
    Color normalColor = new Color(1f, 1f, 1f);

    List<ScoreSlot> slotPool;

    public void UpdatePhoto(Texture2D texture)
    {
        this.photo.texture = texture;
    }

    public string Caption
    {
        get
        {
            return this.captionField.text;
        }
    }

    public void OnTapDismissButton()
    {
        this.Close();
    }

    public override void Init()
    {
        this.slotPool = new List<ScoreSlot>();
        this.slotPool.Add(this.slotTemplate);

        base.Init();
    }

    public void UpdateInfo(PlayerSlot player, Sprite flag, string country)
    {
        // PLAYER_1 fills the top row; any other slot fills the bottom row.
        Image target = player == PlayerSlot.PLAYER_1 ? this.imgCountryTop : this.imgCountryBottom;
        target.sprite = flag;

        Text label = player == PlayerSlot.PLAYER_1 ? this.labelCountryTop : this.labelCountryBottom;
        label.text = country.ToUpperInvariant();
    }

    public void UpdateResult(int achievedMatchCount, int maxMatchCount, Dictionary<PlayerSlot, Dictionary<int, int>> resultTable)
    {
        // Resize
        Vector2 size = this.scoreboard.sizeDelta;
        size.x = this.ComputeTargetWidth(maxMatchCount);
        this.scoreboard.sizeDelta = size;

        int p1Count = 0;
        int p2Count = 0;

        // Both inner dictionaries must hold an entry for every index below achievedMatchCount, or
        // the lookups throw.
        for (int i = 0; i < maxMatchCount; i ++)
        {
            if (i < achievedMatchCount)
            {
                if (resultTable[PlayerSlot.PLAYER_1][i] > resultTable[PlayerSlot.PLAYER_2][i])
                {
                    p1Count ++;
                    this.GetSlot(i, PlayerSlot.PLAYER_1).SetScore(resultTable[PlayerSlot.PLAYER_1][i], this.leadingColor);
                    this.GetSlot(i, PlayerSlot.PLAYER_2).SetScore(resultTable[PlayerSlot.PLAYER_2][i], this.normalColor);
                }
                else
                {
                    p2Count ++;
                    this.GetSlot(i, PlayerSlot.PLAYER_1).SetScore(resultTable[PlayerSlot.PLAYER_1][i], this.normalColor);
                    this.GetSlot(i, PlayerSlot.PLAYER_2).SetScore(resultTable[PlayerSlot.PLAYER_2][i], this.leadingColor);
                }
            }
            else
            {
                this.GetSlot(i, PlayerSlot.PLAYER_1).Cap();
                this.GetSlot(i, PlayerSlot.PLAYER_2).Cap();
            }
        }

        this.labelMatchTop.text = p1Count.ToString();
        this.labelMatchBottom.text = p2Count.ToString();

        if (p1Count > p2Count)
        {
            this.labelMatchBottom.color = this.normalColor;
            this.labelMatchTop.color = this.leadingColor;
        }
        else
        {
            this.labelMatchBottom.color = this.leadingColor;
            this.labelMatchTop.color = this.normalColor;
        }
    }

    private ScoreSlot GetSlot(int matchIndex, PlayerSlot player)
    {
        // Player 1 of match m sits at 2m and player 2 at 2m+1, so match 2's player-2 slot is index
        // 5.
        int index = (matchIndex * 2) + (player == PlayerSlot.PLAYER_1 ? 0 : 1);

        for (int i = 0; i < index - this.slotPool.Count + 1; i ++)
        {
            ScoreSlot item = GameObject.Instantiate(this.slotTemplate);
            // Parented beside the template with worldPositionStays false, so the clone keeps its
            // local layout values.
            item.transform.SetParent(this.slotTemplate.transform.parent, false);
            this.slotPool.Add(item);
        }

        return this.slotPool[index];
    }

    private float ComputeTargetWidth(int matchCount)
    {
        // Three matches give 540 + 2 × 100 = 740 pixels; one match keeps the 540 base.
        return BASE_WIDTH_PX + ((matchCount - 1) * ADDITIONAL_PER_MATCH_WIDTH_PX);
    }
}
