// Stand-in for UnityEngine.Collider (Unity engine): no physics engine; a collider is a unit box at its object's position, scaled by the object's scale.
namespace UnityEngine
{
	public class Collider : Component
	{
		public Bounds bounds { get { return new Bounds(transform.position, transform.localScale); } }
	}
}
