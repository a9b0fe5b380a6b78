using UnityEngine;

/**
* Description: This class represents a data structure used to encapsulate information collected during a collision event.
**/
public class TrajectoryCollisionEventArgs {
	
	/*--------------------------------------------------------
	INSTANCE VARIABLES
	--------------------------------------------------------*/

	private readonly TrajectoryHitVO vo;
	
	/*--------------------------------------------------------
	CONSTRUCTOR
	--------------------------------------------------------*/

	/**
        * Constructs the custom event arguments class using the given data.
        *
        * @param vo A collision event VO.
        **/
        public TrajectoryCollisionEventArgs( TrajectoryHitVO vo ) { this.vo = vo; }

        /*--------------------------------------------------------
        PUBLIC FUNCTIONS
        --------------------------------------------------------*/

        /**
        * Returns the component of the specified type from the game object hit.
        *
        * @return The component of the specified type from the game object hit.
        **/
	public T GetComponent<T>() where T : Component {
		// Null when the hit carries no obstacle; callers must handle a null result.
		if( vo.HitObstacle != null ) return vo.HitObstacle.GetComponent<T>();
		return null;
	}
	
	/*--------------------------------------------------------
	GETTER / SETTER
	--------------------------------------------------------*/

	/**
        * Returns whether the projectile hit a trigger or an ordinary collidable.
        *
        * @return Whether the projectile hit a trigger or an ordinary collidable.
        **/
	public bool IsTrigger { get { return vo.IsTrigger; } }

        /**
        * Returns the Vector3 representation of the hit point determined by the collision event.
        *
        * @return The Vector3 representation of the hit point.
        **/
        public Vector3 HitPoint { get { return vo.HitPoint; } }

        /// <summary>
        /// The obstacle is left out; only the trigger flag, normal and point are printed.
        /// </summary>
        public override string ToString() {
                return "[TrajectoryCollisionEventArgs] isTrigger: " + vo.IsTrigger +
                        ", HitNormal: " + vo.HitNormal +
                        ", HitPoint: " + vo.HitPoint;
        }
}
