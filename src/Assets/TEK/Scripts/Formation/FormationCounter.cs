using UnityEngine;

// The attacking side after a return: the tekong covers the back, the feeder sets from mid-court and the striker waits at the net.
public class FormationCounter : MonoBehaviour {

    public Transform tekongPos;
    public Transform strikerPos;
    public Transform feederPos;

	/// <summary>
	/// The main character is never moved by the formation, and the method always returns false.
	/// </summary>
	public bool Formation(CharacterController _char, CharacterController _mainCharacter){
		if (_char == _mainCharacter) {
			return false;
		}

		if (_char.Role == CharacterRole.TEKONG) {
			MoveTo (_char, tekongPos);
		} else if (_char.Role == CharacterRole.STRIKER) {
			MoveTo (_char, strikerPos);
		} else if (_char.Role == CharacterRole.FEEDER) {
			MoveTo (_char, feederPos);
		}

		return false;
	}

	private void MoveTo(CharacterController _char, Transform _pos){
		// The last waypoint is replaced rather than a new one appended, so calling this every
		// frame does not grow the path. Earlier waypoints are kept.
		if (_char.SetPath.Count > 0) {
			_char.SetPath [_char.SetPath.Count - 1] = _pos.position;
		} else {
			_char.SetPath.Add (_pos.position);
		}
	}
}
