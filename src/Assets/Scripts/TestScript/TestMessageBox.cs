/*
 * A keyboard test harness for MessageBox. Start attaches four logging handlers to the public
 * callback delegates, and Update opens a box whenever one of the number keys 1 to 9 goes down.
 * Keys 1–3 show the three box kinds with fixed text, and 4–6 repeat them with "Day" plus a running
 * count. Keys 7–9 pair the prefabs with different box kinds than 1–3 do.
 */
using UnityEngine;
using System;

public class TestMessageBox : MonoBehaviour {

    public GameObject MessageBoxPrefab1;
    public GameObject MessageBoxPrefab2;
    public GameObject MessageBoxPrefab3;
    public Canvas Canvas;
    /// <summary>
    /// These callbacks are handed to every MessageBox call below. They are empty until Start adds
    /// this script's handlers, and any handler added elsewhere would run too.
    /// </summary>
    public Action<MessageEvent> onOk;
    public Action<MessageEvent> onYes;
    public Action<MessageEvent> onNo;
    public Action<MessageEvent> onCancel;
    /// <summary>
    /// Each handled key press adds one before its box is shown, so pressing 1, 2 and 3 and then 4
    /// shows "Day 4".
    /// </summary>
    public int number = 0;

    void Start ()
    {
        onYes += this.OnYesButton;
        onNo += this.OnNoButton;
        onCancel += this.OnCancelButton;
        onOk += this.OnOkButton;
    }

    // Update is called once per frame
    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            number++;
            MessageBox.ShowMessageYesNoCancel(this.Canvas, this.MessageBoxPrefab1, "DEFAULT", "Day 1", "I fart loud", Vector2.zero, this.onYes, this.onNo, this.onCancel);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            number++;
            MessageBox.ShowMessageYesNo(this.Canvas, this.MessageBoxPrefab2, "DEFAULT", "Day 2", "I poop loud", Vector2.zero, this.onYes, this.onNo);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            number++;
            MessageBox.ShowMessageOk(this.Canvas, this.MessageBoxPrefab3, "DEFAULT", "Day 3", "I die", Vector2.zero, this.onOk);
        }


        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            number++;
            MessageBox.ShowMessageYesNoCancel(this.Canvas, this.MessageBoxPrefab1, "A", "Day " + number, "I fart loud", Vector2.zero, this.onYes, this.onNo, this.onCancel);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            number++;
            MessageBox.ShowMessageYesNo(this.Canvas, this.MessageBoxPrefab2, "B", "Day " + number, "I poop loud", Vector2.zero, this.onYes, this.onNo);
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            number++;
            MessageBox.ShowMessageOk(this.Canvas, this.MessageBoxPrefab3, "C", "Day " + number, "I die", Vector2.zero, this.onOk);
        }

        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            number++;
            MessageBox.ShowMessageYesNoCancel(this.Canvas, this.MessageBoxPrefab3, "A", "Day " + number, "I fart loud", Vector2.zero, this.onYes, this.onNo, this.onCancel);
        }
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            number++;
            MessageBox.ShowMessageOk(this.Canvas, this.MessageBoxPrefab1, "C", "Day " + number, "I die", Vector2.zero, this.onOk);
        }
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            number++;
            // Null is passed where the other calls pass onNo, so from this script the box has only
            // the yes callback.
            MessageBox.ShowMessageYesNo(this.Canvas, this.MessageBoxPrefab2, "C", "Day " + number, "I die", Vector2.zero, this.onYes, null);
        }
    }

    public void OnYesButton(MessageEvent messageEvent)
    {
        // Yes and No log the whole event through string concatenation, which calls its ToString.
        // Cancel and Ok below log only its Id.
        Debug.Log("YES: " + messageEvent);
    }

    public void OnNoButton(MessageEvent messageEvent)
    {
        Debug.Log("NO: " + messageEvent);
    }

    public void OnCancelButton(MessageEvent messageEvent)
    {
        Debug.Log("CANCEL: " + messageEvent.Id);
    }

    public void OnOkButton(MessageEvent messageEvent)
    {
        Debug.Log("Ok: " + messageEvent.Id);
    }
}
