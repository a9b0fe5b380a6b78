using UnityEngine;

/**
* Description: This class represents an obstacle as a vertically oriented quad in the game world. The
* 				implementation is based on the approach used to determine whether or not a point
*				lays in a certain plane located at some location in space.
**/
public class TrajectoryObstacleVerticalQuad : TrajectoryObstacle {

	/*--------------------------------------------------------
	INSTANCE VARIABLES
	--------------------------------------------------------*/

	[SerializeField]
	private float rotation;			// The y rotation of the quad in euler angles
	
	[SerializeField]
	private float width = 1;		// The width of the quad
	
	[SerializeField]
	private float height = 1;		// The height of the quad
	
	[SerializeField]
	private Vector3 forward = Vector3.forward;	// The forward component
	
	[SerializeField]
	private Vector3	right = Vector3.right;		// The right component
	
	[SerializeField]
	private bool isFinite = true;				// Determines whether the vertical quad is finite
	
	/*--------------------------------------------------------
	MONOBEHAVIOUR FUNCTIONS
	--------------------------------------------------------*/

	override protected void OnEnable() {
		TrajectoryPhysics.RegisterForCollision(this);
	}
	
	override protected void OnDisable() {
		TrajectoryPhysics.DeregisterForCollision(this);
	}
	
	/*--------------------------------------------------------
	PUBLIC FUNCTIONS
	--------------------------------------------------------*/

	/**
	 * Determines whether the given parabolic projectile's trajectory will collide with the VerticalQuad
	 * 
	 * @param pVO currVelocity The ProjectileVO in question.
	 * @param velocityComponent The velocity components.
	 * @param startPoint Start point of the probable trajectory.
	 * @param endPoint End point of the probable trajectory.
	 * @param timeOfFlight The trajectory's flight time.
	 *
	 * @return True if the given parabolic projectile collides with the orthogonal quad and the trajectory's hit point contained in the vo.
	 **/
	override public bool WillCollideParabolic( ProjectileVO pVO, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, out TrajectoryHitVO vo ) {
		var didCollide = false;
		var hitPoint = startPoint;
		var hitNormal = forward;
		
		float gravity = Mathf.Abs( Physics.gravity.y );
		// Only used when Drag > 0. With zero drag this is infinite. Mass 1, gravity 9.81 and drag
		// 0.5 give a squared terminal speed of 19.62.
		float vTerminal = Mathf.Sqrt(pVO.Mass * gravity/pVO.Drag);
		float vTerminalSquared = vTerminal*vTerminal; 
		
		var time = -1f;
		var vTotal = Mathf.Sqrt( velocityComponent.x * velocityComponent.x + velocityComponent.z * velocityComponent.z );
		var dirXAB = forward.x;
		var dirZAB = forward.z;
		// Horizontal distance from the start to the quad's plane, measured along the normal.
		var lineProductAB = forward.x * ( transform.position.x - startPoint.x ) + forward.z * ( transform.position.z - startPoint.z );
		var dir = new Vector3( velocityComponent.x, 0f, velocityComponent.z ); dir.Normalize();
		
		// An end point within 0.001 of the plane counts as a hit at the end of the flight.
		if( IsPointOnPlane( forward, transform.position, endPoint ) ) {
			time = timeOfFlight;
			didCollide = true;
		} else if( pVO.Drag > 0 ) {
			// Horizontal distance to the plane along the travel direction, scaled by g over the
			// squared terminal speed.
			var value = lineProductAB * gravity / vTerminalSquared / ( dirXAB*dir.x + dirZAB*dir.z );
			// Inverts the drag travel s = vT²/g·ln(1 + g·v·t/vT²) to get the time at which
			// distance s is covered.
			time = vTerminalSquared * ( Mathf.Exp( value ) - 1 ) / ( gravity * Mathf.Abs( vTotal ) );
			didCollide = time >= 0f && time <= timeOfFlight;
		} else {
			// Travel parallel to the plane divides by zero. The resulting infinity or NaN fails
			// both range checks, so there is no hit.
			time = lineProductAB / ( dirXAB * velocityComponent.x + dirZAB * velocityComponent.z );
			didCollide = time >= 0f && time <= timeOfFlight;
		}
		
		if( didCollide ) {
			// The angle between the horizontal travel direction and the quad's right vector.
			var theta = Mathf.Acos(Vector3.Dot ( dir,right )/(dir.magnitude*right.magnitude));
			// Distance along the path at which the sphere's surface first meets the plane. It
			// equals the radius when the angle is 90°, and is twice the radius at 30°.
			var playerRadius = pVO.Radius / Mathf.Sin( theta );
			
			if( pVO.Drag > 0 ) {
				// Converts that distance into a time span with the same drag formula and moves the
				// hit time back by it.
				var expTemp = Mathf.Exp( gravity * playerRadius / vTerminalSquared );
				time -= vTerminalSquared / ( gravity * vTotal ) * ( expTemp - 1f );
			} else time -= playerRadius / vTotal; 
			
			hitPoint = ParabolicTrajectory.GetPointAtTime( pVO, velocityComponent, startPoint, endPoint, time );
			
			// Flips the normal to face the incoming projectile when it travels along forward.
			if( Vector3.Dot( dir, forward )/(dir.magnitude*forward.magnitude) > 0f ) hitNormal *= -1;
			
			// Check if the point is contained within the bounds of the plane
			if( isFinite ) {
				// The offset is along y despite its name. It moves the second pair of bounding
				// lines vertically by the radius in opposite directions.
				var zOffset = new Vector3( 0, pVO.Radius, 0 );
				var contained0 = IsPointWithinLines( boundPoints[3], boundPoints[0], boundPoints[2], boundPoints[1], hitPoint );
				var contained1 = IsPointWithinLines( boundPoints[0] + zOffset, boundPoints[1] + zOffset, boundPoints[3] - zOffset, boundPoints[2] - zOffset, hitPoint );
				didCollide = contained0 && contained1;
			}
		}
		
		// vo is filled even on a miss, with a time that may be -1 or out of range.
		vo = new TrajectoryHitVO( hitNormal, hitPoint, this, time );
		return didCollide;
	}
	
