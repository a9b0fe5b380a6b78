/*
 * Share button whose visibility is switched through SetActive, which ignores requests that match
 * the GameObject's current active state. It also has a pop-in effect that grows the button from
 * zero scale.
 */
using UnityEngine;

public class FBShareButton : MonoBehaviour
{
    [SerializeField]
    private FBSharePhotoIcon icon;

    [SerializeField]
    private float animationDuration = 0.15f;

    public void SetActive(bool state)
    {
        // The early return keeps repeated calls with the same state from re-running Show or Hide.
        if (state == this.gameObject.activeSelf)
        {
            return;
        }

        if (state)
        {
            this.Show();
        }
        else
        {
            this.Hide();
        }
    }

    void Show()
    {
        this.gameObject.SetActive(true);
    }

    void Hide()
    {
        this.gameObject.SetActive(false);
    }

    void DoAppearanceEffect()
    {
        RectTransform t = (RectTransform) this.transform;
        // Starting at zero lets the ease-out-back tween pop the button in, overshooting a scale of
        // 1 before it settles.
        t.localScale = Vector3.zero;

        LeanTween.scale(t, Vector3.one, this.animationDuration).setEase(LeanTweenType.easeOutBack);
    }
}
