/*
 * Shows, hides and moves one marker like the landing guide, but also sizes it by a remaining
 * time-of-flight ratio. Show with a position and ratio places, sizes and reveals the marker.
 * UpdateTime or UpdatePositionAndTime can then resize it, and move it too, while it stays visible.
 * Instance points at whichever copy woke last.
 */
using UnityEngine;

public class BallLandingTimingGuide : MonoBehaviour
{
    public static BallLandingTimingGuide Instance { get; private set; }

    [SerializeField]
    GameObject marker;

    [SerializeField]
    float scaleAtMax = 5.0f;

    bool isEnabled = true;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (marker != null)
            Hide();
    }

    public void Show()
    {
        if (!isEnabled)
            return;

        marker.SetActive(true);
    }

    public void Show(Vector3 position, float remainingTimeOfFlightRatio)
    {
        UpdatePositionAndTime(position, remainingTimeOfFlightRatio);
        Show();
    }

    public void Hide()
    {
        marker.SetActive(false);
    }

    public void UpdateTime(float remainingTimeOfFlightRatio)
    {
        UpdateScale(remainingTimeOfFlightRatio);
    }

    public void UpdatePositionAndTime(Vector3 position, float remainingTimeOfFlightRatio)
    {
        marker.transform.position = position + new Vector3(0.0f, 0.01f, 0.0f);
        UpdateScale(remainingTimeOfFlightRatio);
    }

    void UpdateScale(float remainingTimeOfFlightRatio)
    {
        // The scale is scaleAtMax times the ratio, so a ratio of 0.4 with the default 5 gives 2. A
        // ratio of zero or below is clamped to float.Epsilon, so the scale stays positive.
        marker.transform.localScale = Vector3.one * scaleAtMax * Mathf.Max(float.Epsilon, remainingTimeOfFlightRatio);
    }
}
