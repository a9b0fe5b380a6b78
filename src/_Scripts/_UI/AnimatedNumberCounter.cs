/*
 * Animates a Text label from its current value to a target over a fixed duration in unscaled time,
 * so it keeps running while the game is paused. SetTargetNumber starts a run from wherever the
 * count is now. Update interpolates linearly each frame and, once the duration has passed, snaps
 * to the target and fires the pending callbacks once. Reset jumps straight to a value and stops
 * any run.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatedNumberCounter : MonoBehaviour
{
    [SerializeField]
    private Text text;

    [SerializeField]
    private float duration = 1f;

    [SerializeField]
    private bool roundToInt = true;

    public float Count
    {
        get
        {
            return this.currentNumber;
        }
    }

    public float LastTarget
    {
        get
        {
            return this.lastTargetNumber;
        }
    }

    private float lastTargetNumber;
    private float targetNumber;
    private float oldNumber;
    private float currentNumber;
    private float lastSetTargetTime = float.MinValue;

    private bool isForward = true;
    private bool isActive;

    private string format = string.Empty;

    private System.Action OnCountCompleteCallback;

    public void Reset(float value = 0f)
    {
        this.lastTargetNumber = value;
        this.targetNumber = value;
        this.oldNumber = value;
        this.currentNumber = value;
        this.lastSetTargetTime = float.MinValue;

        this.InvalidateText();
        this.isActive = false;
    }

    public void SetTargetNumber(float value, System.Action onCountCompleteCallback = null)
    {
        // Removing before adding keeps the same delegate from being registered twice when a target
        // is set repeatedly.
        this.OnCountCompleteCallback -= onCountCompleteCallback;
        this.OnCountCompleteCallback += onCountCompleteCallback;

        this.lastTargetNumber = this.targetNumber;
        this.oldNumber = this.currentNumber;

        this.targetNumber = value;
        this.lastSetTargetTime = Time.unscaledTime;
        this.isActive = true;
        this.isForward = this.targetNumber > this.oldNumber;
    }

    public void SetFormat(string format)
    {
        this.format = format;
    }

    void Update()
    {
        if (!this.isActive)
        {
            return;
        }

        float timeElapsed = Time.unscaledTime - this.lastSetTargetTime;
        if (timeElapsed <= this.duration)
        {
            // Linear: going from 10 to 20 with a duration of 1, at 0.25 s this gives 12.5, shown
            // as "12" when roundToInt is on.
            float interimNumber = this.oldNumber + (this.targetNumber - this.oldNumber) * (timeElapsed / this.duration);
            if (this.isForward)
            {
                this.currentNumber = Mathf.Min(this.targetNumber, interimNumber);
            }
            else
            {
                this.currentNumber = Mathf.Max(this.targetNumber, interimNumber);
            }
        }
        else
        {
            this.currentNumber = this.targetNumber;

            this.isActive = false;

            if (this.OnCountCompleteCallback != null)
            {
                System.Action callback = this.OnCountCompleteCallback;
                // Cleared before invoking, so a callback that sets a new target registers into a
                // fresh list instead of having it wiped.
                this.OnCountCompleteCallback = null;
                callback();
            }
        }

        this.InvalidateText();
    }

    void InvalidateText()
    {
        this.text.text = ((this.roundToInt) ? Mathf.FloorToInt(this.currentNumber) : this.currentNumber).ToString(this.format);
    }
}
