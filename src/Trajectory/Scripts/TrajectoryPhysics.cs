using System.Collections.Generic;
using UnityEngine;

/**
* Description: This class effectively simulates physics for projectiles that draw a linear or parabolic
*				trajectory.
**/
public class TrajectoryPhysics {
		
	/*--------------------------------------------------------
	CONSTANTS
	--------------------------------------------------------*/

	private const float MAX_GROUND_Y = 1000f;	// The ground's max value
	/// <summary>
	/// Ground height is clamped to this range by SetAsGround.
	/// </summary>
	private const float MIN_GROUND_Y = -1000f;	// The ground's min value.

        /*--------------------------------------------------------
        STATIC VARIABLES
        --------------------------------------------------------*/

	private static float						          groundY = MIN_GROUND_Y;						// Stores the y value of the ground
	/// <summary>
	/// Static state shared by every trajectory; all lookups below are keyed by Trajectory.ID.
	/// </summary>
	private static List<TrajectoryObstacle>				obstacles = new List<TrajectoryObstacle>();		// Maintains a list of the obstacles
	private static Dictionary<int, HitEventVO>			hitLookUp = new Dictionary<int, HitEventVO>();	// Maps colliding TrajectoryNode IDs to HitEventVOs
	private static Dictionary<int, LinkedNode<int>>	    hierarchyLookUp = new Dictionary<int, LinkedNode<int>>();	// Maps TrajectoryNodes to hierarchy representation using their IDs
	/// <summary>
	/// A key may exist with a null value, so lookups must check for null before invoking.
	/// </summary>
	private static Dictionary<int, TrajectoryCollisionEventHandler>		eventsLookUp = new Dictionary<int, TrajectoryCollisionEventHandler>();

	/*--------------------------------------------------------
	STATIC PRIVATE FUNCTIONS
	--------------------------------------------------------*/

	/**
	 * Call the collision event of the trajectory's hierarchy.
         *
         * @param trajectory The Trajectory whose hiearchy will be used to determine whether or not to call the Game Object's collision event.
         * @param vo The data structure storing the information about the collision.
         **/
        private static void InvokeCollisionEvent( Trajectory trajectory, TrajectoryHitVO vo ) {
                // Fires this trajectory's listeners first, then each ancestor's, walking Parent
                // links to the root. Only IDs already in the hierarchy get events, and each
                // listener node gets its own args instance.
                int id = trajectory.ID;
                if( !hierarchyLookUp.ContainsKey( id ) ) return;
                
                var target = hierarchyLookUp[id];
                do {
                        int cursor = target.Value;
                        // An entry can be null if a null callback was added.
                        if( eventsLookUp.ContainsKey( cursor ) && eventsLookUp[cursor] != null ) eventsLookUp[cursor]( new TrajectoryCollisionEventArgs( vo ) );
                        target = target.Parent; // Ascend the hierarchy
                } while ( target != null );
        }
        
        /**
         * Removes the trajectory from the hierarchy.
         *
         * @param trajectory The trajectory to be removed.
         **/
	private static void RemoveFromHierarchy( Trajectory trajectory ) {
		// Removes the whole chain, not just this node: every descendant and ancestor loses its
		// entry. The nodes' Parent and Child links are left as they are.
		int id = trajectory.ID;
		if( !hierarchyLookUp.ContainsKey( id ) ) return;
		
		lock( hierarchyLookUp ) {
			// Get all the descendents/ancestors
			var idList = new List<LinkedNode<int>>();
			var target = hierarchyLookUp[id]; // Get the target reference
			target.GetDescendents( idList ); // Get the children
			target.GetAncestors( idList ); // Get the parents
			
			// Remove the (valid) IDs
			for( int idx = 0; idx < idList.Count; ++idx ) hierarchyLookUp.Remove( idList[idx].Value );
			hierarchyLookUp.Remove( id ); // Remove self
		}
	}

