/*
 * Sets up the defending side's serve formation. Formation routes a character by role; each role
 * adds its slot position to SetPath and copies that slot's rotation. The Contains check stops
 * repeated calls from adding the same point twice.
 */
using UnityEngine;

public class FormationDefenceServe : MonoBehaviour {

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

		// The rotation is set at once, on every call, before the character reaches the slot.
		_char.transform.eulerAngles = tekongPos.eulerAngles ;
		
	}

	public void Striker(CharacterController _char){
		if (!_char.SetPath.Contains (strikerPos.position)) {
			_char.SetPath.Add (strikerPos.position);
		}

		_char.transform.eulerAngles = strikerPos.eulerAngles;

	}

	public void Feeder(CharacterController _char){
		if (!_char.SetPath.Contains (feederPos.position)) {
			_char.SetPath.Add (feederPos.position);
		}
		_char.transform.eulerAngles = feederPos.eulerAngles;
	}
}
