/*
 * Positions the non-main players in a defence formation by rewriting the last waypoint of each
 * CharacterController's SetPath. Formation sends a character to Tekong, Striker or Feeder by role.
 * Tekong and Feeder move the waypoint's x between the two slot x values based on where the main
 * character stands, and pull its z toward the main character. Striker tracks BallPosition, which
 * the caller must set first, and MoveToDefualt sends the main character back to a slot.
 */
using UnityEngine;

public class FormationDefenceCounter : MonoBehaviour {

    public Transform tekongPos;
    public Transform strikerPos;
    public Transform strikerPos2;
    public Transform strikerPos3;
    public Transform feederPos;
    public Transform demoBallPos;

    /// <summary>
    /// Per-call scratch copy of the waypoint being edited: it is read from the path, changed, then
    /// written back within the same call.
    /// </summary>
    private Vector3 _setPath;
    private float _newX;

    /// <summary>
    /// Only read here, by Striker, so it holds whatever a caller last assigned.
    /// </summary>
    public Vector3 BallPosition = new Vector3();

    /// <summary>
    /// Returns false for every role; a role other than the three leaves the character untouched.
    /// </summary>
    public bool Formation(CharacterController _char, CharacterController _mainCharacter){


        if (_char.Role == CharacterRole.TEKONG) {
			Tekong(_char, _mainCharacter);
			return false;

		} else if (_char.Role == CharacterRole.STRIKER) {
			Striker (_char);
			return false;

		} else if (_char.Role == CharacterRole.FEEDER) {
			Feeder (_char, _mainCharacter );
			return false;

		}

		return false;

	}

	public void MoveToDefualt(CharacterController _mainCharacter){
		if (_mainCharacter.Role == CharacterRole.STRIKER) {
			Striker (_mainCharacter);
		} else {
			MainMoveToDefualt(_mainCharacter);
		}

	}

	/// <summary>
	/// Replaces the last waypoint with the nearer of the tekong and feeder slot positions, a tie
	/// going to tekong; SetPath must be non-empty.
	/// </summary>
	public void MainMoveToDefualt(CharacterController _mainCharacter){
		if (Vector3.Distance (_mainCharacter.transform.position, tekongPos.position) <= Vector3.Distance (_mainCharacter.transform.position, feederPos.position)) {
			_mainCharacter.SetPath [_mainCharacter.SetPath.Count - 1] = tekongPos.position;
		} else {
			_mainCharacter.SetPath [_mainCharacter.SetPath.Count - 1] = feederPos.position;
		}
	}
		
	public void Tekong(CharacterController _char, CharacterController _mainCharacter){
		// The main character is skipped so its own path is left alone; SetPath must hold at least
		// one point or the index throws.
		if (_char != _mainCharacter) {
			_setPath = _char.SetPath [_char.SetPath.Count - 1];
			if (_mainCharacter.Role != CharacterRole.FEEDER) {
				_setPath.x = tekongPos.position.x;
			}

			else {
				// This is a band with memory: with tekong x 8 and feeder x -8, a main x above 2
				// sends this character to feeder x and below -2 to tekong x. Between them it keeps
				// its x if already on a slot, else picks by the sign of the main x.
				if (_mainCharacter.SetPlayerSlot == PlayerSlot.PLAYER_1) { 
					if (_mainCharacter.transform.position.x > tekongPos.position.x * 0.25f) { 
						_setPath.x = feederPos.position.x; 
					} else if (_mainCharacter.transform.position.x < feederPos.position.x * 0.25f) { 
						_setPath.x = tekongPos.position.x; 
					} else if (_setPath.x != tekongPos.position.x) { 
						if (_setPath.x != feederPos.position.x) { 
							if (_mainCharacter.transform.position.x > 0) { 
								_setPath.x = feederPos.position.x; 
							} else { 
								_setPath.x = tekongPos.position.x; 
							} 
						} 
					}
				} else if (_mainCharacter.SetPlayerSlot == PlayerSlot.PLAYER_2) { 
					// Same choice for the second slot, with every comparison reversed.
					if (_mainCharacter.transform.position.x < tekongPos.position.x * 0.25f) { 
						_setPath.x = feederPos.position.x; 
					} else if (_mainCharacter.transform.position.x > feederPos.position.x * 0.25f) { 
						_setPath.x = tekongPos.position.x; 
					} else if (_setPath.x != tekongPos.position.x) { 
						if (_setPath.x != feederPos.position.x) { 
							if (_mainCharacter.transform.position.x < 0) { 
								_setPath.x = feederPos.position.x; 
							} else { 
								_setPath.x = tekongPos.position.x; 
							} 
						} 
					} 
				} 
			}
				
			// Z follows the main character only once they are more than one unit apart, so small
			// moves leave the target unchanged.
			if (Mathf.Abs (_char.transform.position.z - _mainCharacter.transform.position.z) > 1) { 
				_setPath.z = _mainCharacter.transform.position.z; 
			}

			_char.SetPath [_char.SetPath.Count - 1] = _setPath; 
		}
	}

