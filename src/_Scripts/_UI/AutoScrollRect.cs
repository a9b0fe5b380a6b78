/*
 * ScrollRect that, once started, sits at the top for 1.5 seconds and then scrolls itself down.
 * When it reaches the bottom, it turns IsDraggable on. Drag callbacks are ignored while
 * IsDraggable is false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AutoScrollRect : ScrollRect
{
    private const float SCROLL_SPEED = 0.1f;
    private const float START_SCROLL_DELAY = 1.5f;

    public bool IsDraggable;

    private float startTime;
    private bool hasReachedEnd;

    override public void OnBeginDrag(PointerEventData eventData)
    {
        if (!IsDraggable)
        {
            return;
        }

        base.OnBeginDrag(eventData);
    }

    override public void OnDrag(PointerEventData eventData)
    {
        if (!IsDraggable)
        {
            return;
        }

        base.OnDrag(eventData);
    }

    override public void OnEndDrag(PointerEventData eventData)
    {
        if (!IsDraggable)
        {
            return;
        }

        base.OnEndDrag(eventData);
    }

    void Start()
    {
        this.verticalNormalizedPosition = 1f;
        this.startTime = Time.time;
    }

    void Update()
    {
        if (Time.time - this.startTime < START_SCROLL_DELAY)
        {
            return;
        }

        if (this.hasReachedEnd)
        {
            // IsDraggable is set again on every frame after the end is reached, so dragging stays
            // enabled even if the flag is cleared elsewhere.
            this.IsDraggable = true;
            return;
        }

        // The normalized position runs from 1 at the top to 0 at the bottom. At 0.1 per second, a
        // full scroll takes about 10 seconds whatever the content height.
        this.verticalNormalizedPosition = Mathf.Max(0f, this.verticalNormalizedPosition - Time.deltaTime * SCROLL_SPEED);

        // The small tolerance catches float leftovers near zero. Max has already clamped the value
        // at 0.
        if (this.verticalNormalizedPosition <= 0.00001f)
        {
            this.hasReachedEnd = true;
        }
    }
}