	/*--------------------------------------------------------
	STATIC PUBLIC FUNCTIONS
	--------------------------------------------------------*/
	
	/**
	 * Adds a collision event listener for this instance.
         *
         * @param callback The function that should be called when a collision event occurs. Method should accept a TrajectoryCollisionEventArgs as paramter.
         **/
        public static void AddCollisionEventListener( Trajectory trajectory, TrajectoryCollisionEventHandler callback ) {
                // Each ID holds one multicast delegate; adding the same callback twice makes it
                // run twice.
                lock( eventsLookUp ) {
			int id = trajectory.ID;
                        // Seeding with null lets += work, since null plus a delegate yields that
                        // delegate.
                        if( !eventsLookUp.ContainsKey( id ) ) eventsLookUp.Add( id, null ); // Initiate the key
                        eventsLookUp[id] += callback; // Append the method
                }
        }

        /**
	 * Removes a collision event listener for this instance.
         *
         * @param callback The function to remove from the collision event delegate.
         **/
	public static void RemoveCollisionEventListener( Trajectory trajectory, TrajectoryCollisionEventHandler callback ) {
		lock( eventsLookUp ) {
			int id = trajectory.ID;
			if( eventsLookUp.ContainsKey( id ) ) {
                                eventsLookUp[id] -= callback;
                                // Drops the key once the last callback is gone, so ContainsKey
                                // means listeners exist.
                                if( eventsLookUp[id] == null ) eventsLookUp.Remove( id ); // Clean the entry
                        }
		}
	}

	/**
	 * Removes all collision event listeners for this instance.
         **/
        public static void RemoveCollisionEventListener( Trajectory trajectory ) {
                // This overload drops every listener for the ID at once.
                lock( eventsLookUp ) {
			int id = trajectory.ID;
                        if( eventsLookUp.ContainsKey( id ) ) {
                                eventsLookUp[id] = null; // Get rid of it
                                eventsLookUp.Remove( id );
                        }
                }
        }

	/*--------------------------------------------------------
	GETTERS / SETTERS
	--------------------------------------------------------*/
	
	public static float GroundY { get { return groundY; } }
	
	/*--------------------------------------------------------
	OBSTACLE MANAGEMENT
	--------------------------------------------------------*/
	
	/**
	 * Sets the given ground as the default one.
         *
         * @param ground The TrajectoryObstacleGround ground to set as system ground.
         **/
	public static void SetAsGround( TrajectoryObstacleGround ground ) {
		// Clamps the ground to ±1000 and writes the clamped y back, so a ground at y 1500 is moved
		// to 1000.
		groundY = Mathf.Max( MIN_GROUND_Y, Mathf.Min( MAX_GROUND_Y, ground.transform.position.y ) ); // Keep the height within the bounds of the processor range
		var pos = ground.transform.position;
		pos.y = groundY;
		ground.transform.position = pos;
	}
	
	/**
	 * Adds the given obstacle to the list of obstacles used in collision detection checks.
         *
         * @param obstacle A TrajectoryObstacle.
         **/
        public static void RegisterForCollision( TrajectoryObstacle obstacle ) {
                // Duplicates are ignored so that each obstacle is tested only once per check.
                if( obstacles.Contains( obstacle ) ) return;
                obstacles.Add( obstacle );
        }

        /**
	 * Removes the given obstacle from the list of obstacles used in collision detection checks. 
         *
         * @param obstacle A TrajectoryObstacle.
         **/
	public static void DeregisterForCollision( TrajectoryObstacle obstacle ) {
		if( obstacles == null ) return;
                // Removing an obstacle that is not registered does nothing.
                obstacles.Remove( obstacle );
        }
        
        /*--------------------------------------------------------
	COLLISION DETECTION
	--------------------------------------------------------*/
	
