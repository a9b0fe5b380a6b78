/*
 * Shows the coin balance as an animated counter in a bar that slides between anchored y 0 (shown)
 * and y TARGET_Y_OFFSET (hidden). A change made through SetValue with a callback also plays a
 * coloured delta label and a sound while the bar is visible. Only one movement tween runs at a
 * time: each transition cancels the previous one, and a finished tween clears its reference.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TokenBar : MonoBehaviour
{
    [SerializeField] private AnimatedNumberCounter tokenCount;
    [SerializeField] private Text deltaCoinText;
    [SerializeField] private Animator deltaTextAnimator;
    [SerializeField] private bool isVisibleFromStart;
    [SerializeField] private PlayAudio sfxAdd;
    [SerializeField] private PlayAudio sfxDeduct;

    /// <summary>
    /// The time to cover the full offset, so partial moves take proportionally less.
    /// </summary>
    private const float ANIMATION_DURATION = 0.2f; // must be in secs
    private const float TARGET_Y_OFFSET = 100;
    private static Color deltaIncrementTextColor = new Color(104f / 255f, 1f, 234f / 255f);
    private static Color deltaDecrementTextColor = new Color(1f, 124f / 255f, 59f / 255f);

    private static Color deltaIncrementShadowColor = new Color(2f / 255f, 10f / 255f, 93f / 255f);
    private static Color deltaDecrementShadowColor = new Color(98f / 255f, 0f, 0f);

    private LTDescr activeBarTween;
    /// <summary>
    /// Starts true, so Init with isVisibleFromStart set returns early from TransitionIn and leaves
    /// the bar where the layout put it.
    /// </summary>
    private bool isVisible = true;

    public void Init(int value)
    {
        tokenCount.SetFormat("n0");
        tokenCount.Reset(value);

        if (isVisibleFromStart)
        {
            TransitionIn(true);
        }
        else
        {
            TransitionOut(true);
        }
    }

    public void SetValue(int value, Action onCompleteCallback)
    {
        tokenCount.SetTargetNumber(value, onCompleteCallback);

        // The delta is taken against the counter's LastTarget after the new target is set. A zero
        // delta plays no delta animation.
        int delta = value - (int) tokenCount.LastTarget;
        if (Mathf.Abs(delta) > 0)
        {
            DoDeltaCoinAnimation(delta);
        }
    }

    /// <summary>
    /// Jumps the counter to the value with no delta label or sound.
    /// </summary>
    public void SetValue(int value)
    {
        tokenCount.Reset(value);
    }

    public void TransitionIn(bool skip = false)
    {
        if (isVisible)
        {
            return;
        }

        // reset current tween
        if (activeBarTween != null)
        {
            activeBarTween.cancel();
            activeBarTween = null;            
        }

        Vector3 selfPos = transform.GetComponent<RectTransform>().anchoredPosition3D;
        Vector3 targetPos = new Vector3(selfPos.x, 0f, 0f);
        if (skip)
        {
            transform.GetComponent<RectTransform>().anchoredPosition3D = targetPos;
        }
        else
        {
            // The duration scales with the distance left, e.g. from y 50: 50 / 100 * 0.2 = 0.1
            // seconds.
            float animTime = (selfPos.y / TARGET_Y_OFFSET) * ANIMATION_DURATION;
            activeBarTween = LeanTween.move(transform.GetComponent<RectTransform>(), targetPos, animTime).setOnComplete(ClearActiveBarTween);
        }

        // The flag flips as soon as the move starts, so reversing mid-move cancels the tween and
        // times the new move from the current position.
        isVisible = true;
    }

    public void TransitionOut(bool skip = false)
    {
        if (!isVisible)
        {
            return;
        }

        // reset current tween
        if (activeBarTween != null)
        {
            activeBarTween.cancel();
            activeBarTween = null;
        }

        Vector3 selfPos = transform.GetComponent<RectTransform>().anchoredPosition3D;
        Vector3 targetPos = new Vector3(selfPos.x, TARGET_Y_OFFSET, 0f);
        if (skip)
        {
            transform.GetComponent<RectTransform>().anchoredPosition3D = targetPos;
        }
        else
        {
            // From y 25: (1 - 25 / 100) * 0.2 = 0.15 seconds.
            float animTime = (1f - selfPos.y / TARGET_Y_OFFSET) * ANIMATION_DURATION;
            activeBarTween = LeanTween.move(transform.GetComponent<RectTransform>(), targetPos, animTime).setOnComplete(ClearActiveBarTween);
        }

        isVisible = false;
    }

    public bool IsVisible 
    {
        get 
        {
            return isVisible;
        }
    }

    public void DoDeltaCoinAnimation(int delta)
    {
        // A hidden bar shows no label and plays no sound.
        if (!isVisible)
        {
            return;
        }

        // Zero counts as a decrement here.
        bool isIncrement = delta > 0;

        if (isIncrement)
        {
            sfxAdd.PlaySoundEffect();
        }
        else
        {
            sfxDeduct.PlaySoundEffect();
        }

        // The number is shown without a sign, and colour, shadow and the animator flag give the
        // direction, e.g. -1500 shows 1,500 in decrement colours.
        deltaCoinText.text = Mathf.Abs(delta).ToString("n0");
        deltaCoinText.color = isIncrement ? deltaIncrementTextColor : deltaDecrementTextColor;
        deltaCoinText.GetComponent<Shadow>().effectColor = isIncrement ? deltaIncrementShadowColor : deltaDecrementShadowColor;

        deltaTextAnimator.SetBool("isIncrement", isIncrement);
        deltaTextAnimator.SetTrigger("doAnimation");
    }

    private void ClearActiveBarTween()
    {
        activeBarTween = null;
    }
}