	/**
	 * Determines whether the given non-parabolic projectile's trajectory will collide with the VerticalQuad
	 * 
	 * @param pVO currVelocity The ProjectileVO in question.
	 * @param velocityComponent The velocity components.
	 * @param startPoint Start point of the probable trajectory.
	 * @param endPoint End point of the probable trajectory.
	 * @param timeOfFlight The trajectory's flight time.
	 *
	 * @return True if the given non-parabolic projectile collides with the orthogonal quad and the trajectory's hit point contained in the vo.
	 **/
	override public bool WillCollideLinear( ProjectileVO pVO, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint,
		float timeOfFlight, out TrajectoryHitVO vo ) {
		var didCollide = false;
		var hitPoint = startPoint;
		var hitNormal = forward;
		
		var time = -1f;
		var vTotal = Mathf.Sqrt( velocityComponent.x * velocityComponent.x + velocityComponent.z * velocityComponent.z );
		var dir = new Vector3( velocityComponent.x, 0f, velocityComponent.z ); dir.Normalize();
		var dirXAB = forward.x;
		var dirZAB = forward.z;
		var lineProductAB = forward.x * ( transform.position.x - startPoint.x ) + forward.z * ( transform.position.z - startPoint.z );
		
		if( IsPointOnPlane( forward, transform.position, endPoint ) ) {
			time = timeOfFlight;
			didCollide = true;
		} else {
			// Same plane-crossing time as the zero-drag case of the parabolic check.
			time = lineProductAB / ( dirXAB * velocityComponent.x + dirZAB * velocityComponent.z );
			didCollide = time >= 0f && time <= timeOfFlight;
		}
		
		if( didCollide ) {
			var theta = Mathf.Acos(Vector3.Dot ( dir,right )/(dir.magnitude*right.magnitude));
			var playerRadius = pVO.Radius / Mathf.Sin( theta );
			time -= playerRadius / vTotal;
			// Evaluated at the adjusted time, so the hit point is where the sphere touches the
			// plane rather than where its centre crosses it.
			hitPoint = LinearTrajectory.GetPointAtTime( velocityComponent, startPoint, time );
			
			if( Vector3.Dot( dir, forward )/(dir.magnitude*forward.magnitude) > 0f ) hitNormal *= -1;
			
			// Check if the point is contained within the bounds of the plane
			if( isFinite ) {
				var zOffset = new Vector3( 0, pVO.Radius, 0 );
				var contained0 = IsPointWithinLines( boundPoints[3], boundPoints[0], boundPoints[2], boundPoints[1], hitPoint );
				var contained1 = IsPointWithinLines( boundPoints[0] + zOffset, boundPoints[1] + zOffset, boundPoints[3] - zOffset, boundPoints[2] - zOffset, hitPoint );
				didCollide = contained0 && contained1;
			}
		}
		
		vo = new TrajectoryHitVO( hitNormal, hitPoint, this, time );
		return didCollide;
	}
	
	/*--------------------------------------------------------
	GETTERS / SETTERS
	--------------------------------------------------------*/
	
	/**
	 * Returns the width of the quad.
	 *
	 * @return The width of the quad.
	 **/
	public float Width {
		get { return width; }
	}
	
	/**
	 * Returns the height of the quad.
	 *
	 * @return The height of the quad.
	 **/
	public float Height {
		get { return height; }
	}
	
	/**
	 * Returns the right vector of the quad.
	 *
	 * @return The right vector of the quad.
	 **/
	public Vector3 Right {
		get { return right; }
	}
	
	/**
	 * Returns the normal vector of the quad.
	 *
	 * @return The normal vector of the quad.
	 **/
	public Vector3 Normal {
		get { return forward; }
	}
	
	/**
	 * Returns whether the quad is finite.
	 *
	 * @return Whether the quad is finite.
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
	private bool IsPointWithinLines( Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1, Vector3 p ) {
		// Same side test as the ground: a point exactly on a line counts as outside.
		var a = Vector3.Cross(p-a0, a1-a0);
		var b = Vector3.Cross(p-b0, b1-b0);
		
		return Vector3.Dot(a, b) < 0;
	}
	
	/**
	 * Verifies whether the given pointToCheck resides on the plane defined by the normal
	 * and the pointOnPlane.
	 *
	 * Source: http://www.gamedev.net/topic/407098-point-in-plane/
	 * @param normal The normal of the Plane.
	 * @param pointOnPlane A known position on the plane.
	 * @param pointToCheck The point in question.
	 * 
	 * @return true if the point is upon the plane.
	 **/
	private bool IsPointOnPlane ( Vector3 normal, Vector3 pointOnPlane, Vector3 pointToCheck ) {
		// The 0.001 tolerance also scales with the normal's length, since the normal is not
		// normalised here.
		return Mathf.Abs( Vector3.Dot( normal, pointToCheck - pointOnPlane ) ) <= .001f;
	}
}
