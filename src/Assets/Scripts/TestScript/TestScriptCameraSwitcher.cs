/*
 * Shows three on-screen buttons, each picking one serialized camera setup. The chosen setup is
 * activated, the others are deactivated, and it is passed to GameCore; Start selects entry 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestScriptCameraSwitcher : MonoBehaviour {

	[SerializeField]
    GameCore gameCore;
	[SerializeField]
	List<GameCameraManager> variations;

	void Start () {
		SwitchCamera(0);
	}

	void OnGUI()
	{
		if (GUI.Button(new Rect(Screen.width * 0.8f, Screen.height * 0.05f, Screen.width * 0.15f, Screen.height * 0.07f), "Back\n(FOV: 30)"))
			SwitchCamera(0);
		if (GUI.Button(new Rect(Screen.width * 0.8f, Screen.height * 0.13f, Screen.width * 0.15f, Screen.height * 0.07f), "Top\n(FOV: 50)"))
			SwitchCamera(1);
		if (GUI.Button(new Rect(Screen.width * 0.8f, Screen.height * 0.21f, Screen.width * 0.15f, Screen.height * 0.07f), "Back\n(FOV: 50)"))
			SwitchCamera(2);
	}

	/// <summary>
	/// The index must be below variations.Count. The final indexer throws if button 1 or 2 is used
	/// with fewer setups assigned.
	/// </summary>
	void SwitchCamera(int index)
	{
		for (int i = 0; i < variations.Count; i++)
			variations[i].gameObject.SetActive(i == index);
		gameCore.SwitchCamera(variations[index]);
    }
}
