using UnityEngine;

public class hitTimeVariables : MonoBehaviour {

	public float hitTime = 1.0f;

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
}
