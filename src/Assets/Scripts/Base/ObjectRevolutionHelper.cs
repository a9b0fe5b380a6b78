/*
 * Spins the object continuously about one of its local axes, completing one turn per configured
 * period.
 */
using UnityEngine;

public class ObjectRevolutionHelper : MonoBehaviour 
{
	enum Axis
	{
		X, Y, Z
	}

	private float stepSize = 1;
	private Vector3 rotationAxis = new Vector3(0, 0, 1);

	[SerializeField] private Axis axis = Axis.Z;
	[SerializeField] private float secondsPerRevolution = 1f;

	private void Start() {
		if(secondsPerRevolution == 0) {
			stepSize = 0;
		} else {
			// For example, 2 seconds per revolution gives 180 degrees per second, and a negative
			// period reverses the direction.
			stepSize = 360f / secondsPerRevolution;
		}
		
		rotationAxis = new Vector3(axis == Axis.X ? 1f : 0f, axis == Axis.Y ? 1f : 0f, axis == Axis.Z ? 1f : 0f);
    }

    // Update is called once per frame
    private void Update() {
		transform.Rotate(rotationAxis, stepSize * Time.deltaTime, Space.Self);
    }
}
