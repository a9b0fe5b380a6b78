/*
 * Share-dialog photo icon that exposes its RawImage and plays a quick pulse: the scale resets to
 * 1, grows to 1.5 with an ease-out cubic curve, and then ping-pongs back.
 */
using UnityEngine;
using UnityEngine.UI;

public class FBSharePhotoIcon : MonoBehaviour 
{
    [SerializeField]
    private RawImage photo;

    [SerializeField]
    private float animationDuration = 0.15f;

    public RawImage Photo
    {
        get
        {
            return this.photo;
        }
        set
        {
            this.photo = value;
        }
    }

    public void DoAppearanceEffect()
    {
        RectTransform t = (RectTransform) this.transform;
        t.localScale = Vector3.one;

        // With the loop count set to 1, the pulse plays one forward-and-back cycle, about twice
        // animationDuration, or 0.3 s by default.
        LeanTween.scale(t, Vector3.one * 1.5f, this.animationDuration).setEase(LeanTweenType.easeOutCubic).setLoopPingPong(1);
    }
}
