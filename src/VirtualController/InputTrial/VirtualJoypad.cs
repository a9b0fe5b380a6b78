/*
 * Sorts each frame's touches by phase into begin, hold and end lists and puts every non-empty list
 * into inputTable under its TouchEvent key. It then sends the table with ControllerID through
 * onTouchPress and clears the table and all lists. Update has to sort, fill and send in that order
 * for one frame's touches to go out together. The lists sent are reused, so receivers must copy
 * them to keep them past the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VirtualJoypad : MonoBehaviour {

	public System.Action<Hashtable, PlayerSlot> onTouchPress;

	private PlayerSlot ControllerID;
	public  PlayerSlot setControllerID {
		get { return ControllerID; }
		set { ControllerID = value; }
	}

	private List<Touch> TouchBeginList = new List<Touch> ();
	private List<Touch> TouchEndList = new List<Touch> ();
	private List<Touch> TouchHoldList = new List<Touch> ();
	
	private Hashtable inputTable = new Hashtable();

	void Update () {
		TouchPad ();
		TouchAddToList ();
		SentData ();
	}

	private void TouchPad() {
		if(Input.touchCount > 0) {
			for(int i = 0; i < Input.touchCount; i++) {
				TouchSorting(Input.GetTouch(i));
			}
		}
	}

	/// <summary>
	/// Began goes to the begin list, Moved or Stationary to hold, and Canceled or Ended to end. One
	/// finger starting and another dragging yields one TOUCH_BEGIN and one TOUCH_HOLD entry.
	/// </summary>
	private void TouchSorting(Touch _touch) {
		if(_touch.phase == TouchPhase.Began) {
			TouchBeginList.Add(_touch);
		} else if(_touch.phase == TouchPhase.Stationary || _touch.phase == TouchPhase.Moved) {
			TouchHoldList.Add(_touch);
		} else if(_touch.phase == TouchPhase.Canceled || _touch.phase == TouchPhase.Ended) {
			TouchEndList.Add(_touch);
		}
	}

	private void TouchAddToList() {
		if(TouchBeginList.Count > 0) {
			if(!inputTable.ContainsKey(TouchEvent.TOUCH_BEGIN)) { 
				inputTable.Add(TouchEvent.TOUCH_BEGIN, TouchBeginList);
			} else {
				inputTable[TouchEvent.TOUCH_BEGIN] = TouchBeginList;
			}
		}

		if(TouchHoldList.Count > 0) {
			if(!inputTable.ContainsKey(TouchEvent.TOUCH_HOLD)) { 
				inputTable.Add(TouchEvent.TOUCH_HOLD, TouchHoldList);
			} else {
				inputTable[TouchEvent.TOUCH_HOLD] = TouchHoldList;
			}
		}

		if(TouchEndList.Count > 0) {
			if(!inputTable.ContainsKey(TouchEvent.TOUCH_END)) { 
				inputTable.Add(TouchEvent.TOUCH_END, TouchEndList);
			} else {
				inputTable[TouchEvent.TOUCH_END] = TouchEndList;
			}
		}
	}

	private void SentData()
	{
		// Frames without touches leave the table empty, so no callback is made for them.
		if(inputTable.Count > 0){	
			onTouchPress(inputTable, ControllerID);	
			inputTable.Clear();
			TouchBeginList.Clear();  
			TouchHoldList.Clear ();  
			TouchEndList.Clear (); 
		}
	}
}
