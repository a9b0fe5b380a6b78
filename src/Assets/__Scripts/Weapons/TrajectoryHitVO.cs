using UnityEngine;

/// <summary>
/// A data structure representing a hit point along a single projectile trajectory.
/// </summary>
public class TrajectoryHitVO {
    /// <summary>
    /// The normal direction of the hit point.
    /// </summary>
    public readonly Vector3 HitNormal;
    /// <summary>
    /// The location in space of the hit point.
    /// </summary>
    public readonly Vector3 HitPoint;
    /// <summary>
    /// The time along a <see cref="Trajectory"/> at which the hit point is located.
    /// </summary>
    public readonly float HitTime;

    /// <summary>
    /// The Unity3D object hit. Map this to obtain a collider.
    /// </summary>
    public readonly TrajectoryObstacle HitObstacle;

    /// <summary>
    /// A hit point that does not contain any obstacle, used internally for debugging.
    /// </summary>
    /// <param name="hitNormal">The normal direction</param>
    /// <param name="hitPoint">The location in space of the hit point</param>
    /// <param name="hitTime">The time along a trajectory at which the hit point is located</param>
    public TrajectoryHitVO(Vector3 hitNormal, Vector3 hitPoint, float hitTime = float.MaxValue) {
        HitNormal = hitNormal;
        HitPoint = hitPoint;
        HitTime = hitTime;
    }

    /// <summary>
    /// A hit point that contains an obstacle.
    /// </summary>
    /// <param name="hitNormal">The normal direction</param>
    /// <param name="hitPoint">The location in space of the hit point</param>
    /// <param name="hitObstacle">The types of obstacles the projectile has hit</param>
    /// <param name="hitTime">The time along a <see cref="Trajectory"/> at which the hit point is located</param>
    public TrajectoryHitVO(Vector3 hitNormal, Vector3 hitPoint, TrajectoryObstacle hitObstacle, float hitTime = float.MaxValue) {
        HitNormal = hitNormal;
        HitPoint = hitPoint;
        HitTime = hitTime;
        HitObstacle = hitObstacle;
    }

    /// <summary>
    /// Returns the obstacle component attached to the object.
    /// </summary>
    /// <typeparam name="T">The type of obstacle component being searched for.</typeparam>
    /// <returns></returns>
    public T GetComponent<T>() where T : Component {
        return HitObstacle != null ? HitObstacle.GetComponent<T>() : null;
    }

    /// <summary>
    /// Whether or not the projectile hit a trigger.
    /// </summary>
    public bool IsTrigger {
        get {
            return HitObstacle != null && HitObstacle.IsTrigger;
        }
    }

    /// <summary>
    /// Utility method for debugging.
    /// </summary>
    public override string ToString() {
        return "[TrajectoryHitVO] Normal: " + HitNormal + ", Contact: " + HitPoint + ", Time: " + HitTime + ", HitObstacle: " + (HitObstacle == null ? "None" : HitObstacle.GetType().ToString()) + ", isTrigger: " + IsTrigger;
    }
}
