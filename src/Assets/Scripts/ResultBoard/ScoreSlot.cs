/*
 * One result-grid cell switched between two exclusive states: a coloured score over the empty
 * background, or the cap graphic for an unplayed match. SetScore and Cap each set all three
 * objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreSlot : MonoBehaviour
{
    [SerializeField]
    private GameObject empty;

    [SerializeField]
    private GameObject cap;

    [SerializeField]
    private Text scoreText;

    public void SetScore(int score, Color color)
    {
        scoreText.text = score.ToString();
        scoreText.color = color;
        empty.SetActive(true);
        scoreText.gameObject.SetActive(true);
        cap.SetActive(false);
    }

    public void Cap()
    {
        cap.SetActive(true);
        empty.SetActive(false);
        scoreText.gameObject.SetActive(false);
    }
}
