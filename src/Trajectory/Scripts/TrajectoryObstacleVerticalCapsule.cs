using UnityEngine;

/**
* Description: This class represents an obstacle as a vertically oriented capsule in the game world. The
*				implementation is based on the function for the circle in 2D converted to 3D application.
**/
public class TrajectoryObstacleVerticalCapsule : TrajectoryObstacle {

	/*--------------------------------------------------------
	INSTANCE VARIABLES
	--------------------------------------------------------*/

	[SerializeField]
	private float radius = 1;				// Represents the radius of the capsule
	
	[SerializeField]
	private float height = 1;				// Represents the height of the capsule
	
	[SerializeField]
	private bool isFinite = true;					// Determines whether or not the capsule is finite
	
	/*--------------------------------------------------------
	MONOBEHAVIOUR FUNCTIONS
	--------------------------------------------------------*/
	
	override protected void OnEnable() {
		// The obstacle takes part in collision checks only while enabled.
		TrajectoryPhysics.RegisterForCollision(this);
	}
	
	override protected void OnDisable() {
		TrajectoryPhysics.DeregisterForCollision(this);
	}
	
	/*--------------------------------------------------------
	PUBLIC FUNCTIONS
	--------------------------------------------------------*/
	
	/**
	 * Determines whether the given parabolic projectile's trajectory will collide with the Capsule
	 * 
	 * @param pVO currVelocity The ProjectileVO in question.
	 * @param velocityComponent The velocity components.
	 * @param startPoint Start point of the probable trajectory.
	 * @param endPoint End point of the probable trajectory.
	 * @param timeOfFlight The trajectory's flight time.
	 *
	 * @return True if the given parabolic projectile collides with the capsule and the trajectory's hit point contained in the vo.
	 **/
	override public bool WillCollideParabolic( ProjectileVO pVO, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, out TrajectoryHitVO vo ) {
		var didCollide = false;
		var hitPoint = startPoint;
		var hitNormal = Vector3.forward;
		
		// Only the magnitude of the y component is used, so gravity is assumed to act along y.
		float gravity = Mathf.Abs( Physics.gravity.y );
		// Terminal speed sqrt(m·g/drag). Example: mass 1, g 9.81, drag 0.5 gives about 4.43, so
		// its square is 19.62. With zero drag this is not finite, and it is used only in the Drag
		// > 0 branches.
		float vTerminal = Mathf.Sqrt(pVO.Mass*gravity/pVO.Drag);
		float vTerminalSquared = vTerminal * vTerminal;
		
		var time = -1f;
		// Horizontal speed only: the capsule is tested as a vertical circle in XZ, and height is
		// checked separately afterwards.
		var vTotal = Mathf.Sqrt( velocityComponent.x * velocityComponent.x + velocityComponent.z * velocityComponent.z );
		var dir = new Vector3( velocityComponent.x, 0f, velocityComponent.z ); dir.Normalize();
		
		// Offset from the start to the capsule axis in XZ. p is that squared distance minus radius
		// squared, and is negative when the start is inside the circle.
		var x_0 = transform.position.x - startPoint.x;
		var z_0 = transform.position.z - startPoint.z;
		var p = x_0 * x_0 + z_0 * z_0 - radius * radius;
		
		if( pVO.Drag > 0 ) {
			float r = dir.x * vTerminalSquared / gravity;
			float s = dir.z * vTerminalSquared / gravity;
			float t = r * r + s * s;
			float u = -2f * x_0 * r - 2f * z_0 * s;
			float v = u * u - 4 * t * p;
			
			// A negative discriminant means the horizontal path never meets the circle.
			if ( v < 0 ) {
				didCollide = false;
			} else {
				v = Mathf.Sqrt( v );
				float ti1 = (-u + v) / (2*t);
				float ti2 = (-u - v) / (2*t);
				
				// Since exp is increasing, the smaller root gives the first contact. Example: vT²
				// 19.62, g 9.81, vTotal 10 gives a factor of 0.2, so τ = ln 2 maps to 0.2 s.
				time = ( vTerminalSquared / ( gravity * vTotal ) ) * Mathf.Min( Mathf.Exp( ti1 ) - 1, Mathf.Exp( ti2 ) - 1 );
				// A negative time puts the entry behind the start. A time past timeOfFlight means
				// the trajectory ends first.
				didCollide = time >= 0f && time <= timeOfFlight;
			}
		} else {
			// Without drag, |(x_0,z_0) − t·(vx,vz)|² = radius² is an ordinary quadratic in t, and
			// C is its discriminant.
			var A = velocityComponent.x * velocityComponent.x + velocityComponent.z * velocityComponent.z;
			var B = -2f * x_0 * velocityComponent.x - 2 * z_0 * velocityComponent.z;
			var C = B * B - 4 * A * p;
			
			if( C < 0f ) {
				didCollide = false;
			} else {
				C = Mathf.Sqrt( C );
				// The smaller root is the moment of entering the circle.
				time = Mathf.Min( (-B + C) / (2 * A), (-B - C) / (2 * A) );
				didCollide = time >= 0f && time <= timeOfFlight;
			}
		}
		
		if( didCollide ) {
			// Step back by the radius of the player to check for impact - Time calculation
			var playerRadius = pVO.Radius;
			if( pVO.Drag > 0 ) {
				var expTemp = Mathf.Exp( gravity*playerRadius / vTerminalSquared );
				time -= vTerminalSquared / ( gravity * vTotal ) * ( expTemp - 1f );
			} else time -= playerRadius / vTotal;
			
			// Make the calculations
			hitPoint = ParabolicTrajectory.GetPointAtTime( pVO, velocityComponent, startPoint, endPoint, time );
			
			// Calculate the normal from the obstacle
			Vector3 obsPos = transform.position; 
			// Using the hit height makes the normal horizontal, pointing out from the axis.
			obsPos.y = hitPoint.y;
			hitNormal = ( hitPoint - obsPos ).normalized;
			
			// If the platform is finite, check that the hit point is within its height
			if( isFinite ) {
				// Example: height 2 and radius 0.5 accept hits within ±2 of the capsule's centre
				// y.
				var radiusCenterHeight = (height * .5f) + (radius * 2); // Slacken the height barrier to account for the cap of the capsule
				// A hit outside that band turns the result false, though vo still holds the
				// computed point and time.
				didCollide = hitPoint.y >= transform.position.y - (radiusCenterHeight) && hitPoint.y <= transform.position.y + (radiusCenterHeight);
			}
		}
		
		// vo is assigned on every path; its contents mean a hit only when the method returns true.
		vo = new TrajectoryHitVO( hitNormal, hitPoint, this, time );
		return didCollide;
	}
	
