using UnityEngine;

using System.Collections.Generic;
/*!
 * \class Trajectory
 * \brief Abstract base class for all trajectory types with procedures to generate future path of the projectile.
 */
public abstract class Trajectory : System.IDisposable
{
	#region Fields
    protected static string name = "Trajectory";
    /// <summary>
    /// IDs come from a counter shared by all subclasses, so they rise in creation order across
    /// trajectory types.
    /// </summary>
    public int ID { get; private set; }
	protected TrajectoryVO vO;
	protected TrajectoryHitVO hitVo;
	protected Trajectory parentTrajectory;
	protected Trajectory extensionTrajectory;
    /// <summary>
    /// Number of instances of Trajectory sub classes created
    /// </summary>
    static int instances = 0;
    #endregion

	#region Methods
    /// <summary>
    /// This constructor registers only with the debugger; nothing is registered for collision
    /// events.
    /// </summary>
    protected Trajectory(TrajectoryVO vO)
    {
        this.ID = instances;
        instances++;

        this.vO = vO;

        // If Debugging is enabled, show trajectory in scene view
        TrajectoryDebugger.RegisterForVisualDebug(this);
    }

	protected Trajectory(TrajectoryVO vO, TrajectoryHitVO hitVo, List<TrajectoryHitVO> triggerHitVos)
	{
        this.ID = instances;
        instances++;

		this.vO = vO;
		this.hitVo = hitVo;

        // Trigger hits are registered only together with a primary hit; without one they are
        // ignored.
        if (hitVo != null)
        {
            TrajectoryPhysics.RegisterForCollisionEvent(this, hitVo);
            // Register hitpoints for all the trigger objects
            TrajectoryPhysics.RegisterForCollisionEvent(this, triggerHitVos);
        }

        // If Debugging is enabled, show trajectory in scene view
        TrajectoryDebugger.RegisterForVisualDebug(this);
	}

    /// <summary>
    /// Builds the follow-on trajectory at most once. Later calls do nothing while
    /// extensionTrajectory is set.
    /// </summary>
    private void GenerateExtensionTrajectory()
    {
        // Don't interact with a projectile if it has already hit something
        if (extensionTrajectory == null)
        {
            if (hitVo != null)
            {
                ProjectileVO pVO = vO.projectileVo;
                float gravity = Mathf.Abs(Physics.gravity.y);
                // This equals k². It is infinite when Drag is 0, but it is read only in the drag
                // branch.
                float terminalVelocitySquared = pVO.Mass * gravity / pVO.Drag;

                // Calculate new velocities and do physics
                Vector3 instVelocity = ParabolicTrajectory.GetInstantaneousVelocity(pVO, vO.velocityComponent, vO.timeOfFlight);
                // Impact velocity comes from the parabolic formulas at TimeOfFlight, whatever the
                // subclass.
                Vector3 hitNormal = hitVo.HitNormal;
                Vector3 normalVelocity = (Vector3.Dot(instVelocity, hitNormal) / Vector3.Dot(hitNormal, hitNormal)) * hitNormal;
                Vector3 tangentialVelocity = instVelocity - normalVelocity;
                // Friction scales the tangential part; Bounce reverses and scales the normal part.
                // With impact (3, −4, 0), normal up, Friction 0.2 and Bounce 0.5, the result is
                // (2.4, 2, 0).
                Vector3 remainingVelocity = (1f - pVO.Friction) * tangentialVelocity - pVO.Bounce * normalVelocity;

                // y2 is the squared upward speed needed to rise 1.5 radii. Without drag it is
                // 2·g·h; radius 0.1 and g = 9.81 give about 2.94.
                float lowest = pVO.Radius * 1.5f;
                float y2 = 2f * gravity * lowest;

                if (pVO.Drag > 0.0f)
                {
                    // With drag the same rise needs k²·(e^(2gh/k²) − 1), a little more than the
                    // drag-free value.
                    float powE = Mathf.Exp(2 * gravity * lowest / terminalVelocitySquared);
                    y2 = terminalVelocitySquared * (powE - 1f);
                }

                // If the rebound cannot clear 1.5 radii, a hit near the ground turns into a roll
                // using only the horizontal velocity. Higher up, it keeps flying.
                if (Mathf.Abs(remainingVelocity.y * remainingVelocity.y) <= Mathf.Abs(y2))
                {
                    if (hitVo.HitPoint.y > vO.groundY + pVO.Radius)
                    {
                        Extend(TrajectoryFactory.CreateParabolicFreeTarget(pVO, hitVo.HitPoint, remainingVelocity.normalized, remainingVelocity.magnitude));
                    }
                    else
                    {
                        Vector3 remainingVelocityNormal = new Vector3(remainingVelocity.x, 0, remainingVelocity.z);
                        Extend(TrajectoryFactory.CreateFlatGroundRollFreeTarget(pVO, hitVo.HitPoint, remainingVelocityNormal.normalized, remainingVelocityNormal.magnitude));
                    }
                }
                else
                {
                    Extend(TrajectoryFactory.CreateParabolicFreeTarget(pVO, hitVo.HitPoint, remainingVelocity.normalized, remainingVelocity.magnitude));
                }
            }
            else
            {
                // With no hit recorded, the flight continues down to the ground.
                Extend(ExtendTrajectoryToGround());
            }
        }
    }

