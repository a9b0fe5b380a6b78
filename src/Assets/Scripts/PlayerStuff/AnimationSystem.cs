/*
 * Loads animation data from the resource path with XMLController and puts every AnimationDetails
 * from every group into one dictionary keyed by clipName. initSystem must run before
 * returnHitPoint or getDetails, because both read that dictionary. If two entries share a
 * clipName, Dictionary.Add throws during loading.
 */
using System.Collections.Generic;

using UnityEngine;

public class AnimationSystem{

	private animationContainer animate;
	private string[] animationDefaultName = {"defa", "idle", "walk", "Idle", "ends", "poin", "matc"};
	private int checkNameLegnth = 4;

	Dictionary<string, AnimationDetails> animationDetailsList = new Dictionary<string, AnimationDetails> ();

	public AnimationSystem()
	{

	}

	public void initSystem()
	{
		string filePath = "Data/Animations/animationData";
		animate = XMLController.LoadByResources< animationContainer > (filePath);
		int countAnim = animate.animationTypeList.Count;

		for (int i=0; i<countAnim;i++) {
			int countSubAnim = animate.animationTypeList[i].animationList.Count;
			for(int p=0; p<countSubAnim; p++)
			{
				AnimationTypeGroup group = animate.animationTypeList[i];
				AnimationDetails details = group.animationList[p];
				animationDetailsList.Add(details.clipName, details);

			}
		}
	}

	public animationContainer returnAnimContainer()
	{
		return animate;
	}

	public Vector3 returnHitPoint(string clipName)
	{
		Vector3 point;
		
		// If clipName is not in the dictionary, the indexer throws KeyNotFoundException.
		AnimationDetails animDetails = animationDetailsList[clipName];
		point.x = animDetails.clipOffX;
		point.y = animDetails.clipOffY;
		point.z = animDetails.clipOffZ;
		
		return point;
	}
	
	public AnimationDetails getDetails(string animationName)
	{
		AnimationDetails ret = new AnimationDetails ();
		
		// The first four characters are compared with each prefix, so "walk_forward" matches
		// "walk". The name must be at least four characters long, or Substring throws.
		for(int i=0; i<animationDefaultName.Length; i++)
		{
			if (animationName.Substring (0, checkNameLegnth) == animationDefaultName [i]) {
				ret = new AnimationDetails();
				ret.clipName = "noAnimation";
			}
		}
		
		// Only names that match no prefix are looked up, and an unknown name throws here.
		if (ret.clipName != "noAnimation") {
			ret = animationDetailsList [animationName];
		}
		
		return ret;
		
	}
}
