/*
 * Replaces a scroll view's text with the given lines joined by newlines and moves the view to its
 * bottom.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollableTextArea : MonoBehaviour
{
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private Text     textField;

    public void UpdateText(List<string> lines)
    {
        scrollRect.verticalNormalizedPosition = 0;
        textField.text = string.Join("\n", lines.ToArray()); 
    }
}
