/*
 * Shakes a RectTransform in bursts. After StartDelay it jitters the anchored position by up to
 * ±shakeAmount on each axis every frame for ShakeDuration seconds, then snaps back to the position
 * recorded in Start. It then waits a random interval between MinTimeInterver and MaxTimeInterver
 * before the next burst.
 */
using UnityEngine;

public class UiShake : MonoBehaviour {
	
	public RectTransform    ui;

	public bool             bShake          = true;

	public float            StartDelay      = 1;
    
	public float            ShakeDuration   = 0.25f;

	public float            MinTimeInterver = 1;

	public float            MaxTimeInterver = 3;

    public float            shakeAmount     = 2;

	private Vector2		    orignalPos;
	private float			Timer;
	private float			shakeTimer;

    // Use this for initialization
    void Start () {
		
		if(ui == null){
			ui = this.gameObject.GetComponent<RectTransform>();
		}
		orignalPos 	= ui.anchoredPosition;
		Timer		= StartDelay;
		shakeTimer  = ShakeDuration;
    }
	
	// Update is called once per frame
	void Update () {
		if(bShake){
			Timer -= Time.deltaTime;

			if(Timer <= 0){
				shakeTimer	-= Time.deltaTime;
				if(shakeTimer <= 0)
				{
					// Both timers are reset together here. The burst itself runs while Timer is at
					// or below zero, so each burst lasts about ShakeDuration seconds.
					Timer		= Random.Range(MinTimeInterver, MaxTimeInterver);
					shakeTimer  = ShakeDuration;
					ui.anchoredPosition = orignalPos;
				}
				else
				{
					float 	offsetX = Random.Range(-shakeAmount, shakeAmount);
					float 	offsetY = Random.Range(-shakeAmount, shakeAmount);
					ui.anchoredPosition =  new Vector3(orignalPos.x + offsetX, orignalPos.y + offsetY);

				}
			}
		}
	}
}
