/*
 * Holds one action a character can take: its type, animation, curve and rating, where the
 * character stands and faces, and where and when the impact lands. The constructor sets every
 * field, and all fields are readonly, so the values cannot change afterwards.
 */
using UnityEngine;

public class ActionData
{
	// =================================================================
	// readonly public fields
	public readonly CharacterController characterController;
	public readonly ActionType actionType;
	public readonly AnimationsType animationType;
	public readonly CurveType curveType;
	public readonly ActionRating actionRating;
	public readonly bool isStrongAttack, isLeft;
	public readonly Vector3 standingPosition;
	public readonly Vector3 animationForward;
	public readonly Vector3 impactPoint;
	public readonly float impactTime;
	/// <summary>
	/// When the caller leaves out the last two arguments, travelTime is 0 and isReachable is true.
	/// </summary>
	public readonly float travelTime;
	public readonly bool isReachable;

	// =================================================================
	public ActionData
	(
		CharacterController characterController,
		ActionType actionType,
		AnimationsType animationType,
		CurveType curveType,
		ActionRating actionRating,
		bool isStrongAttack, bool isLeft,
		Vector3 standingPosition,
		Vector3 animationFoward,
		Vector3 impactPoint,
		float impactTime,
		float travelTime = 0.0f,
		bool isReachable = true
	)
	{

		this.characterController = characterController;
		this.actionType = actionType;
		this.animationType = animationType;
		this.curveType = curveType;
		this.actionRating = actionRating;
		this.isStrongAttack = isStrongAttack;
		this.isLeft = isLeft;
		this.standingPosition = standingPosition;
		// The parameter is spelled animationFoward but fills the animationForward field.
		this.animationForward = animationFoward;
		this.impactPoint = impactPoint;
		this.impactTime = impactTime;
		this.travelTime = travelTime;
		this.isReachable = isReachable;
	}
}