	/**
	 * Determines whether the given projectile parabolic trajectory will collide with any of the registered obstacles.
         *
         * @param pVO The ProjectileVO in question.
         * @param velocityComponent The velocity components.
         * @param startPoint Start point of the probable trajectory.
         * @param endPoint End point of the probable trajectory.
         * @param timeOfFlight The trajectory's flight time.
         * @param vo Out parameter containing information about the collision detection check.
         * @param triggerHitVos A list of HitData objects for the parabolic trajectory when it intersects a trigger.
         *
         * @return True if the projectile collides with an obstacle.
         **/	
        public static bool DoCollisionCheckParabolic (
		ProjectileVO pVO, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, 
		out TrajectoryHitVO vo, List<TrajectoryHitVO> triggerHitVos ) {
		var didCollide = false;
		// A HitTime of float.MaxValue makes any real non-trigger hit earlier. collectionVO is
		// overwritten by each out call.
		var hitVO = new TrajectoryHitVO( Vector3.forward, Vector3.zero, float.MaxValue );
		var collectionVO = new TrajectoryHitVO( Vector3.forward, Vector3.zero, float.MaxValue );
           
		// Iterate through each registered obstacle
		for( int i = 0; i < obstacles.Count; ++i ) {
			if( obstacles[i].WillCollideParabolic( pVO, velocityComponent, startPoint, endPoint, timeOfFlight, out collectionVO ) ) {
				// Trigger hits never stop the projectile. All of them are appended, in
				// registration order, to the caller's list, which must not be null and is not
				// cleared.
				if( collectionVO.HitObstacle.IsTrigger ) triggerHitVos.Add( collectionVO ); // Special trigger events
				else {
					didCollide = true; // A non-trigger collision's HitData will hold priority
					// The earliest non-trigger hit wins; on a tie, the obstacle registered first
					// is kept.
					if( collectionVO.HitTime < hitVO.HitTime ) hitVO = collectionVO;
				}
			}
		}
	
		// Falls back to a ground hit only when no obstacle was hit and the path already ends
		// resting on the ground. Example: groundY 0 and radius 0.5 accept endPoint.y from 0.499 to
		// 0.501.
		if( !didCollide && Mathf.Abs( endPoint.y - groundY - pVO.Radius ) <= .001f ) {
			didCollide = true; // No need to check for collision if latest value has been been reset in this pass
			// A ground hit has an upward normal and occurs at the full flight time.
			hitVO = new TrajectoryHitVO( Vector3.up, endPoint, timeOfFlight ); // Simulate the hit data
		}
		
		// With no hit at all, vo is the sentinel with HitTime float.MaxValue.
		vo = hitVO;
		return didCollide;
	}
	
	/**
	 * Determines whether the given projectile linear trajectory will collide with any of the registered obstacles.
	 * 
	 * @param pVO The ProjectileVO in question.
	 * @param velocityComponent The velocity components.
	 * @param startPoint Start point of the probable trajectory.
	 * @param endPoint End point of the probable trajectory.
	 * @param timeOfFlight The trajectory's flight time.
	 * @param vo Out parameter containing information about the collision detection check.
	 * @param triggerHitVos A list of HitData objects for the linear trajectory when it intersects a trigger.
	 *
	 * @return True if the projectile collides with an obstacle.
	 **/	
	public static bool DoCollisionCheckLinear (
		ProjectileVO pVO, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, 
		out TrajectoryHitVO vo, List<TrajectoryHitVO> triggerHitVos ) {
		var didCollide = false;
		var hitVO = new TrajectoryHitVO( Vector3.forward, Vector3.zero, float.MaxValue );
		var collectionVO = new TrajectoryHitVO( Vector3.forward, Vector3.zero, float.MaxValue );
           
		// Iterate through each registered obstacle
		for( int i = 0; i < obstacles.Count; ++i ) {
			// Same selection rules as the parabolic check: triggers are collected, and the
			// earliest solid hit wins.
			if( obstacles[i].WillCollideLinear( pVO, velocityComponent, startPoint, endPoint, timeOfFlight, out collectionVO ) ) {
				if( collectionVO.HitObstacle.IsTrigger ) triggerHitVos.Add( collectionVO ); // Special trigger events
				else {
					didCollide = true; // A non-trigger collision's HitData will hold priority
					if( collectionVO.HitTime < hitVO.HitTime ) hitVO = collectionVO;
				}
			}
		}
	
		if( !didCollide && Mathf.Abs( endPoint.y - groundY - pVO.Radius ) <= .001f ) {
			didCollide = true; // No need to check for collision if latest value has been been reset in this pass
			hitVO = new TrajectoryHitVO( Vector3.up, endPoint, timeOfFlight ); // Simulate the hit data
		}
		
		vo = hitVO;
		return didCollide;
	}

