/*
 * Toggles one assigned indicator object, hiding it at start, then showing it at a given world
 * position or hiding it again on request.
 */
using UnityEngine;

public class Indicator : MonoBehaviour {

	public GameObject ballIndicator;

	// Use this for initialization
	void Start () {
		ballIndicator.SetActive (false);
	}
	

	public void ShowIndicator(Vector3 _pos){
		ballIndicator.SetActive (true);
		ballIndicator.transform.position = _pos;
	}

	public void CloseIndicator(){
		ballIndicator.SetActive (false);
	}
}
