/*
 * On start, shows a message box for a required update, with one action that opens the game's store
 * page and another that quits the application.
 */
using UnityEngine;
using Galretix.Framework.Util;
using System.Collections.Generic;

public class ForceUpdate : MonoBehaviour {
	public Canvas canvas;
	public GameObject messageBoxForceUpdate;

	void Start(){
		MessageBox.ShowMessageBox(
			canvas, 
			messageBoxForceUpdate, 
			"ForceUpdate", 
			"New Updates", 
			"A new update is available. Please get the latest update to enjoy RollSpike.",
			Vector2.zero, 
			new List<System.Action<MessageEvent>> {GetLatest, Quit });
	}
	
	void GetLatest(MessageEvent messageEvent){
		Application.OpenURL("market://details?id=com.syvivex.rollspike");
	}
	
	void Quit (MessageEvent messageEvent) {
		Application.Quit();
		Debug.Log("Quit");
	}	
}
