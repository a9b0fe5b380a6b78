/*
 * Moves a ball along the ground at constant height, slowing it by friction plus drag over mass.
 * Time is clamped to the flight time, so the ball rests at the end point, and heading and exit
 * velocity are fixed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FlatGroundRollTrajectory : Trajectory
{
    public FlatGroundRollTrajectory(TrajectoryVO vO) : base(vO)
    {

    }

    public FlatGroundRollTrajectory(TrajectoryVO vO, TrajectoryHitVO hitVo, List<TrajectoryHitVO> triggerHitVos)
        : base(vO, hitVo, triggerHitVos)
    {
        
    }

    public override Vector3 GetPointAtTime(float time, bool checkForCollision)
    {
        Vector3 point   = vO.startPoint;
        Vector3 velocity= vO.velocityComponent;
		float   t       = Mathf.Min(time, vO.timeOfFlight);
		float   g       = Mathf.Abs(Physics.gravity.y);
		Vector3 normVel = velocity.normalized;
        float   friction= (vO.projectileVo.Friction + vO.projectileVo.Drag / vO.projectileVo.Mass);
		// Deceleration acts against the direction of travel. For example, with vx 4, friction 0.5,
		// g 9.81 and t 0.5, x = 2 − 0.613 ≈ 1.39.
		float   dis     = -0.5f * friction * g * t * t;
		float   disX    = dis * normVel.x;
		float   disZ    = dis * normVel.z;

		// The height stays at the start height for every t.
		return new Vector3(point.x + velocity.x * t + disX, point.y, point.z + velocity.z * t + disZ);
    }

    public override float GetTimeAtDisplacement(float displacement)
    {
        throw new NotImplementedException();
    }

    public override Vector3 ExitVelocity
    {
        get { return Vector3.zero; }
    }

    protected override Trajectory ExtendTrajectoryToGround()
    {
        Debug.LogError("[FlatGroundRollTrajectory] Attempting to extend a ground-based trajectory! Already on ground!");

        throw new NotImplementedException();
    }

    public override float GetTimeAtHeight(float height, bool returnLatest)
    {
        // Because the height is constant, asking for the latest time gives the whole flight time,
        // and asking for the earliest gives 0.
        return returnLatest ? vO.timeOfFlight : 0f;
    }

    public override Vector3 GetForwardVectorAtTime(float time)
    {
        // The path is straight, so the heading is the same at every time.
        return (EndPoint - StartPoint).normalized;
    }
}
