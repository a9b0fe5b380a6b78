/*
 * Shows exactly one of two child objects, chosen by the flag given to SetActive, and forwards taps
 * to OnTapToggle listeners.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour {
	
	public delegate void OnTapDelegate();
	public OnTapDelegate OnTapToggle;
	
	[SerializeField]
	private GameObject activeState;
	[SerializeField]
	private GameObject inactiveState;
	
	public void SetActive (bool state)
	{
		if (state) {
			activeState.SetActive(true);
			inactiveState.SetActive(false);
		} else {
			activeState.SetActive(false);
			inactiveState.SetActive(true);
		}
	}
	
	public void OnTap ()
	{
		if (OnTapToggle != null) {
			OnTapToggle();
		}
	}
}
