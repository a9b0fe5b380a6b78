/*
 * Pairs an on and an off ToggleButton. The State setter decides which one is visible, and taps are
 * reported as true or false through OnStateChange. Tapping does not change the visuals by itself,
 * so a listener has to set State.
 */
using UnityEngine;

public class TogglePanel : MonoBehaviour {
	
	public delegate void OnStateChangeDelegate(bool state);
	public OnStateChangeDelegate OnStateChange;

	public bool State{
		set{
			if(value){
				onButton.SetActive(true);
				offButton.SetActive(false);				
			}else{
				onButton.SetActive(false);
				offButton.SetActive(true);
			}
		}
	}
	
	[SerializeField]
	private ToggleButton onButton;
	[SerializeField]
	private ToggleButton offButton;
	
	void Start ()
	{
		onButton.OnTapToggle += OnTapToggleON;
		offButton.OnTapToggle += OnTapToggleOFF;
	}
	
	void OnTapToggleON ()
	{
		if (OnStateChange != null) {
			OnStateChange(true);
		}
	}

	void OnTapToggleOFF ()
	{
		if (OnStateChange != null) {
			OnStateChange(false);
		}
	}
}
