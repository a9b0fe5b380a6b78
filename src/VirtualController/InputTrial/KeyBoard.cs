/*
 * Gathers keyboard input each frame into a Hashtable of KeyEvent to key lists and hands it, with
 * ControllerID, to onKeyPress. OnGUI finds keys from GUI events and adds them to keyPressedList.
 * Update polls each tracked key for down, hold and up, drops keys that were released, and sends
 * the result. The table's values are the same list objects, and they are cleared right after the
 * callback returns, so a receiver must copy anything it keeps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KeyBoard : MonoBehaviour {

	public System.Action<Hashtable, PlayerSlot> onKeyPress;
	
	private List<KeyCode> keyDownList = new List<KeyCode> ();
	private List<KeyCode> keyUpList = new List<KeyCode> ();
	private List<KeyCode> KeyPressList = new List<KeyCode> ();
	private List<KeyCode> keyPressedList = new List<KeyCode>();
	private List<int> keyRemoveList = new List<int>();

	private KeyCode firstKey;

	private Hashtable inputTable = new Hashtable();

	private PlayerSlot controllerID;
	public PlayerSlot ControllerID {
		get { return controllerID; }
		set { controllerID = value; }
	}

	void Start() {

	}
	
	void Update () {
		KeyBoardButton ();
		KeyBoardClearKey ();
		SentData ();
	}

	void OnGUI() {
		Event e = Event.current;
		// Only key events for keys not yet tracked get through; a KeyDown is recorded here at
		// once, in addition to the Update polling.
		if (e.isKey 
		    && e.keyCode != KeyCode.None
		    && !keyPressedList.Contains(e.keyCode)) {
			keyPressedList.Add (e.keyCode);
			if (e.type == EventType.KeyDown) {
				keyDownList.Add (e.keyCode);
				inputTable[KeyEvent.KEY_DOWN] = keyDownList;
			}
		}
	}

	private void KeyBoardButton() {
		if (keyPressedList.Count > 0) {
			for (int i = 0; i < keyPressedList.Count; i++) {
				if (Input.GetKeyDown (keyPressedList [i])) {
					keyDownList.Add (keyPressedList [i]);
					if(inputTable.ContainsKey(KeyEvent.KEY_DOWN)) {
						inputTable[KeyEvent.KEY_DOWN] = keyDownList;	
					} else {
						inputTable.Add(KeyEvent.KEY_DOWN, keyDownList);	
					}
				}
				if (Input.GetKey (keyPressedList [i])) {
					KeyPressList.Add (keyPressedList [i]);
					if(inputTable.ContainsKey(KeyEvent.KEY_HOLD)) {
						inputTable[KeyEvent.KEY_HOLD] = KeyPressList;	
					} else {
						inputTable.Add(KeyEvent.KEY_HOLD, KeyPressList);
					}
				}
				if (Input.GetKeyUp (keyPressedList [i])) {
					keyUpList.Add (keyPressedList [i]);
					if(inputTable.ContainsKey(KeyEvent.KEY_UP)) {
						inputTable[KeyEvent.KEY_UP] = keyUpList;	
					} else {
						inputTable.Add(KeyEvent.KEY_UP, keyUpList);
					}
					// Released keys are queued by index so the list is not changed while the loop
					// walks it.
					keyRemoveList.Add(i);
				}
			}
		}
	}

	private void KeyBoardClearKey() {
		if(keyRemoveList.Count > 0) {
			// Going from the highest queued index down keeps the lower indices pointing at the
			// same keys as each one is removed.
			for(int i = keyRemoveList.Count - 1; i >= 0; i--) {
				keyPressedList.Remove(keyPressedList[keyRemoveList[i]]);
			}
			keyRemoveList.Clear();
		}
	}	
	
	private void SentData()
	{
		// Sends only on frames that recorded something; onKeyPress must be assigned by then, since
		// it is invoked directly.
		if (inputTable.Count > 0) {	
			onKeyPress (inputTable, ControllerID);
			inputTable.Clear ();
			keyDownList.Clear ();  
			keyUpList.Clear (); 
			KeyPressList.Clear (); 
		}
	}
}
