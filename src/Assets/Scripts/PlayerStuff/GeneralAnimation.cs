/*
 * Wraps an Animator so a character can register parameters, steer look-at IK and get a callback
 * when a clip reaches its hit point. initGeneral must run first: it finds the AnimationManager on
 * the object named "Animation" and reads this object's Animator. Each frame, Update sets the
 * animator speed from animatorSpeeds, gets the current clip's details from the manager, and fires
 * hitBackCall once when playback passes the hit fraction. The onHit flag blocks repeat calls.
 * resetAllAnimation can fire endCall and zeroes every registered parameter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GeneralAnimation : MonoBehaviour {

	[HideInInspector]
	public Animator getAnimator;

	[HideInInspector]
	public GameObject targetToLook;
	[HideInInspector]
	public float weightFloat = 0f;
	private AnimatorClipInfo[] animInfoArr = null;
	private AnimatorStateInfo animState;
	public Hashtable animatorSpeeds;
	public Hashtable animationHash;
	public Hashtable ableReset;
	private float normalised;

	/// <summary>
	/// These names are recorded by the Add methods so resetAllAnimation and returnAnimatorValue can
	/// walk them. The Set methods never add to them.
	/// </summary>
	private List<string> floatName = new List<string>();
	private List<string> intName = new List<string>();
	private List<string> boolName = new List<string>();

	public delegate void onHitCallback();
	public onHitCallback hitBackCall;
	public delegate void onStartCallback();
	public onStartCallback startCall;
	public delegate void onInitCallback();
	public onInitCallback initCall;
	public delegate void onEndCallback();
	public onEndCallback endCall;
	
	private AnimationManager animMgr;
	
	[HideInInspector]
	public AnimationStateType animSType = AnimationStateType.NORMAL_STATE;
	
	[HideInInspector]
	public AnimationsType animateType = AnimationsType.NONE;

	[HideInInspector]
	public AnimationsType typeForAnimatorSpeed = AnimationsType.IDLE_READY;

	
	[HideInInspector]
	public bool onHit = false;

	private float animatorSpeed = 1f;
	
	public void initGeneral(GameObject thisObj)
	{
		animMgr = GameObject.Find ("Animation").GetComponent<AnimationManager> ();
		getAnimator = thisObj.GetComponent<Animator> ();
		
	}
	
	// Use this for initialization
	void Start () {
	}

	void OnAnimatorIK(int layerIndex) {
		
		
		
		// A weight of 0 (stopLook) turns off looking, and startLook sets it to 0.5.
		getAnimator.SetLookAtWeight(weightFloat);
			
		
		
	
		if(targetToLook != null)
		{
			//do not use target to look if there is no target
			getAnimator.SetLookAtPosition(targetToLook.transform.position);
		
		}
		
	}
	
	// Update is called once per frame
	void Update () {

		if (getAnimator) {
			AnimatorStateInfo animInfoObj = getAnimator.GetCurrentAnimatorStateInfo (0);
			// Keeps only the fraction of the current loop, truncated to two decimals. For example,
			// 2.357 becomes 0.357, then 35.7, then 35, then 0.35.
			float normalisedTimeState = Mathf.Floor ((animInfoObj.normalizedTime % 1) * 100) / 100;
			animInfoArr = getAnimator.GetCurrentAnimatorClipInfo(0);
			
			if (animInfoArr.Length > 0) {

				AnimatorClipInfo animClipInfo = animInfoArr[0];
				AnimationClip animClip = animClipInfo.clip;

				// animatorSpeeds must be assigned and hold a key for typeForAnimatorSpeed. The
				// value goes through ToString and float.Parse, so a missing key throws.
				getAnimator.speed = float.Parse(animatorSpeeds[typeForAnimatorSpeed].ToString());

				AnimationDetails animDetails = animMgr.returnDetails(animClip.name);
				
				//do not check if no animation is en
				if(animDetails.clipName != "noAnimation")
				{
					float hitTime = animMgr.returnHitTimeByName(animDetails.clipName);
					float totalTime = animMgr.returnTotalTimeByName(animDetails.clipName);
					
					// The hit check is skipped when the manager returns 999 for either time.
					if(hitTime != 999f && totalTime != 999f)
					{
						// Turns the hit time into a fraction of the clip, truncated the same way
						// as the playback position. For example, a hit at 0.6 in a clip of 1.2
						// gives 0.5.
						float normalisedHitTime = hitTime/totalTime;
						normalised = Mathf.Floor ((normalisedHitTime % 1) * 100) / 100;
						
						if(normalised <= normalisedTimeState)
						{
							// onHit stays true after the first call, so the callback fires once.
							// Nothing in Update clears it.
							if(!onHit)
							{
								animSType = AnimationStateType.HIT_STATE;
								if(hitBackCall!=null)
								{
									hitBackCall();
								}
								
								onHit = true;
							}			
						}
					}
				}
			}
		}
	}
	
	public void AddFloatValue(string name)
	{
		floatName.Add (name);
	}

	public void AddIntValue(string name)
	{
		intName.Add (name);
	}

	public void AddBoolValue(string name)
	{
		boolName.Add (name);
	}

	public void SetFloatValue(string name, float value)
	{
		getAnimator.SetFloat (name, value);
	}

	public void SetIntValue(string name, int value)
	{
		getAnimator.SetInteger (name, value);
	}

	public void SetBoolValue(string name, bool value)
	{
		getAnimator.SetBool (name, value);
	}
	
	public void setLookObject(GameObject target)
	{
		targetToLook = target;

	}

	public void startLook()
	{
		weightFloat = 0.5f;
	}

	public void stopLook()
	{
		weightFloat = 0f;
	}
	
	public void resetAllAnimation(bool endCalling = true)
	{
		#region NEW METHOD

		// endCall fires only when it is set, a hit has happened and endCalling is true. Only in
		// that case do the state change to END_STATE and both types return to IDLE_READY.
		if (endCall != null) {
			if(onHit)
			{
				if (endCalling) {
					endCall();
					animSType = AnimationStateType.END_STATE;
					animateType = AnimationsType.IDLE_READY;
					typeForAnimatorSpeed = AnimationsType.IDLE_READY;
				}
			}

		}

		#endregion
		
		// Every registered parameter is reset whether or not endCall fired.
		foreach(string key in floatName)
		{
			getAnimator.SetFloat(key, 0.0f);
		}
		
		foreach(string key in intName)
		{
			getAnimator.SetInteger(key, 0);
		}
		
		foreach(string key in boolName)
		{
			getAnimator.SetBool(key, false);
		}
	}
	
	public ValueType returnAnimatorValue(string name)
	{
		ValueType ret = ValueType.NO_VALUE;
		
		// The lists are checked float, then int, then bool, and a later match overwrites an
		// earlier one. So a name registered as both float and bool reports BOOLEAN.
		foreach(string key in floatName)
		{
			if(key == name)
			{
				ret = ValueType.FLOAT;
				
			}
		}
		
		foreach(string key in intName)
		{
			if(key == name)
			{
				ret = ValueType.INTEGER;
				
			}
		}
		
		foreach(string key in boolName)
		{
			if(key == name)
			{
				ret = ValueType.BOOLEAN;
				
			}
		}
		
		return ret;
		
	}
	
	public AnimationManager getAnimationManager()
	{
		return animMgr;
	}
	

}