	public void Striker(CharacterController _char){
		// Halfway between strikerPos3 and the ball on x: strikerPos3 x -2 and ball x 4 give (4 -
		// -2) * 0.5 + -2 = 1.
		_newX = (BallPosition.x - strikerPos3.position.x) * 0.5f ;
		_newX += strikerPos3.position.x;

		// Unlike the other roles, an empty path gets the point added instead of indexed.
		if (_char.SetPath.Count > 0) {
			_char.SetPath [_char.SetPath.Count - 1] = new Vector3 (_newX, 0, strikerPos3.transform.position.z);
		} else {
			_char.SetPath.Add(new Vector3(_newX, 0, strikerPos3.transform.position.z));
		}
	}

	public void Feeder(CharacterController _char, CharacterController _mainCharacter){

		if (_char != _mainCharacter) {
			_setPath = _char.SetPath [_char.SetPath.Count - 1];
			if (_mainCharacter.Role != CharacterRole.TEKONG) {
				_setPath.x = feederPos.position.x;
			} else {
				// Mirror of the Tekong band with the slots swapped: with the same x values, a main
				// x below -2 sends this character to tekong x and above 2 to feeder x.
				if (_mainCharacter.SetPlayerSlot == PlayerSlot.PLAYER_1) { 
					if (_mainCharacter.transform.position.x < feederPos.position.x * 0.25f) { 
						_setPath.x = tekongPos.position.x; 
					} else if (_mainCharacter.transform.position.x > tekongPos.position.x * 0.25f) { 
						_setPath.x = feederPos.position.x; 
					} else if (_setPath.x != tekongPos.position.x) { 
						if (_setPath.x != feederPos.position.x) { 
							if (_mainCharacter.transform.position.x < 0) { 
								_setPath.x = tekongPos.position.x; 
							} else { _setPath.x = feederPos.position.x; } } }

				} else if (_mainCharacter.SetPlayerSlot == PlayerSlot.PLAYER_2) {
					if (_mainCharacter.transform.position.x > feederPos.position.x * 0.25f) { 
						_setPath.x = tekongPos.position.x; 

					} else if (_mainCharacter.transform.position.x < tekongPos.position.x * 0.25f) { 
						_setPath.x = feederPos.position.x; 

					} else if (_setPath.x != tekongPos.position.x) { 
						if (_setPath.x != feederPos.position.x) { 
							if (_mainCharacter.transform.position.x > 0) { 
								_setPath.x = tekongPos.position.x; 

							} else {
								_setPath.x = feederPos.position.x;
							} 
						} }  } 
			} 
				
			if (Mathf.Abs (_char.transform.position.z - _mainCharacter.transform.position.z) > 1) { 
				_setPath.z = _mainCharacter.transform.position.z; 
			}

			_char.SetPath [_char.SetPath.Count - 1] = _setPath; 
		}
	}
}
