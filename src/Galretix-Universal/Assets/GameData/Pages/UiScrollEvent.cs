/*
 * Passes pointer clicks on this object to OnClickAction along with itself; the properties only
 * hold per-item state that other code sets.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UiScrollEvent : MonoBehaviour, IPointerClickHandler
{

    public Action<UiScrollEvent> OnClickAction;

    public RectTransform RectTransfrom { get; set; }

    public bool Move { get; set; }

    public bool Empty { get; set; }

    public Vector3 NextScale { get; set; }
    public int Index { get; set; }

    public Quaternion NextRotation { get; set; }

    public void OnPointerClick(PointerEventData data)
    {
        // With no subscriber, the click is ignored.
        if (OnClickAction != null) OnClickAction(this);
    }
}
