/*
 * Deactivates the object once TimeToHide seconds of active time have passed, then rearms the timer
 * for the next activation. Reset and TurnOff restart or cut that countdown.
 */
using UnityEngine;

public class AutoHideObject : MonoBehaviour {

	public float TimeToHide = 1;
	public bool isTimerOff = false;
	float TimeLeft;

    public Vector3 Rotation;
        
    void Start () {
		TimeLeft = TimeToHide;
        this.gameObject.transform.localEulerAngles = Rotation;
    }
	
	void Update () {
		if (this.gameObject.activeSelf == true && isTimerOff == false){
			TimeLeft -= Time.deltaTime;
			// The test is strictly below zero, so a TimeToHide of 0 still hides on the first
			// active frame.
			if (TimeLeft<0){
				this.gameObject.SetActive(false);
				TimeLeft = TimeToHide;
			}
		}
	}

	public void Reset(){
        this.gameObject.transform.localEulerAngles = Rotation;
        TimeLeft = TimeToHide;
	}

	public void TurnOff(){
		TimeLeft = -1;
		this.gameObject.SetActive(false);
	}
}
