using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An object that can be collided with along a projectiles trajectory.
/// </summary>
public abstract class TrajectoryObstacle : MonoBehaviour {
    /// <summary>
    /// Can it be impacted?
    /// </summary>
    [SerializeField]
    protected bool isTrigger = false;

    /// <summary>
    /// Performs a parabolic collision check against itself.
    /// </summary>
    /// <param name="velocityComponent">The velocity of the projectile at the time of launch.</param>
    /// <param name="startPoint">The launch point</param>
    /// <param name="endPoint">The target point</param>
    /// <param name="timeOfFlight">Time of flight</param>
    /// <param name="vo">If it hits, the impact information.</param>
    /// <returns></returns>
    public abstract bool WillCollideParabolic(ProjectileVO pVO, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, out TrajectoryHitVO vo);

    /// <summary>
    /// Performs a linear collision check against itself.
    /// </summary>
    /// <param name="velocityComponent">The velocity of the projectile at the time of launch.</param>
    /// <param name="startPoint">The launch point</param>
    /// <param name="endPoint">The target point</param>
    /// <param name="timeOfFlight">Time of flight</param>
    /// <param name="vo">If it hits, the impact information.</param>
    /// <returns></returns>
    public abstract bool WillCollideLinear(ProjectileVO pVO, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, out TrajectoryHitVO vo);

    /// <summary>
    /// Debugging name.
    /// </summary>
    protected string name = "TrajectoryObstacle";

    /// <summary>
    /// The bounding box (as a 2D area in the xz plane) that allows it to be culled from collision checks. It defaults to find this on its own.
    /// </summary>
    [SerializeField]
    protected List<Vector3> boundPoints = new List<Vector3>();
    public List<Vector3> BoundsPoints {
        get {
            return boundPoints;
        }
    }

    /// <summary>
    /// Whether or not it's a trigger.
    /// </summary>
    public bool IsTrigger {
        get {
            return isTrigger;
        }
    }

    /// <summary>
    /// Registers it with the collision checking in <see cref="TrajectoryPhysics"/>.
    /// </summary>
    protected virtual void OnEnable() {
        TrajectoryPhysics.RegisterForCollision(this);
    }

    /// <summary>
    /// Deregisters it with the collision checking in <see cref="TrajectoryPhysics"/>.
    /// </summary>
    protected virtual void OnDisable() {
        TrajectoryPhysics.DeregisterForCollision(this);
    }
}
