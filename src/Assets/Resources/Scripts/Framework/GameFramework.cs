using UnityEngine;
using System.Collections;
using Galretix.Framework.Util;
using System.Collections.Generic;

public class GameFramework : Singleton<GameFramework> {
	
	public Canvas canvas;

	public void Awake(){
		base.Awake ();
		Application.targetFrameRate = 60;

		// Init components and game order.
		// 1) IAPManager - Because AdManger and StatitisticManager need to know if user is premium
		// 2+) Others - Who knows what order they need to be called, so just calling them after IAPManger
		StartUp();
	}

	public void Update(){
	
	}

	public void ConfirmExit(){
		MessageEvent message = MessageBox.ShowMessageYesNo(canvas, "Confirm Exit", "Are you sure want to exit the game?", Exit, e => {
			MessageBox.Close (e);
			BackNavigation.Instance.RemoveEvent();
		});

		BackNavigation.Instance.RegisterEvent(()=>{
			MessageBox.Close (message);
			BackNavigation.Instance.RemoveEvent();
		});
	}

	public void ApplyGameConfig(){

		GameDataManager gameDataManager = GameDataManager.Instance;

		if (gameDataManager.GameConfig.BGMOn){
			AudioManager.Instance.UnMute(gameDataManager.GameData.AudioGroupBGM, string.Empty);
		} else {
			AudioManager.Instance.Mute(gameDataManager.GameData.AudioGroupBGM, string.Empty);
		}

		if (gameDataManager.GameConfig.SFXOn){
			AudioManager.Instance.UnMute(gameDataManager.GameData.AudioGroupSFX, string.Empty);
		} else {
			AudioManager.Instance.Mute(gameDataManager.GameData.AudioGroupSFX, string.Empty);
		}
	}

	private void StartUp(){
		// Check if this version is compatible with force update or not
		if (!GameDataManager.CheckCompatibility()) {
			Application.LoadLevel("ForceUpdate");
			return;
		}

		// IAP first because AdManger and StatitisticManager uses premium status
		IAPManager.Instance.Init();

		AdManager.Instance.Init();

		StatisticsManager.Instance.Init();

		CloudSaveManager.Instance.Init();

		// Apply all game config
		ApplyGameConfig();

		// This will make the loading screen show for 0.5 sec
		if (Application.loadedLevelName == "Startup") {
			StartCoroutine (Buffer ());
		}

		// Now can move to main menu
	}

	private IEnumerator Buffer(){
		yield return new WaitForSeconds(.5f);
		Application.LoadLevel("MainMenu");
	}
	
	void Exit(MessageEvent messageEvent){
		Debug.Log ("Quit Game");
		Application.Quit();
	}

	void DoNothing(MessageEvent messageEvent){
		return;
	}
}