	/**
	 * Determines whether the given non-parabolic projectile's trajectory will collide with the Capsule
	 * 
	 * @param pVO currVelocity The ProjectileVO in question.
	 * @param velocityComponent The velocity components.
	 * @param startPoint Start point of the probable trajectory.
	 * @param endPoint End point of the probable trajectory.
	 * @param timeOfFlight The trajectory's flight time.
	 *
	 * @return True if the given linear projectile collides with the capsule and the trajectory's hit point contained in the vo.
	 **/
	override public bool WillCollideLinear( ProjectileVO pVO, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, out TrajectoryHitVO vo ) {
		// Uses the same circle test in XZ as the drag-free parabolic case; vertical motion is
		// ignored until the height check.
		var didCollide = false;
		var hitPoint = startPoint;
		var hitNormal = Vector3.forward;
		
		var time = -1f;
		var vTotal = Mathf.Sqrt( velocityComponent.x * velocityComponent.x + velocityComponent.z * velocityComponent.z );
		var dir = new Vector3( velocityComponent.x, 0f, velocityComponent.z ); dir.Normalize();
		
		var x_0 = transform.position.x - startPoint.x;
		var z_0 = transform.position.z - startPoint.z;
		
		var A = velocityComponent.x * velocityComponent.x + velocityComponent.z * velocityComponent.z;
		var B = -2f * x_0 * velocityComponent.x - 2 * z_0 * velocityComponent.z;
		var p = x_0 * x_0 + z_0 * z_0 - radius * radius;
		var C = B * B - 4 * A * p;
		
		if( C < 0f ) {
			didCollide = false;
		} else {
			C = Mathf.Sqrt( C );
			time = Mathf.Min( (-B + C) / (2 * A), (-B - C) / (2 * A) );
			didCollide = time >= 0f && time <= timeOfFlight;
		}
		
		if( didCollide ) {
			// Step back by the radius of the player to check for impact
			var playerRadius = pVO.Radius;
			// Moves back by the projectile radius at constant horizontal speed.
			time -= playerRadius / vTotal;
			
			// Make the calculations
			hitPoint = LinearTrajectory.GetPointAtTime( velocityComponent, startPoint, time );
			
			// Calculate the normal from the obstacle
			Vector3 obsPos = transform.position; 
			obsPos.y = hitPoint.y;
			hitNormal = ( hitPoint - obsPos ).normalized;
			
			// If the platform is finite, check that the hit point is within its height
			if( isFinite ) {
				var radiusCenterHeight = (height * .5f) + (radius * 2); // Slacken the height barrier to account for the cap of the capsule
				didCollide = hitPoint.y >= transform.position.y - (radiusCenterHeight) && hitPoint.y <= transform.position.y + (radiusCenterHeight);
			}
		}
		
		vo = new TrajectoryHitVO( hitNormal, hitPoint, this, time );
		return didCollide;
	}
	
	/*--------------------------------------------------------
	GETTERS / SETTERS
	--------------------------------------------------------*/
	
	/**
	 * Returns the radius of the vertically oriented capsule.
	 *
	 * @return The radius of the vertically oriented capsule.
	 **/
	public float Radius {
		get { return radius; }
	}
	
	/**
	 * Returns the height of the vertically oriented capsule.
	 *
	 * @return The height of the vertically oriented capsule.
	 **/
	public float Height {
		get { return height; }
	}
	
	/**
	 * Returns whether the vertical capsule is finite.
	 *
	 * @return Whether the vertical capsule is finite.
	 **/
	public bool IsFinite {
		get { return isFinite; }
	}
	
	/*--------------------------------------------------------
	PRIVATE FUNCTIONS
	--------------------------------------------------------*/
	
	/**
	 * Returns the shortest distance between a segment and a point.
	 *
	 * @param p0 The first point of the segment
	 * @param p1 The second point of the segment
	 * @param p The point originating the ray of shortest distance
	 *
	 * @return Shortest distance between a segment and a point.
	 **/
	private float GetShortestDistanceOfPointToSegment ( Vector3 p0, Vector3 p1, Vector3 p ) {
		// http://geomalgorithms.com/a02-_lines.html
		var v = p1 - p0;
		var w = p - p0;
		
		var c1 = Vector3.Dot(w,v);
		if ( c1 <= 0 ) return (p - p0).magnitude; // Check: Is p closer to p0 than p1, if so return length
		var c2 = Vector3.Dot(v,v);
		if ( c2 <= c1 ) return (p - p1).magnitude; // Check: Is p closer to p1 than p0, if so return length
		
		var b = c1 / c2;
		var Pb = p0 + b * v;
		return (p - Pb).magnitude;
	}
}
