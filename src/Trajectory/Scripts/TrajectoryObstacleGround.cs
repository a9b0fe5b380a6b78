using UnityEngine;

/**
* Description: This class represents an obstacle as a ground plane.
* 				NOTE: The TrajectoryObstacleGround does not accept rotation
**/
public class TrajectoryObstacleGround :  TrajectoryObstacle {

	/*--------------------------------------------------------
	INSTANCE VARIABLES
	--------------------------------------------------------*/

	[SerializeField]
	private bool				isFinite;				// Determines if the ground is finite
	/// <summary>
	/// Shared by all grounds. OnEnable and OnDisable use it rather than this, so a second ground
	/// registers the first one again.
	/// </summary>
	private static TrajectoryObstacleGround instance;	// Stores a reference to the type
	
	[SerializeField]
	private float 				width = 1;				// The width of the ground
	
	[SerializeField]
	private float 				height = 1;				// The height/depth of the ground 
	
	/// <summary>
	/// Doubles as the ground's normal. It never follows the transform's rotation.
	/// </summary>
	private Vector3 			forward = Vector3.up;	// Represents the forward component
	private Vector3 			right = Vector3.right;	// Represents the right component
	
	/*--------------------------------------------------------
	MONOBEHAVIOUR FUNCTIONS
	--------------------------------------------------------*/

	private void Awake() {
		if(instance == null) instance = this; // If the instance is not yet referenced store it
		else TrajectoryDebugger.Log(name, "More than one (1) ground detected! Only the first one will be considered for collision!");
	}
	
	override protected void OnEnable() {
		TrajectoryPhysics.RegisterForCollision(instance);
		TrajectoryPhysics.SetAsGround(instance);
	}
	
	override protected void OnDisable() {
		TrajectoryPhysics.DeregisterForCollision(instance);
	}
	
	/*--------------------------------------------------------
	PUBLIC FUNCTIONS
	--------------------------------------------------------*/

	/**
	 * Determines whether the given parabolic projectile's trajectory will collide with the Ground
	 * 
	 * @param pVO currVelocity The ProjectileVO in question.
	 * @param velocityComponent The velocity components.
	 * @param startPoint Start point of the probable trajectory.
	 * @param endPoint End point of the probable trajectory.
	 * @param timeOfFlight The trajectory's flight time.
	 *
	 * @return True if the given parabolic projectile collides with the ground and the trajectory's hit point contained in the vo.
	 **/
	override public bool WillCollideParabolic( ProjectileVO pVO, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, out TrajectoryHitVO vo ) {
		// The hit is always reported at endPoint with the full flight time. vo is filled even when
		// this returns false.
		vo = new TrajectoryHitVO( forward, endPoint, this, timeOfFlight );
		// Collides when the end point is no more than one radius above the ground's y and lies
		// over its area.
		return endPoint.y <= transform.position.y + pVO.Radius && IsPointOverGround( endPoint );
	}
	
	/**
	 * Determines whether the given non-parabolic projectile's trajectory will collide with the Ground
	 * 
	 * @param pVO currVelocity The ProjectileVO in question.
	 * @param velocityComponent The velocity components.
	 * @param startPoint Start point of the probable trajectory.
	 * @param endPoint End point of the probable trajectory.
	 * @param timeOfFlight The trajectory's flight time.
	 *
	 * @return True if the given non-parabolic projectile collides with the ground and the trajectory's hit point contained in the vo.
	 **/
	override public bool WillCollideLinear( ProjectileVO pVO, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, out TrajectoryHitVO vo ) {
		vo = new TrajectoryHitVO( forward, endPoint, this, timeOfFlight );
		return endPoint.y <= transform.position.y + pVO.Radius && IsPointOverGround( endPoint );
	}
	
	/*--------------------------------------------------------
	GETTERS / SETTERS
	--------------------------------------------------------*/
	
	/**
	 * Returns the width of the ground plane.
	 *
	 * @return The width of the ground plane.
	 **/
	public float Width {
		get { return width; }
	}
	
	/**
	 * Returns the height/depth of the ground plane.
	 *
	 * @return The height/depth of the ground plane.
	 **/
	public float Height {
		get { return height; }
	}
	
	/**
	 * Returns the right vector of the ground plane.
	 *
	 * @return The right vector of the ground plane.
	 **/
	public Vector3 Right {
		get { return right; }
	}
	
	/**
	 * Returns the normal vector of the ground plane.
	 *
	 * @return The normal vector of the ground plane.
	 **/
	public Vector3 Normal {
		get { return forward; }
	}
	
	/**
	 * Returns whether the ground plane is finite.
	 *
	 * @return Whether the ground plane is finite.
	 **/
	public bool IsFinite {
		get { return isFinite; }
	}
	
	/*--------------------------------------------------------
	PRIVATE FUNCTIONS
	--------------------------------------------------------*/

	/**
	 * Verifies that the given point resides within a range defined by bounding lines.
	 *
	 * @param a0 The first point of the first bounding line.
	 * @param a1 The second point of the first bounding line.
	 * @param b0 The first point of the second bounding line.
	 * @param b1 The second point of the second bounding line.
	 * @param p The point in question.
	 * 
	 * @return True if the point is contained between the bounds defined by the lines.
	 **/
	private bool IsPointWithinLines(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1, Vector3 p) {
		// Each cross product's sign shows which side of its line p lies on. A negative dot means
		// opposite sides, that is between the lines. A point exactly on a line gives zero and
		// counts as outside.
		Vector3 a = Vector3.Cross(p-a0, a1-a0);
		Vector3 b = Vector3.Cross(p-b0, b1-b0);
		
		return Vector3.Dot(a, b) < 0;
	}

	/**
	 * Verifies that the given point lies over the ground plane: anywhere for an infinite ground, else within its width and height around its position.
	 *
	 * @param p The point in question.
	 * 
	 * @return True if the point lies over the ground plane.
	 **/
	private bool IsPointOverGround(Vector3 p) {
		if(!isFinite) return true;
		Vector3 c = transform.position;
		Vector3 w = right * width * .5f;
		// Cross(right, up) is the z axis, so width spans x and height spans z. With width 4, p
		// must be within 2 of the centre on x.
		Vector3 h = Vector3.Cross(right, forward) * height * .5f;
		// Flattened to the ground's height so every vector lies in one horizontal plane and the
		// side test reduces to a sign.
		p.y = c.y;
		// The first pair are the edges at -w and +w, the second the edges at -h and +h.
		return IsPointWithinLines(c - w - h, c - w + h, c + w - h, c + w + h, p) && IsPointWithinLines(c - h - w, c - h + w, c + h - w, c + h + w, p);
	}
}