    protected void Extend(Trajectory trajectory)
    {
        // The physics side links any existing hit chain to the new extension.
        extensionTrajectory = trajectory;

        // Connect other any other hitpoint chain to this
        TrajectoryPhysics.ConstructHierarchy(this, extensionTrajectory);
    }

    protected Vector3 GetExtendedPointAtTime(float time)
    {
        // Generate additional path
        GenerateExtensionTrajectory();

        // The extension's clock starts at zero at this trajectory's TimeOfFlight, and earlier
        // times clamp to its start. The default collision check runs on the extension.
        return extensionTrajectory.GetPointAtTime(Mathf.Max(0.0f, time - vO.timeOfFlight));
    }

    protected Vector3 GetExtendedForwardVectorAtTime(float time)
    {
        // Generate additional path
        GenerateExtensionTrajectory();

        return extensionTrajectory.GetForwardVectorAtTime(Mathf.Max(0.0f, time - vO.timeOfFlight));
    }

    /*!
     * \brief Computes the rotation at a point on the trajectory to orient the transform forward along path of the trajectory.
     * \param time The time at which the rotation is to be calculated.
     */
    public Quaternion GetPathRotationAtTime(float time)
    {
        Vector3 forwardPosition = GetForwardVectorAtTime(time);
        forwardPosition.Normalize();

        // The heading is the horizontal part of the direction. A vertical direction falls back to
        // start-to-end so that roll stays defined.
        Vector3 holdForward = new Vector3(forwardPosition.x, 0f, forwardPosition.z);
        if (holdForward.sqrMagnitude == 0)
        {
            holdForward.x = this.EndPoint.x - this.StartPoint.x;
            holdForward.z = this.EndPoint.z - this.StartPoint.z;
        }
        holdForward.Normalize();

        Vector3 right = Vector3.Cross(Vector3.up, holdForward);
        // Up is built perpendicular to forward within the vertical plane, which keeps the object
        // unrolled.
        Vector3 holdUp = Vector3.Cross(forwardPosition, right);
       return Quaternion.LookRotation(forwardPosition, holdUp);
    }

    /*!
     * \brief Convenience procedure to set the object transformation at a point along the trajectory
     * \param transform Transform to apply on.
     * \param time Time at which the transformation is to be applied.
     * \param orientToPath If the object is to be oriented along the trajectory direction.
     */
    public void ApplyTransformAtTime(Transform transform, float time, bool orientToPath = true)
    {
        // This uses the default collision check, so placing a transform can raise collision
        // events.
        transform.position = GetPointAtTime(time);

        if (orientToPath)
        {
            transform.forward = GetForwardVectorAtTime(time);
        }
    }

    /*!
     * \brief Register for collision event by the trajectory object.
     * \param callback EventHandler callback method. 
     */
    public void AddCollisionEventListener(TrajectoryCollisionEventHandler callback)
    {
        TrajectoryPhysics.AddCollisionEventListener(this, callback);
    }

