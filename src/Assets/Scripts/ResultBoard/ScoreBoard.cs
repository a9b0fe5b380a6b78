/*
 * Drives a two-row live score display. Every call takes a PlayerSlot and picks the top-row widgets
 * for PLAYER_1 and the bottom-row widgets for any other value. Score numbers and pop animations go
 * through ScorePopText labels, the server marker is shown or hidden, and the flag and country name
 * are written directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoard : MonoBehaviour
{
    [SerializeField]
    private Image imgCountryTop;

    [SerializeField]
    private Image imgCountryBottom;

    [SerializeField]
    private Text labelCountryTop;

    [SerializeField]
    private Text labelCountryBottom;

    [SerializeField]
    private ScorePopText labelMatchTop;

    [SerializeField]
    private ScorePopText labelMatchBottom;

    [SerializeField]
    private ScorePopText labelScoreTop;

    [SerializeField]
    private ScorePopText labelScoreBottom;

    [SerializeField]
    private Image imgLeadMarkerTop;

    [SerializeField]
    private Image imgLeadMarkerBottom;

    /// <summary>
    /// Both labels for one player are refreshed together, but no animation plays here; the pop
    /// effects are triggered separately through DoPointPopEffect and DoMatchPopEffect.
    /// </summary>
    public void UpdateScore(PlayerSlot player, int point, int match)
    {
        ScorePopText labelMatch = (player == PlayerSlot.PLAYER_1) ? labelMatchTop : labelMatchBottom;
        labelMatch.UpdateScore(match);

        ScorePopText labelScore = (player == PlayerSlot.PLAYER_1) ? labelScoreTop : labelScoreBottom;
        labelScore.UpdateScore(point);
    }

    public void DoPointPopEffect(PlayerSlot player)
    {
        ScorePopText labelScore = (player == PlayerSlot.PLAYER_1) ? labelScoreTop : labelScoreBottom;
        labelScore.DoPopEffect();
    }

    public void DoMatchPopEffect(PlayerSlot player)
    {
        ScorePopText labelMatch = (player == PlayerSlot.PLAYER_1) ? labelMatchTop : labelMatchBottom;
        labelMatch.DoPopEffect();
    }

    /// <summary>
    /// Afterwards exactly one marker is active; any value other than PLAYER_1 lights the bottom
    /// one.
    /// </summary>
    public void UpdateCurrentServer(PlayerSlot player)
    {
        if (player == PlayerSlot.PLAYER_1)
        {
            imgLeadMarkerTop.gameObject.SetActive(true);
            imgLeadMarkerBottom.gameObject.SetActive(false);
        }
        else
        {
            imgLeadMarkerTop.gameObject.SetActive(false);
            imgLeadMarkerBottom.gameObject.SetActive(true);
        }
    }

    public void UpdateInfo(PlayerSlot player, Sprite flag, string country)
    {
        Image imgCountry = (player == PlayerSlot.PLAYER_1) ? imgCountryTop : imgCountryBottom;
        imgCountry.sprite = flag;

        Text labelCountry = (player == PlayerSlot.PLAYER_1) ? labelCountryTop : labelCountryBottom;
        // ToUpperInvariant keeps the casing independent of the device culture; a null country
        // throws here.
        labelCountry.text = country.ToUpperInvariant();
    }
}
