/*
 * While DoNotRun is false, each frame moves the object from its starting scale toward ScaleSize
 * and fades the image from opaque to clear over TransitionTime seconds. Reset restarts both from
 * the beginning.
 */
using UnityEngine;
using UnityEngine.UI ;

public class AutoTransition : MonoBehaviour {

	public Image image;

	public bool onAlpha=true;
	public bool onScale=true;
    public Vector3 ScaleSize;
	public float TransitionTime;
	float Timer;
	public bool DoNotRun=false;
	Vector3 orignalSize;

	void Awake(){
		orignalSize = this.gameObject.transform.localScale;
	}
		
	// Update is called once per frame
	void Update () {
		if (DoNotRun==false) {
			Timer += Time.deltaTime;
			if (onScale == true) {
				// Lerp clamps t to 0..1, so the scale holds at ScaleSize after TransitionTime; at
				// 0.5s of 1s it is halfway.
				this.gameObject.transform.localScale = Vector3.Lerp(orignalSize,ScaleSize,Timer/TransitionTime);
			}
			if (onAlpha == true) {
				// Both ends reuse the current rgb, so only alpha changes.
				image.color = Color.Lerp (new Color(image.color.r,image.color.g,image.color.b,1), new Color(image.color.r,image.color.g,image.color.b,0), Timer/TransitionTime);
			}
		}
	}
	public void Reset(){
		Timer = 0;
		if (onAlpha == true) {					
			image.color = new Color(image.color.r,image.color.g,image.color.b,1);
		}
		if (onScale == true) {
			this.gameObject.transform.localScale = orignalSize;
		}
	}
}
