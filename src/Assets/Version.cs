/*
 * Shows the game data's version string in this object's Text component, set once when the
 * component starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class Version : MonoBehaviour {
	void Start() {
		GetComponent<Text>().text		= Galretix.Framework.Util.Singleton<GameDataManager>.Instance.GameData.Version;
	}
}