	/*--------------------------------------------------------
	COLLISION EVENTS
	--------------------------------------------------------*/
	
	/**
	 * Registers the given trajectory for the given isolated collision event by using the projectiles unique ID as a key to a TrajectoryHitDO.
	 *
	 * @param trajectory The trajectory associated with the collision event.
	 * @param hitVo Data associated with the collision event.
	 **/
	public static void RegisterForCollisionEvent( Trajectory trajectory, TrajectoryHitVO hitVo ) {
		int id = trajectory.ID;
		// The single-hit overload ignores hitVo if the ID is already registered, whereas the list
		// overload appends.
		if( !hitLookUp.ContainsKey( id ) ) hitLookUp.Add( id, new HitEventVO( hitVo ) );
		// A lone hierarchy node lets InvokeCollisionEvent reach at least this trajectory's own
		// listeners.
		if( !hierarchyLookUp.ContainsKey( id ) ) hierarchyLookUp.Add( id, new LinkedNode<int>( id ) ); // Append hierarchy
	}
	
	/**
	 * Registers the given trajectory for the given collision events by using the projectiles unique ID as a key to a TrajectoryHitDO.
	 *
	 * @param trajectory The trajectory in question.
	 * @param hitVos A list of hit VOs.
	 **/
	public static void RegisterForCollisionEvent( Trajectory trajectory, List<TrajectoryHitVO> hitVos ) {
		int id = trajectory.ID;
		if( !hitLookUp.ContainsKey( id ) ) hitLookUp.Add( id, new HitEventVO( hitVos ) );
		else hitLookUp[id].AddHitVo( hitVos );
		if( !hierarchyLookUp.ContainsKey( id ) ) hierarchyLookUp.Add( id, new LinkedNode<int>( id ) ); // Append hierarchy
	}
	
	/**
	 * Deregisters the projectile from collision events associated with the isolated trajectory's event.
	 *
	 * @param trajectory The Trajectory with a collision callback initiation against it. 
	 **/
	public static void DeregisterForCollisionEvent( Trajectory trajectory ) {
		int id = trajectory.ID;
		if( hitLookUp.ContainsKey( id ) ) {
			// Clears the hit list before dropping the entry; hierarchy and listeners are left
			// untouched.
			hitLookUp[id].Dispose();
			hitLookUp.Remove( id );
		}
	}
	
	/**
	 * Constructs the hiearchy with children first because the provided parent is the destination of events.
	 * @param parent The parent trajectory.
	 * @param child The child trajectory whose collision event callbacks will invoke the parent's.
	 **/
	public static void ConstructHierarchy( Trajectory parent, Trajectory child ) {
		int parentId = parent.ID;
		int childId = child.ID;
		
		if( !hierarchyLookUp.ContainsKey( parentId ) ) hierarchyLookUp.Add( parentId, new LinkedNode<int>( parentId ) ); // Add to book
		if( !hierarchyLookUp.ContainsKey( childId ) ) hierarchyLookUp.Add( childId, new LinkedNode<int>( childId ) ); // Add to book
		
		// A parent keeps one Child, so linking a second child replaces it. The earlier child's
		// Parent link still points here, so its events still bubble up.
		hierarchyLookUp[parentId].Child = hierarchyLookUp[childId]; // Construct the hierarchy with children first
		// Events travel through this Parent link: a child's collisions also fire the parent's
		// listeners.
		hierarchyLookUp[childId].Parent = hierarchyLookUp[parentId];
	}
	
