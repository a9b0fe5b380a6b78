using UnityEngine;

/*!
 * \struct ProjectileVO
 * \brief Struct representing a projectile object and its physical parameters.
 */
public struct ProjectileVO
{
    /*!
     * \brief Mass of the object.
     */
	public readonly float Mass;
    /*!
     * \brief Radius of the object, usually the bounding sphere.
     */
	public readonly float Radius;
    /*!
     * \brief Energy retained after bounce. (0-no retention, 1-complete retention) 
     */
	public readonly float Bounce;
    /*!
     * \brief Roughness after collision. Scale from 0-no roughness to 1-full roughness.
     */
	public readonly float Friction;
    /*!
     * \brief Air resistance experienced by the object during flight.
     */
	public readonly float Drag;

    private static string name = "ProjectileVO";

    public ProjectileVO(float mass, float radius, float bounce = 0.5f, float friction = 0.8f, float drag = 0.5f)
	{
		Mass = Mathf.Max (0.01f, mass);
		Radius = Mathf.Max (0.01f, radius);
		Bounce = Mathf.Clamp01 (bounce);
		Friction = Mathf.Clamp01 (friction);
		Drag = Mathf.Clamp01 (drag);
	}
}