    /*!
     * \brief Removes the collision event callback from the trajectory object.
     * \param callback Callback method to remove. 
     */
    public void RemoveCollisionEventListener(TrajectoryCollisionEventHandler callback)
    {
        TrajectoryPhysics.RemoveCollisionEventListener(this, callback);
    }
    #endregion

    #region Getters/Setters
    /*!
     * \brief Start point of the trajectory.
     */
    public Vector3 StartPoint
    {
        get
        {
            return vO.startPoint;
        }
    }
    /*!
     * \brief End point of the trajectory.
     */
    public Vector3 EndPoint
    {
        get
        {
            return vO.endPoint;
        }
    }

    /*!
     * \brief Initial velocity of the projectile along the trajectory.
     */
    public Vector3 VelocityComponent
    {
        get
        {
            return vO.velocityComponent;
        }
    }

    /*!
     * \brief Total duration the projectile takes to reach end point.
     */
    public float TimeOfFlight
    {
        get
        {
            return vO.timeOfFlight;
        }
    }

    /*!
     * \brief Travel distance of the trajectory from start to end points.
     */
    public float TravelDistance
    {
        get
        {
            return vO.travelDistance;
        }
    }

    /*!
     * \brief Height at which the trajectory has maximum elevation.
     */
    public float MaxHeight
    {
        get
        {
            return vO.maxHeight;
        }
    }

    public float TotalTimeOfFlight
    {
        get
        {
            float selfTime = this.TimeOfFlight;
            // Sums only extensions already generated. Until some lookup goes past TimeOfFlight,
            // this is just this trajectory's own time.
            return extensionTrajectory == null ? selfTime : selfTime + extensionTrajectory.TotalTimeOfFlight;
        }
    }

    /*!
     * \brief Gets the predicted point at a point after a specified lapsed time. 
     * \param time Time at which the point has to be computed.
     * \param checkForCollisions Should event collisions be checked at this point to trigger collision callbacks. Note: This will raise a call in the physics engine which may be heavy. Use this only if needed.
     * \return Position of the object during lapsed time.
     */
    public abstract Vector3 GetPointAtTime(float time, bool checkForCollision = true);
    /*!
     * \brief Gets the velocity of trajectory object as it exits the trajectory extents 
     */
    public abstract Vector3 ExitVelocity { get; }
    /*!
     * \brief Gets the time of flight to reach a specified height.
     * \param height Height for which the time has to be computed.
     * \param returnLatest Sets if the higher or lower of the time values has to be returned
     * \return Time of flight to target height
     */
    public abstract float GetTimeAtHeight(float height, bool returnLatest = true);
    /*!
     * \brief Gets the orientation of the object at a point on the trajectory. 
     * \param time The time at which the orientation is to be calculated.
     * \return Forward vector at the point in trajectory.
     */
    public abstract Vector3 GetForwardVectorAtTime(float time);
    /*!
     * \brief Gets the time at which the object has traveled a given horizontal distance.
    * \param displacement Horizontal distance.
     */
    public abstract float GetTimeAtDisplacement(float displacement);
    #endregion

    #region Abstract Methods
    protected abstract Trajectory ExtendTrajectoryToGround();
    #endregion	

    #region IDisposable
    /// <summary>
    /// |---- <br /><br />
    /// 
    /// 1. Dispose extension trajectory <br />
    /// 2. Remove from the physics registry <br />
    /// 3. Deallocate<br />
    /// 
    /// ---|<br />
    /// </summary>
    public void Dispose()
    {
        // Disposes the whole extension chain recursively before removing this trajectory from
        // physics and debugging.
        if (extensionTrajectory != null)
        {
            extensionTrajectory.Dispose();
        }

        TrajectoryPhysics.CleanUp(this);

        TrajectoryDebugger.DeRegisterForVisualDebug(this);
    }
    /// <summary>
    /// |---- <br /><br />
    /// 
    /// Dispose extension trajectory <br />
    /// Remove from the physics registry <br />
    /// Deallocate<br />
    /// 
    /// ---|<br />
    /// </summary>
    protected virtual void Dispose(bool isDisposing)
    {
        // The flag is ignored; both overloads perform the same cleanup.
        Dispose();
    }
    #endregion
}
