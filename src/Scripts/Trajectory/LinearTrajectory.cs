/*
 * Straight-line trajectory whose position is the start point plus velocity times time. The static
 * helpers compute this from raw values, and the overrides use the stored value object. Past the
 * time of flight, the overrides hand off to the extension that ExtendTrajectoryToGround builds
 * from EndPoint with the same direction and speed.
 */
using UnityEngine;

public class LinearTrajectory : Trajectory
{
    public static Vector3 GetPointAtTime(Vector3 velocityComponent, Vector3 startPoint, float time)
    {
        Vector3 point = startPoint;
        float t = time;

        return new Vector3(point.x + velocityComponent.x * t, point.y + velocityComponent.y * t, point.z + velocityComponent.z * t);
    }

    public static float GetTimeAtDisplacement(Vector3 velocityComponent, float horizontalDistance)
    {
        // Only x and z count here, so the time is ground distance over ground speed; for example,
        // a velocity of (3, 5, 4) covers 10 units in 2 seconds.
        float horizontalSpeed = Mathf.Sqrt(velocityComponent.x * velocityComponent.x + velocityComponent.z * velocityComponent.z);
        
        // The Epsilon floor keeps a purely vertical velocity from dividing by zero and yields a
        // very large time instead.
        return horizontalDistance / Mathf.Max(horizontalSpeed, Mathf.Epsilon);
    }

    public LinearTrajectory(TrajectoryVO vO) : base(vO)
    {

    }

    public LinearTrajectory(TrajectoryVO vO, TrajectoryHitVO hitVo, System.Collections.Generic.List<TrajectoryHitVO> triggerHitVos) : base(vO, hitVo, triggerHitVos)
    {
        
    }

    public override Vector3 GetPointAtTime(float time, bool checkForCollision)
    {
        Vector3 point       = vO.startPoint;
        Vector3 velocity    = vO.velocityComponent;
        float   t           = time;

        if (checkForCollision)
        {
            // Collisions are checked only up to the end of flight, even when a later time is asked
            // for.
            TrajectoryPhysics.DoCollisionEventCheck(this, Mathf.Min(TimeOfFlight, time));
        }


        return t <= TimeOfFlight ? new Vector3(point.x + velocity.x * t, point.y + velocity.y * t, point.z + velocity.z * t) : (GetExtendedPointAtTime(t));
    }

    public override float GetTimeAtDisplacement(float displacement)
    {
        Vector3 vel         = VelocityComponent;
        var     horizSpeed  = Mathf.Sqrt(vel.x * vel.x + vel.z * vel.z);

        return displacement / Mathf.Max(horizSpeed, Mathf.Epsilon);
    }

    public override Vector3 ExitVelocity
    {
        get { return vO.velocityComponent; }
    }

    protected override Trajectory ExtendTrajectoryToGround()
    {
        return TrajectoryFactory.CreateLinearFreeTarget(vO.projectileVo, EndPoint, vO.velocityComponent.normalized, vO.velocityComponent.magnitude);
    }

    public override float GetTimeAtHeight(float height, bool returnLatest)
    {
        if (height > MaxHeight)
        {
            Debug.Log("[LinearTrajectory] Given height more than apex (projectile will never pass this height)!");
        }

        // The result is clamped to the range 0 to TimeOfFlight; for example, a start y of 0, a
        // vertical speed of 2 and a height of 4 give 2 seconds if that falls within the flight.
        return Mathf.Max(0, Mathf.Min(TimeOfFlight, (height - vO.startPoint.y) / VelocityComponent.y));
    }

    public override Vector3 GetForwardVectorAtTime(float time)
    {
        if (time >= TimeOfFlight)
        {
            return GetExtendedForwardVectorAtTime(time);
        }

        // During flight the direction is constant, namely the unit vector from start to end.
        return (EndPoint - StartPoint).normalized;
    }
}
