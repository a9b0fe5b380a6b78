using UnityEngine;

/// <summary>
/// An immutable value type: every field is readonly, so changing any value means building a new
/// instance through the constructor.
/// </summary>
public struct TrajectoryVO {

	/*--------------------------------------------------------
	INSTANCE VARIABLES
	--------------------------------------------------------*/
	
	public readonly Vector3 startPoint; // Start position of projectile
	public readonly Vector3 endPoint; // End position of projectile
	public readonly Vector3 velocityComponent; // The velocity components of the projectile
	public readonly float verticalComponentAtPeak; // The vertical component of the projectile at Peak
	public readonly float timeOfFlight; // Lifetime of projectile
	public readonly float travelDistance; // Displacement offset
	public readonly float maxHeight; // Peak height
	public readonly float groundY; // Ground height for the projectile to land
	public readonly ProjectileVO projectileVo; // The ProjectileVO associated with the trajectory
	/// <summary>
	/// False unless the caller passes the optional last argument.
	/// </summary>
	public readonly bool includesAirResistance; // Whether the projectile takes air resistance into account
	public readonly float timeToReachApex; // Time at which the projectile reaches its peak height

	/*--------------------------------------------------------
	CONSTRUCTOR
	--------------------------------------------------------*/

	/**
	 * Constructs the trajectoryVO based upon a compilation of information based upon the provided source
	 * and target.
	 *
	 * @param projectileVo The ProjectileVO in question.
	 * @param source The source position.
	 * @param target The target position.
	 * @param velocityComponents The velocity vector components.
	 * @param timeOfFlight The projectile's flight time in seconds.
	 * @param travelDistance The projectile's distance in across the field irrespective of height.
	 * @param maxHeight The maximum height above the ground level.
	 * @param timeToReachApex The projectile's time to reach its peak height.
	 * @param verticalComponentAtPeak The vertical component of a projectile's trajectory at the peak.
	 * @param groundY The ground level as per the ground object.
	 * @param includesAirResistance True if air resistance is contained in the projectile's trajectory.
	 **/
	public TrajectoryVO( ProjectileVO projectileVo, Vector3 source, Vector3 target, Vector3 velocityComponents, float timeOfFlight, float travelDistance, float maxHeight,
		float timeToReachApex, float verticalComponentAtPeak, float groundY, bool includesAirResistance = false ) {
		// A struct constructor must assign every field, so a new field needs its own assignment
		// here.
		this.startPoint = source;
		this.endPoint = target;
		this.velocityComponent = velocityComponents;
		this.timeOfFlight = timeOfFlight;
		this.travelDistance = travelDistance;
		this.maxHeight = maxHeight;
		this.timeToReachApex = timeToReachApex;
		this.verticalComponentAtPeak = verticalComponentAtPeak;
		this.groundY = groundY;
		this.projectileVo = projectileVo;
		this.includesAirResistance = includesAirResistance;
	}
	
	/*--------------------------------------------------------
	STATIC VARIABLES
	--------------------------------------------------------*/
	
	private static string name = "TrajectoryVO";
}
