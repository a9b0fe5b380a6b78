/*
 * Repeatedly pops the object's scale from BounceAmount back to (1, 1, 1). Each enable starts a
 * delayed, eased tween that restarts itself on completion, and disabling cancels it and restores
 * the scale.
 */
using UnityEngine;

public class UiBonces : MonoBehaviour {
	public int LoopCount;
	
	public float 	StartDelay			= 1;

	public float 	Duration			= 1;

	public LeanTweenType Type;

	public Vector3 		BounceAmount			= new Vector3(1, 1.2f, 1);

	private Vector3		defaultScale			= new Vector3(1, 1, 1);




	public void OnEnable()
	{
		InfoBouncing();
	}
	public void OnDisable()
	{
		this.gameObject.transform.localScale = defaultScale;
		LeanTween.cancel(this.gameObject);
	}
	private void InfoBouncing()
	{
		LeanTween.value(this.gameObject, InfoBouncingUpdate, BounceAmount, defaultScale, Duration).setDelay(StartDelay).setEase(Type).setLoopCount(LoopCount).setOnComplete(()=>InfoBouncing());
	}
	private void InfoBouncingUpdate(Vector3 value)
	{
		this.gameObject.transform.localScale = value;
	}
	

}
