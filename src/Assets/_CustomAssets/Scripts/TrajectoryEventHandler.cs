using System;
using UnityEngine;
/// <summary>
/// EventArgs to pass collider and hit data as event parameters
/// </summary>
public class TrajectoryColliderEventArgs : EventArgs
{
    /// <summary>
    /// Normal direction where the static plane was hit
    /// </summary>
    public readonly Vector3 HitNormal;
    /// <summary>
    /// Obstacle on which to event was triggered
    /// </summary>
    public readonly TrajectoryObstacle Obstacle;

    public TrajectoryColliderEventArgs(TrajectoryObstacle obstacle, Vector3 hitNormal)
    {
        if (hitNormal.sqrMagnitude == 0)
            this.HitNormal = Vector3.forward;
        else
            this.HitNormal = hitNormal;
        
        this.Obstacle = obstacle;
    }
}

/// <summary>
/// Event handler class to register and manage trajectory events. 
/// </summary>
public class TrajectoryEventHandler
{
    /// <summary>
    /// Enumeration to identify the type of trajectory event
    /// </summary>
    public enum TrajectoryEventType
    {
        OnCollision
    }

    /// <summary>
    /// Occurs when the trajectory hits a registered trigger object
    /// </summary>
    static event EventHandler<TrajectoryColliderEventArgs> onCollision;

    public TrajectoryEventHandler()
    {
    }

    public static void AddEventListener(TrajectoryEventType type, EventHandler<TrajectoryColliderEventArgs> callback)
    {
        if (type == TrajectoryEventType.OnCollision)
        {
            onCollision += callback;
        }
    }

    public static void RemoveEventListener(TrajectoryEventType type, EventHandler<TrajectoryColliderEventArgs> callback)
    {
        if (type == TrajectoryEventType.OnCollision)
        {
            onCollision -= callback;
        }
    }
}
