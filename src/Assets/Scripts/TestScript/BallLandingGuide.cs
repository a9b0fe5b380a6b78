/*
 * Shows, hides and moves one marker object, reached through a static Instance that each Awake
 * overwrites. The marker starts hidden when one is assigned.
 */
using UnityEngine;

public class BallLandingGuide : MonoBehaviour
{
    public static BallLandingGuide Instance { get; private set; }

    [SerializeField]
    GameObject marker;

    bool isEnabled = true;

    void Awake ()
    {
        Instance = this;
    }

    void Start ()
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

    public void Show(Vector3 position)
    {
        SetPosition(position);
        Show();
    }

    public void Hide()
    {
        marker.SetActive(false);
    }

    public void SetPosition(Vector3 position)
    {
        // Lifts the marker 0.01 units above the given point, so (2, 0, 5) becomes (2, 0.01, 5).
        marker.transform.position = position + new Vector3(0.0f, 0.01f, 0.0f);
    }
}
