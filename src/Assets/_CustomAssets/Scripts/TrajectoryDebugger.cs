using System;
using System.Collections.Generic;
using UnityEngine;

public class TrajectoryDebugger : MonoBehaviour
{
    #region Fields
    static string name = "TrajectoryDebugger";
    /*!
    * \brief Static instance of the object for privileged access.
    */
    static TrajectoryDebugger instance;
    /*!
    * \brief Gameobject to enclose the instance. Used for destruction.
    */
    static GameObject container;
    /*!
     * \brief Enable/Disable Debugging. Shows the predicted path at every frame update to the editor (as through scene view)
     */
    static bool isDebugEnabled = false;
    /*!
     * \brief Interval between 2 Debugging check points. Smaller the value, higher the resolution and greater the load
     */
    static float pathResolution = 0.02f;
    /// <summary>
    /// Trajectory objects registered to receive visual debugging.
    /// </summary>
    static List<Trajectory> trajectories = new List<Trajectory>();
    #endregion

    #region Methods
    #region Logging and Debugging
    public static void Log(string message)
    {
        if (!isDebugEnabled)
            return;

        Debug.Log("[" + name + "] " + message);
    }

    public static void Log(string className, string message)
    {
        if (!isDebugEnabled)
            return;

        Debug.Log("[" + className + "] " + message);
    }

    /// <summary>
    /// |---- <br /><br />
    /// 
    /// - Checks if the instance variable is valid and not a null value <br />
    /// - Creates a new game object that will act as the container for this instance.<br />
    /// - Adds this class as a component to the gameobject.<br />
    /// 
    /// ---|<br />
    /// </summary>
    static void Init()
    {
        if (instance == null)
        {
            container = new GameObject("_" + name);
            instance = container.AddComponent<TrajectoryDebugger>();
        }
    }

    /// <summary>
    /// |--- <br />
    /// 
    /// - Draws trajectory lines in the scene view with a resolution of pathResolution.
    /// 
    /// ---|<br />
    /// </summary>
    static void InvalidateVisualDebug()
    {
        Trajectory trajectory;
        Vector3 p1 = Vector3.zero, p2 = Vector3.zero;
        float timer;

        // If debug enabled, show different trajectories until next collision
        for (int i = 0; i < trajectories.Count; i++)
        {
            trajectory = trajectories[i];
            timer = 0;

            p1 = trajectory.StartPoint;
            
            while (timer < trajectory.TimeOfFlight)
            {
                p2 = trajectory.GetPointAtTime(Mathf.Min(trajectory.TimeOfFlight, timer), false);

                Debug.DrawLine(p1, p2, Color.magenta);

                p1 = p2;
                timer += pathResolution;
            }

            Debug.DrawLine(p1, trajectory.EndPoint, Color.magenta);
        }
    }

    /// <summary>
    /// |--- <br />
    /// 
    /// On Update, execute this method.<br />
    /// 
    /// - Invalidates visual debugging for trajectories
    /// 
    /// ---|<br />
    /// </summary>
    void Update()
    {
        if (!isDebugEnabled)
            return;

        InvalidateVisualDebug();
    }

    /// <summary>
    /// |--- <br />
    /// 
    /// - Sets the static variable to null.<br />
    /// - Destroys the container gameobject.<br />
    /// - Sets the container variable to null.<br />
    /// 
    /// ---|<br />
    /// </summary>
    void Destroy()
    {
        instance = null;
        GameObject.Destroy(container);
        container = null;
    }
    #endregion

    #region "Properties"
    /// <summary>
    /// Enable or Disable Trajectory Prediction.
    /// </summary>
    public static bool IsDebugEnabled
    {
        get
        {
            return isDebugEnabled;
        }
        set
        {
            isDebugEnabled = value;
        }
    }
    /// <summary>
    /// Get/Set the Debug render resolution. Value must b/w 0.5 and 0.01. Higher the value, better the performance lesser the quality.
    /// </summary>
    public static float PathResolution
    {
        get
        {
            return pathResolution;
        }
        set
        {
            pathResolution = Mathf.Max(0.01f, Mathf.Min(0.5f, value));
        }
    }
    #endregion
    #endregion


    /// <summary>
    /// |--- <br />
    /// 
    ///  - Allow the trajectory to be displayed in the scene view <br />
    /// 
    /// ---|<br />
    /// </summary>
    public static void RegisterForVisualDebug(Trajectory trajectory)
    {
        Init();

        if (trajectories.Contains(trajectory))
            return;

        trajectories.Add(trajectory);
    }

    /// <summary>
    /// |--- <br />
    /// 
    ///  - Stop the trajectory from being displayed in the scene view
    /// 
    /// ---|<br />
    /// </summary>
    public static void DeRegisterForVisualDebug(Trajectory trajectory)
    {
        trajectories.Remove(trajectory);
    }
}
