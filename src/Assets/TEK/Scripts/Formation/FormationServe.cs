/*
 * Sets up the serving formation. Formation routes each role to add its slot position to SetPath
 * once, and the striker and feeder turn to face the tekong slot.
 */
using UnityEngine;

public class FormationServe : MonoBehaviour {

    public Transform tekongPos;
    public Transform strikerPos;
    public Transform feederPos;

	public bool Formation(CharacterController _char){
		

		if (_char.Role == CharacterRole.TEKONG) {
			Tekong (_char);
			return false;

		} else if(_char.Role == CharacterRole.STRIKER) {
			Striker (_char);
			return false;

		}
		else if (_char.Role == CharacterRole.FEEDER) {
			Feeder (_char);
			return false;

		}

		return false;
	
	}

	public void Tekong(CharacterController _char){
		if (!_char.SetPath.Contains (tekongPos.position)) {
			_char.SetPath.Add (tekongPos.position);
		}
		 
	}

	public void Striker(CharacterController _char){
		if (!_char.SetPath.Contains (strikerPos.position)) {
			// The striker's path is cleared first, so it heads only to its slot.
			_char.SetPath.Clear ();
			_char.SetPath.Add (strikerPos.position);
		}
		// Using the character's own y keeps the look direction level.
		_char.transform.LookAt (new Vector3(tekongPos.position.x, _char.transform.position.y, tekongPos.position.z));


	}

	public void Feeder(CharacterController _char){
		if (!_char.SetPath.Contains (feederPos.position)) {
			_char.SetPath.Add (feederPos.position);
		}
		_char.transform.LookAt (new Vector3(tekongPos.position.x, _char.transform.position.y, tekongPos.position.z));
	}
}
