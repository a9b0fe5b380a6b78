/*
 * Translates AnimationsType values into clip-name strings and uses those names to look up timing
 * and position data in an AnimationSystem. Start fills the lookup table and creates and
 * initialises the system, so every query method needs Start to have run first. Type-based methods
 * convert the type to a clip name, then either call a name-based method or read the details
 * directly. The name-based timing lookups return 999 when the system reports "noAnimation" instead
 * of real data.
 */
using UnityEngine;
using System.Collections;

public class AnimationManager : MonoBehaviour {

	AnimationSystem animSystem;
	/// <summary>
	/// Non-generic table whose keys are boxed AnimationsType values and whose values are clip-name
	/// strings; each type can appear at most once, because Add throws on a duplicate key.
	/// </summary>
	public Hashtable clipNameHash;

	// Use this for initialization
	void Start () {
	
		// The table is built here rather than at the field, so it is null until Start runs and any
		// earlier query fails.
		clipNameHash = new Hashtable ();

		clipNameHash.Add (AnimationsType.FRONTBLOCK_RIGHT, "frontBlock_R");
		clipNameHash.Add (AnimationsType.FRONTBLOCK_LEFT, "frontBlock_L");
		clipNameHash.Add (AnimationsType.SIDEBLOCK_LEFT, "sideBlock_L");
		clipNameHash.Add (AnimationsType.SIDEBLOCK_RIGHT, "sideBlock_R");
		clipNameHash.Add (AnimationsType.SIDENEARBLOCK_LEFT, "sideNearBlock_L");
		clipNameHash.Add (AnimationsType.SIDENEARBLOCK_RIGHT, "sideNearBlock_R");
		clipNameHash.Add (AnimationsType.NETBLOCK_LEFT, "netBlock_L");
		clipNameHash.Add (AnimationsType.NETBLOCK_RIGHT, "netBlock_R");
		clipNameHash.Add (AnimationsType.ROLLSPIKE_LEFT, "rollspike_L");
		clipNameHash.Add (AnimationsType.ROLLSPIKE_RIGHT, "rollspike_R");
		clipNameHash.Add (AnimationsType.WALKING_FRONT, "walkingFront");
		clipNameHash.Add (AnimationsType.WALKING_SIDE, "walkingSide");
		clipNameHash.Add (AnimationsType.WALKING_REVERSE, "walkingReverse");
		clipNameHash.Add (AnimationsType.SERVE_TEKONG, "serveTekong");
		clipNameHash.Add (AnimationsType.SERVE_THROW, "serveThrow");
		clipNameHash.Add (AnimationsType.IDLE_STAND, "IdleStand");
		clipNameHash.Add (AnimationsType.IDLE_TEKONG, "IdleTekong");
		clipNameHash.Add (AnimationsType.IDLE_THROW, "IdleThrow");
		clipNameHash.Add (AnimationsType.HEAD_BLOCK, "headBlock");
		clipNameHash.Add (AnimationsType.HEAD_BLOCK_JUMP, "headBlockJump");
		clipNameHash.Add (AnimationsType.NETBLOCKLOW_LEFT, "netBlockLow_L");
		clipNameHash.Add (AnimationsType.NETBLOCKLOW_RIGHT, "netBlockLow_R");
		clipNameHash.Add (AnimationsType.IDLE_READY, "IdleCycle");
		clipNameHash.Add (AnimationsType.SUN_BACK_BLOCK_LEFT, "sunBack_L");
		clipNameHash.Add (AnimationsType.SUN_BACK_BLOCK_RIGHT, "sunBack_R");
		clipNameHash.Add (AnimationsType.BACK_BLOCK_HIGH, "backBlockHigh");
		clipNameHash.Add (AnimationsType.BACK_BLOCK_LOW, "backBlockLow");
		clipNameHash.Add (AnimationsType.STOP_REVERSE, "reverseEnd");
		clipNameHash.Add (AnimationsType.STOP_FRONT, "frontEnd");
		clipNameHash.Add (AnimationsType.STOP_SIDE, "sideEnd");

		clipNameHash.Add (AnimationsType.POINT_WIN_1, "pointWin_1");
		clipNameHash.Add (AnimationsType.POINT_WIN_2, "pointWin_2");
		clipNameHash.Add (AnimationsType.POINT_WIN_3, "pointWin_3");
		
		clipNameHash.Add (AnimationsType.MATCH_WIN_1, "matchWin_1");
		clipNameHash.Add (AnimationsType.MATCH_WIN_2, "matchWin_2");
		clipNameHash.Add (AnimationsType.MATCH_WIN_3, "matchWin_3");

		clipNameHash.Add (AnimationsType.POINT_LOSE_1, "pointLose_1");
		clipNameHash.Add (AnimationsType.POINT_LOSE_2, "pointLose_2");
		clipNameHash.Add (AnimationsType.POINT_LOSE_3, "pointLose_3");
		
		clipNameHash.Add (AnimationsType.MATCH_LOSE_1, "matchLose_1");
		clipNameHash.Add (AnimationsType.MATCH_LOSE_2, "matchLose_2");
		clipNameHash.Add (AnimationsType.MATCH_LOSE_3, "matchLose_3");

		clipNameHash.Add (AnimationsType.ROUND_HOUSE_LEFT, "roundHouse_L");
		clipNameHash.Add (AnimationsType.ROUND_HOUSE_RIGHT, "roundHouse_R");

		clipNameHash.Add (AnimationsType.REVERSE_KICK_LEFT, "reverseKick_L");
		clipNameHash.Add (AnimationsType.REVERSE_KICK_RIGHT, "reverseKick_R");
		clipNameHash.Add (AnimationsType.SUN_BACK_HIGH_LEFT, "sunbackHigh_L");
		clipNameHash.Add (AnimationsType.SUN_BACK_HIGH_RIGHT, "sunbackHigh_R");
		clipNameHash.Add (AnimationsType.SPIN_REVERSE_LEFT, "spinReverse_L");
		clipNameHash.Add (AnimationsType.SPIN_REVERSE_RIGHT, "spinReverse_R");
		clipNameHash.Add (AnimationsType.FRONT_FLIP_LEFT, "frontflip_L");
		clipNameHash.Add (AnimationsType.FRONT_FLIP_RIGHT, "frontflip_R");

		// The system is created after the table is filled; initSystem is called before any
		// getDetails lookup can reach it.
		animSystem = new AnimationSystem ();
		animSystem.initSystem ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Takes a raw clip name and skips the type table, so it works for clips that have no
	/// AnimationsType entry.
	/// </summary>
	public AnimationDetails returnDetails(string clipName)
	{
		AnimationDetails details = animSystem.getDetails (clipName);
		return details;
	}

	public float returnHitTimeByType(AnimationsType type) {

		// A type missing from the table makes the indexer return null, and ToString then throws a
		// NullReferenceException.
		string value = clipNameHash [type].ToString ();
		float hitTime = returnHitTimeByName (value);
		return hitTime;
	}

	public float returnHitTimeByName(string clipName) {
	
		AnimationDetails details = animSystem.getDetails (clipName);
		float ret;

		// "noAnimation" is the name the system reports when the clip is not found; 999 is returned
		// as an out-of-range time instead of the missing data.
		if(details.clipName == "noAnimation")
		{
			ret = 999f;
		}
		else
		{
			ret = details.hitTime;
		}

		return ret;
	}

	public float returnTotalTimeByType(AnimationsType type) {
		
		string value = clipNameHash [type].ToString ();
		float totalTime = returnTotalTimeByName (value);
		return totalTime;
	}

	/// <summary>
	/// Follows the same rule as returnHitTimeByName but reads the full clip length.
	/// </summary>
	public float returnTotalTimeByName(string clipName) {

		AnimationDetails details = animSystem.getDetails (clipName);
		float ret;
		
		if(details.clipName == "noAnimation")
		{
			ret = 999f;
		}
		else
		{
			ret = details.totalClipTime;
		}
		
		
		return ret;
	}

	/// <summary>
	/// Only converts the type to a name; the hit point itself comes from AnimationSystem.
	/// </summary>
	public Vector3 returnHitPoint(AnimationsType type) {

		string value = clipNameHash [type].ToString ();
		Vector3 point = animSystem.returnHitPoint (value);
		return point;
	}

	public Vector3 returnStandPosition(AnimationsType type, StandPositionType position)
	{
		Vector3 standPoint;
		string clipName = clipNameHash [type].ToString ();
		AnimationDetails details = animSystem.getDetails (clipName);

		switch (position) {

		// The three positions map to the good, normal and bad points in the clip details.
		case StandPositionType.BEST_POSITION:
			standPoint = details.goodStatePoint;
			break;

		case StandPositionType.NORMAL_POSITION:
			standPoint = details.normalStatePoint;
			break;

		case StandPositionType.BAD_POSITION:
			standPoint = details.badStatePoint;
			break;

		// Any other position value falls back to the good point.
		default:
			standPoint = details.goodStatePoint;
			break;
		}

		return standPoint;
	}

	/// <summary>
	/// Speeds up only the part before the hit and keeps the remainder at its normal length. For
	/// example, with hitTime 0.5, totalClipTime 1.2 and speed 2, the pre-hit part becomes 0.25 and
	/// the remainder is 0.7, giving 0.95.
	/// </summary>
	public float returnFasterTotalTime(AnimationsType type, float speed)
	{
		string value = clipNameHash [type].ToString ();
		AnimationDetails details = animSystem.getDetails (value);
		float hitTime = details.hitTime;
		float fracAnim = details.totalClipTime - hitTime;
		// A speed of 0 gives an infinite result under float division, and a speed below 1
		// lengthens the pre-hit part.
		float fracNew = hitTime / speed;
		float totalAnimationTime = fracNew + fracAnim;

		return totalAnimationTime;
	}
}
