/*
 * Pops up a modal board that shows one hint at a time from a first-in-first-out queue of ids, each
 * id naming a child of the board. Show queues an id and animates the box in only when the queue
 * was empty. Next drops the head and either swaps to the following hint or animates out, after
 * which Hide turns off the last hint and the whole object. Init must run first because it creates
 * the queue and the table.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class HintBox : MonoBehaviour 
{
    [SerializeField]
    private Image overlay;

    [SerializeField]
    private RectTransform board;

    [SerializeField]
    private float transitionDuration = 0.2f;

    Dictionary<string, Transform> hintTable;
    Queue<string> hintQueue;

    string previousId = string.Empty;

    public void Init()
    {
        this.hintQueue = new Queue<string>();
        this.hintTable = new Dictionary<string, Transform>();

        Transform t;
        for (int i = 0; i < this.board.transform.childCount; i ++)
        {
            t = this.board.transform.GetChild(i);
            // Keyed by child name, so a later child with the same name replaces an earlier one;
            // every hint starts hidden.
            this.hintTable[t.name] = t;
            t.gameObject.SetActive(false);
        }

        this.Hide();
    }

    void TransitionIn()
    {
        this.gameObject.SetActive(true);

        Color c = this.overlay.color;
        c.a = 0f;
        this.overlay.color = c;

        this.board.localScale = Vector3.zero;

        // Cancelling first stops a running TransitionOut from finishing and calling Hide after the
        // box has reopened.
        LeanTween.cancel(this.overlay.gameObject);
        LeanTween.cancel(this.board.gameObject);
        LeanTween.alpha(this.overlay.rectTransform, 1f, this.transitionDuration).setIgnoreTimeScale(true);
        LeanTween.scale(this.board, Vector3.one, this.transitionDuration).setIgnoreTimeScale(true);
    }

    void TransitionOut()
    {
        LeanTween.alpha(this.overlay.rectTransform, 0f, this.transitionDuration).setIgnoreTimeScale(true);
        LeanTween.scale(this.board, Vector3.zero, this.transitionDuration).setIgnoreTimeScale(true).setEase(LeanTweenType.easeInBack).onComplete = this.Hide;
    }

    void InvalidateHint(string id)
    {
        this.HidePreviousHint();

        if (this.hintTable.ContainsKey(id))
        {
            this.hintTable[id].gameObject.SetActive(true);
        }
    }

    void HidePreviousHint()
    {
        if (this.hintTable.ContainsKey(this.previousId))
        {
            this.hintTable[this.previousId].gameObject.SetActive(false);
        }
    }

    void Hide()
    {
        this.HidePreviousHint();

        this.gameObject.SetActive(false);
    }

    public void Show(string id)
    {
        // An id with no matching child is still queued and simply shows no hint when its turn
        // comes.
        this.hintQueue.Enqueue(id);

        if (this.hintQueue.Count == 1)
        {
            this.InvalidateHint(id);
            this.TransitionIn();
        }
    }

    public void Next()
    {
        if (this.IsQueueEmpty)
        {
            return;
        }

        // Recorded so the next InvalidateHint or Hide can switch this hint off.
        this.previousId = this.hintQueue.Dequeue();

        if (this.hintQueue.Count > 0)
        {
            this.InvalidateHint(this.hintQueue.Peek());
        }
        else
        {
            this.TransitionOut();
        }
    }

    public bool IsQueueEmpty
    {
        get
        {
            return this.hintQueue.Count == 0;
        }
    }
}