	/**
	 * Cleans up hierarchy and event listener references associated with the trajectory.
	 * @param trajectory The Trajectory whose references will be cleaned up.
	 **/
	public static void CleanUp( Trajectory trajectory ) {
		// Hierarchy removal also takes out every linked ancestor and descendant.
		RemoveFromHierarchy( trajectory );
		RemoveCollisionEventListener( trajectory ); // Clear collision events
		DeregisterForCollisionEvent( trajectory ); // Clear anything about the trajectory passed
	}

	/**
	 * Executes the collision event check. The method will look-up the hit data associated with the projeectile trajectory and call respective events.
         * @param trajectory The trajectory whose ID will be used to look-up the hit data and proceed to call any events along the way, if it has collided but not yet allowed time to call the events.
         * @param progress The time that has progressed across the projectile's flight.
         **/ 
        public static void DoCollisionEventCheck( Trajectory trajectory, float progress ) {
		int id = trajectory.ID;
		if( !hitLookUp.ContainsKey( id ) ) return;
		
		var hitEventLog = hitLookUp[id];
		var hitVOList = hitEventLog.HitVOList;
		var previousHitTimestamp = hitEventLog.TimeStamp;
		
		// Progress may move either way. Forward fires hits with previous < HitTime ≤ progress, and
		// backward fires hits with previous > HitTime ≥ progress. Example: going from 0.5 to 0.8
		// fires hits at 0.7 and 0.8, but not the one at 0.5. Equal progress fires nothing.
		var branchDetected = progress > previousHitTimestamp;
		for( int i = 0; i < hitVOList.Count; ++i ) {
			if( ( branchDetected && previousHitTimestamp < hitVOList[i].HitTime && hitVOList[i].HitTime <= progress ) ||
				( !branchDetected && previousHitTimestamp > hitVOList[i].HitTime && hitVOList[i].HitTime >= progress ) ) {
				InvokeCollisionEvent( trajectory, hitVOList[i] ); // Handle callbacks
			}
		}				
		
		// The stored stamp starts at 0, so a hit at exactly 0 never fires going forward.
		hitEventLog.TimeStamp = progress;
		return;
	}

	/*--------------------------------------------------------
	PRIVATE CLASSES
	--------------------------------------------------------*/
	
	private class HitEventVO {

		private float time;
		private int depth;
		private List<TrajectoryHitVO> hitVoList = new List<TrajectoryHitVO>();

		public HitEventVO ( TrajectoryHitVO hitVo ) { AddHitVo( hitVo ); }
		public HitEventVO ( List<TrajectoryHitVO> hitVos ) { AddHitVo( hitVos ); }
		
		public void AddHitVo( TrajectoryHitVO hitVo ) { hitVoList.Add( hitVo ); }
		public void AddHitVo( List<TrajectoryHitVO> hitVos ) { hitVoList.AddRange( hitVos ); }

		/*--------------------------------------------------------
		GETTERS / SETTERS
		--------------------------------------------------------*/
		
		public List<TrajectoryHitVO> HitVOList { get { return hitVoList; } }

		/// <summary>
		/// Negative values are stored as 0.
		/// </summary>
		public float TimeStamp { get { return time; } set { time = Mathf.Max( 0, value ); } }

		public int Depth { get { return depth; } set { depth = Mathf.Max( 0, value ); } }
		
		/*--------------------------------------------------------
		PUBLIC FUNCTION
		--------------------------------------------------------*/

		public void Dispose() { hitVoList.Clear(); }
	}
}
