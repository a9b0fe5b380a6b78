/*
 * Reports presses and releases of an on-screen button as a Hashtable holding one entry,
 * BUTTON_DOWN or BUTTON_UP mapped to vButtonKey, passed with ControllerID to onButton. The same
 * table is cleared and refilled on each call, so its contents last only until the next press or
 * release.
 */
using UnityEngine;
using System.Collections;

public class VirtualButton : MonoBehaviour {	
	public System.Action<Hashtable, PlayerSlot> onButton;

	private PlayerSlot ControllerID;
	public  PlayerSlot setControllerID {
		get { return ControllerID; }
		set { ControllerID = value; }
	}

	private VButtonKey vButtonKey;
	public VButtonKey setVButtonKey {
		get { return vButtonKey; }
		set { vButtonKey = value; }
	}

	private Hashtable inputTable = new Hashtable(); 


	public void ButtonDown () {
		inputTable.Clear();
		inputTable.Add(VButtonEvent.BUTTON_DOWN, vButtonKey);
		onButton(inputTable, ControllerID);
	}

	public void ButtonUp () {
		inputTable.Clear();
		inputTable.Add(VButtonEvent.BUTTON_UP, vButtonKey);
		onButton(inputTable, ControllerID);
	}
}
