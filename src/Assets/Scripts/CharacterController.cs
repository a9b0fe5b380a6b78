/*
 * Drives one character: it ramps a 0–1 acceleration factor, moves and turns the body in one of
 * several movement modes, picks walk clips from the motion's angle to the facing, and places and
 * turns the body toward a stand spot before an action. Attribute calls clamp strength, agility and
 * the third stat to 0..100 and turn them into base speed, acceleration rate and power.
 * SetActionPosition fills SetPath, the rotation start and nextRotation, and LookAt then turns
 * toward it as time passes. ResetAfterAnimation undoes the action speed and flags. Start must run
 * first, since most methods use the animation controller it looks up.
 */
using UnityEngine;
using System.Collections.Generic;


public class CharacterController : MonoBehaviour
{
	//define event delegate
	public delegate void AnimationStateDelegate( AnimationStateType animationStateType, CharacterController characterController, PlayerSlot playerSlot ) ;
	/// <summary>
	/// Raised by the four OnAnimation* handlers with the state, this controller and playerSlot;
	/// when null, nothing is called.
	/// </summary>
	public AnimationStateDelegate OnAnimationState;

	private float currentAngle = 0.0f;
	private float setAngle = 0.0f;
	
	private float movementSpeed = 5f;
	private float originalMovementSpeed = 5f;
	
	/// <summary>
	/// Rate per second at which Acceration raises AccerationValue; from 0.15 at rate 10 it reaches
	/// 1 in 0.085 s. CaculateAttribue may replace it with 4 or 5.
	/// </summary>
	private float accerationValueTimes = 10f;
	
	/// <summary>
	/// Filled in Start from the collider's bounds width on X.
	/// </summary>
	private float gameObjectSize = 0f;
	
	private Vector3 velocity;
	
	private bool UnderPlayerControl = false;
	private bool swapPos = false;
	private CharacterRole role;
	
	//Power Index
	private float AccerationValue;
	private float power = 0f;
	private Vector3 attribute = new Vector3();
	private MovementType movementType = MovementType.FORWARD;
	
	//A parts offensive play
	private bool moveAPart = false;
	
	//Animations
	private animationController animationControllerLocal;
	private float MoveAnimationSpeed = 1.0f;
	
	private PlayerSlot playerSlot;
	
	private Vector3 originEulerAngles;
	
	/// <summary>
	/// Waypoints; the last entry is the main target read by SetMainPath and
	/// SmoothMovementSpeed(float,bool), which throw on an empty list.
	/// </summary>
	private List<Vector3> setPath = new List<Vector3>();
	private bool actionAnimationPreparing = false;
	private bool actionAnimationPlaying = false;
	
	private bool movementAnimationPlaying = false;
	
	private Transform RightHandPos;
	
	/// <summary>
	/// nextRotation, rotation, startingTime and rotationTime are captured by SetActionPosition and
	/// read by LookAt to turn over time.
	/// </summary>
	private Quaternion nextRotation;
	private Quaternion rotation;
	private float startingTime;
	private float percentage;
	private float rotationTime;
	
	private bool normalMovement = false;
	
	//Public properties
	public CharacterRole Role {
		get {
			return role;
		}
		set {
			role = value;
		}
	}
	
	public bool NormalMovement {
		get {
			return normalMovement;
		}
		set {
			normalMovement = value;
		}
	}
	
	public float AccerationValueTimes {
		get {
			return accerationValueTimes;
		}
		set {
			accerationValueTimes = value;
		}
	}
	
	public float CurrentAngle {
		get {
			return currentAngle;
		}
		set {
			currentAngle = value;
		}
	}
	
	public float SetAngle {
		get {
			return setAngle;
		}
		set {
			setAngle = value;
		}
	}
	
	public float GameObjectSize {
		get {
			return gameObjectSize;
		}
		set {
			gameObjectSize = value;
		}
	}
	
	public bool SwapPos {
		get {
			return swapPos;
		}
		set {
			swapPos = value;
		}
	}
	
	public List<Vector3> SetPath {
		get {
			return setPath;
		}
		set {
			setPath = value;
		}
	}
	
	/// <summary>
	/// Reads or overwrites the last waypoint; throws ArgumentOutOfRangeException when SetPath is
	/// empty.
	/// </summary>
	public Vector3 SetMainPath {
		get {
			return setPath[setPath.Count-1];
		}
		set {
			setPath[setPath.Count-1] = value;
		}
	}
	
	public bool MoveAPart {
		get {
			return moveAPart;
		}
		set {
			moveAPart = value;
		}
	}
	
	public AnimationStateType GetAnimationState() {
		return animationControllerLocal.returnAnimationState();
	}
	
	public animationController GetAnimationController {
		get {
			return animationControllerLocal;
		}
	}
	
	public Vector3 Velocity {
		get {
			return this.velocity;
		}
		set {
			this.velocity = value;
		}
	}
	
	public bool CharacterManualMove {
		get {
			return UnderPlayerControl;
		}
		set {
			UnderPlayerControl = value;
		}
	}
	
	public bool MovementAnimationPlaying {
		get {
			return movementAnimationPlaying;
		}
		set {
			movementAnimationPlaying = value;
		}
	}
	
	public bool ActionAnimationPlaying {
		get {
			return actionAnimationPlaying;
		}
		set {
			actionAnimationPlaying = value;
		}
	}
	
	public bool ActionAnimationPreparing {
		get {
			return actionAnimationPreparing;
		}
		set {
			actionAnimationPreparing = value;
		}
	}
	
	public MovementType SetMovementType{
		set {
			movementType = value;
		}
	}
	
	public Transform GetRightHandPos {
		get {
			return RightHandPos;
		}
	}
	
	public PlayerSlot SetPlayerSlot {
		get {
			return playerSlot;
		}
		set {
			playerSlot = value;
		}
	}

	public float MovementSpeed {
		get {
			return movementSpeed;
		}
		set {
			movementSpeed = value;
		}
	}
	
	public float OriginalMovementSpeed {
		get {
			return originalMovementSpeed;
		}
		set {
			originalMovementSpeed = value;
		}
	}
	
	public float Power {
		get {
			return power;
		}
		set {
			power = value;
		}
	}
	
	public void ResetMovementSpeed() {
		MovementSpeed = OriginalMovementSpeed;
	}
	
	/// <summary>
	/// With _permanent the base speed changes too, so a later ResetMovementSpeed keeps the new
	/// value.
	/// </summary>
	public void SetMovementSpeed( float _movementSpeed, bool _permanent ) {
		MovementSpeed = _movementSpeed;
		if ( _permanent ) {
			OriginalMovementSpeed = _movementSpeed;
		}
	}
	
	/// <summary>
	/// Each sum is clamped to 0..100, so strength 95 plus 10 gives 100, before the derived values
	/// are recomputed.
	/// </summary>
	public void AddAttribute( int _strength, int _agility, int _intellegent ) {
		attribute = attribute + new Vector3( _strength, _agility, _intellegent);
		attribute.x = Mathf.Clamp( attribute.x, 0f, 100f);
		attribute.y = Mathf.Clamp( attribute.y, 0f, 100f);
		attribute.z = Mathf.Clamp( attribute.z, 0f, 100f);
		CaculateAttribue( attribute );
	}

	public void ReduceAttribute( int _strength, int _agility, int _intellegent ) {
		attribute = attribute - new Vector3( _strength, _agility, _intellegent);
		attribute.x = Mathf.Clamp( attribute.x, 0f, 100f);
		attribute.y = Mathf.Clamp( attribute.y, 0f, 100f);
		attribute.z = Mathf.Clamp( attribute.z, 0f, 100f);
		CaculateAttribue( attribute );
	}
	
	public void SetAttribute( int _strength, int _agility, int _intellegent ) {
		attribute = new Vector3( _strength, _agility, _intellegent);
		attribute.x = Mathf.Clamp( attribute.x, 0f, 100f);
		attribute.y = Mathf.Clamp( attribute.y, 0f, 100f);
		attribute.z = Mathf.Clamp( attribute.z, 0f, 100f);
		CaculateAttribue( attribute );
	}

	/// <summary>
	/// The converted vector's y becomes the base speed and x becomes Power; z is not read here.
	/// Only OriginalMovementSpeed changes, so MovementSpeed keeps its value until Start or
	/// ResetMovementSpeed copies it. Speed 5..6.5 sets rate 4 and above 6.5 up to 8 sets rate 5;
	/// exactly 6.5 takes the first band, and speeds outside 5..8 leave the rate as it was.
	/// </summary>
	public void CaculateAttribue( Vector3 _attribute ) {
		
		AttributeCovertion attributeCovertion = new AttributeCovertion();
		Vector3 index = attributeCovertion.Attribute( _attribute );
			
		OriginalMovementSpeed = index.y;
		if ( OriginalMovementSpeed >= 5f && OriginalMovementSpeed <= 6.5f ) {
			AccerationValueTimes = 4f;
		}
		else if ( OriginalMovementSpeed >= 6.5 && OriginalMovementSpeed <= 8f ) {
			AccerationValueTimes = 5f;
		}
		
		
		Power = index.x;

	}
	
	public Vector3 GetAttribue {
		get {
			return attribute;
		}
	}
	
	/// <summary>
	/// Needs a Collider on this object. The starting Euler angles recorded here later rotate
	/// stand-spot offsets. The right hand is found by a fixed bone path, and FindChild returns null
	/// if it is absent. The delegates are wired after the controller lookup, because
	/// SetAnimationDelegate skips a null controller.
	/// </summary>
	void Start()
	{
		MovementSpeed = OriginalMovementSpeed;
		originEulerAngles = this.transform.eulerAngles;
		GameObjectSize = this.GetComponent<Collider>().bounds.size.x;	//x = Forward & back		
		
		animationControllerLocal = gameObject.GetComponentInChildren<animationController>();
		RightHandPos= gameObject.transform.FindChild("skeleton_G/root/back_01/back_02/back_03/back_04/back_05/back_06/R_arm_01/R_arm_02/R_arm_03/R_arm_05/R_ball_G");
		SetAnimationDelegate();
	}
	
	/// <summary>
	/// Heading in degrees from the last Acceration call.
	/// </summary>
	public float MoveDirection;

	/// <summary>
	/// (direction - MoveDirection + 540) % 360 - 180 is the signed turn between headings; for 350
	/// to 20 it is (210 % 360) - 180 = 30, under 90, so the ramp continues. A turn of 90 or more,
	/// or any call with isSteadyMovement true, resets the factor to 0.15. While an action is
	/// preparing or playing the factor jumps straight to 1.
	/// </summary>
	public float Acceration ( float direction, bool isSteadyMovement = false )
	{	
		if ( Mathf.Abs( ( direction - MoveDirection + 540f ) % 360f - 180f ) < 90f || MoveDirection == direction ) {
			if ( !isSteadyMovement ) {
				MoveDirection = direction;
				AccerationValue += Time.deltaTime * AccerationValueTimes;
				if ( AccerationValue > 1.0f
					|| ActionAnimationPlaying
					|| ActionAnimationPreparing ) {
					AccerationValue = 1f;
				}
				return AccerationValue;
			}
		}
		MoveDirection = direction;
		AccerationValue = 0.15f;
		return AccerationValue;
	}
	
	public float AccerationCheck () {
		// Previews the factor after one more step at rate 2, capped at 1, without storing it.
		return ( ( AccerationValue + Time.deltaTime * 2f ) > 1f ) ? 1f : AccerationValue + Time.deltaTime * 2f;
	}
	
	/// <summary>
	/// _point is this call's world displacement and is added to the position. During an action
	/// animation, and in NONE mode, the body only shifts, with no turn and no walk clip.
	/// </summary>
	public void Movement( Vector3 _point, Vector3 _direction) {
		if ( ActionAnimationPlaying ) {
			this.gameObject.transform.position += _point;
			return;
		} else {
			//============Movement mechisim================
			if ( movementType == MovementType.NONE ) {
				this.gameObject.transform.position += _point;
				return;
			}
			
			if ( movementType == MovementType.FACING ) {
				FacingMovement (_point, _direction);
				return;
			}
			
			if ( movementType == MovementType.FORWARD ) {
				ForwardMovement (_point);
				return;
			}
			
			if ( movementType == MovementType.SIDE_STEP ) {
				SideMovement (_point);
				return;
			}
		}
	}
	
	public void StopMovement() {
		this.AccerationValue = 0f;
		// The front waypoint is dropped only while more than one remains, so the final target
		// survives.
		if ( SetPath.Count > 1 ) {
			this.SetPath.RemoveAt(0);
		}
		animationControllerLocal.resetDefaultRepeatedAnimation();
		movementAnimationPlaying = false;
	}

	private void FacingMovement( Vector3 _point, Vector3 _direction ) {
		// _direction is a world point; the body turns a quarter of the way toward its bearing on
		// each call, and the motion is then classed against this new facing.
		_direction = new Vector3( 0 , FindDirection(this.transform.position, _direction ), 0 );
		Quaternion _rotation = Quaternion.Euler( _direction );
		Quaternion _turnning = Quaternion.Slerp(this.transform.rotation, _rotation, 0.25f);
		
		this.gameObject.transform.rotation = _turnning;
		
		float _angle = FindDirection(this.gameObject.transform, _point + this.gameObject.transform.position );
		
		if (ActionAnimationPlaying) {
			return;
		} else {
			// Angle 0 is straight ahead, clockwise: within 60° of ahead plays the front walk,
			// within 60° of behind plays reverse at 0.9 of the step, and the side bands play the
			// side walk at 0.8. Exactly 60, 120, 240 and 300 count as side. Example: motion
			// straight behind gives 180, so reverse at 0.9.
			if (_angle < 60f || _angle > 300f) {
				PlayAnimation(AnimationsType.WALKING_FRONT,0f,MoveAnimationSpeed);
			} else if (_angle > 120f && _angle < 240f) {
				PlayAnimation(AnimationsType.WALKING_REVERSE,0f,MoveAnimationSpeed);
				if (!actionAnimationPreparing) {
					//Changing animation added walk reverse might create additional acccelerationvalue
					_point = new Vector3( _point.x * 0.9f, _point.y, _point.z * 0.9f );
				}
			} else if (_angle >= 60f && _angle <= 120f) {
				PlayAnimation(AnimationsType.WALKING_SIDE,0f,MoveAnimationSpeed);
				if (!actionAnimationPreparing) {
					//Changing animation added walk reverse might create additional acccelerationvalue
					_point = new Vector3( _point.x * 0.8f, _point.y, _point.z * 0.8f );
				}
			} else if (_angle >= 240f && _angle <= 300f) {
				PlayAnimation(AnimationsType.WALKING_SIDE,0f,MoveAnimationSpeed);
				if (!actionAnimationPreparing) {
					//Changing animation added walk reverse might create additional acccelerationvalue
					_point = new Vector3( _point.x * 0.8f, _point.y, _point.z * 0.8f );
				}
			}				
		}
		
		MovementAnimationPlaying = true;
		// The vertical part of the step is dropped.
		this.gameObject.transform.position += new Vector3( _point.x, 0f, _point.z );
	}
	
	private void ForwardMovement( Vector3 _point ) {
		// Turns a quarter of the way toward the motion direction each call and moves by the full
		// step, including Y.
		Quaternion _rotation = Quaternion.LookRotation(_point);
		Quaternion _turnning = Quaternion.Slerp(this.transform.rotation, _rotation, 0.25f);		
		this.gameObject.transform.rotation = _turnning;
		this.gameObject.transform.position += _point;
		
		if (!ActionAnimationPlaying) {
			//Animation start
			PlayAnimation(AnimationsType.WALKING_FRONT,0f,MoveAnimationSpeed);
			MovementAnimationPlaying = true;
		}
	}
	
	private void SideMovement( Vector3 _point ) {
		//Side movement
		float _angle = FindDirection(this.gameObject.transform, _point + this.gameObject.transform.position );
				
		if (ActionAnimationPlaying) {
			return;
		} else {
			if (_angle < 60f || _angle > 300f) {
				PlayAnimation(AnimationsType.WALKING_FRONT,0f,MoveAnimationSpeed);
			} else if (_angle > 120f && _angle < 240f) {
				PlayAnimation(AnimationsType.WALKING_REVERSE,0f,MoveAnimationSpeed);
				if (!actionAnimationPreparing) {
					//Changing animation added walk reverse might create additional acccelerationvalue
					_point = new Vector3( _point.x * 0.9f, _point.y, _point.z * 0.9f );
				}
			} else if (_angle >= 60f && _angle <= 120f) {
				PlayAnimation(AnimationsType.WALKING_SIDE,0f,MoveAnimationSpeed);
				if (!actionAnimationPreparing) {
					//Changing animation added walk reverse might create additional acccelerationvalue
					_point = new Vector3( _point.x * 0.8f, _point.y, _point.z * 0.8f );
				}
			} else if (_angle >= 240f && _angle <= 300f) {
				PlayAnimation(AnimationsType.WALKING_SIDE,0f,MoveAnimationSpeed);
				if (!actionAnimationPreparing) {
					//Changing animation added walk reverse might create additional acccelerationvalue
					_point = new Vector3( _point.x * 0.8f, _point.y, _point.z * 0.8f );
				}
			}				
		}
		MovementAnimationPlaying = true;
		this.gameObject.transform.position += new Vector3( _point.x, 0f, _point.z );
	}
	
	private float FindDirection( Transform _origin, Vector3 _target ) {
        // The target is taken into local space, so Atan2(x, z) is measured from the body's
        // forward, clockwise seen from above, and wrapped to 0..360; a point to the right gives
        // 90.
        Vector3 relative = _origin.InverseTransformPoint(_target); //globalspace way
        float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        if (angle < 0f) angle += 360f;
        return angle;
	}
		
	/// <summary>
	/// Runs the same placement as SetActionPosition with _apply false, so it only returns the spot
	/// and leaves rotation, path, speed and control unchanged.
	/// </summary>
	public Vector3 GetActionPosition( AnimationsType _animationType, Vector3 _ballHitPos, Vector3 _ballLandPos, StandPositionType _standPosType) {
		_ballLandPos = new Vector3 ( _ballLandPos.x, this.gameObject.transform.position.y, _ballLandPos.z);
		_ballHitPos = new Vector3 ( _ballHitPos.x, this.gameObject.transform.position.y, _ballHitPos.z);
		Vector3 _animationPos = animationControllerLocal.GetStandPosition( _animationType, _standPosType);
		// The clip's stand offset is rotated by the starting Euler angles and then anchored at the
		// hit point on the ground plane.
		_animationPos = Quaternion.Euler (originEulerAngles) * _animationPos;
		_animationPos = new Vector3( _animationPos.x, 0, _animationPos.z ) + new Vector3( _ballHitPos.x , 0, _ballHitPos.z );
		_animationPos = CaculateSetActionPos( _ballHitPos, _animationPos, _ballLandPos, false );
		return _animationPos;
	}

	/// <summary>
	/// Both points are put at the body's height so only the ground plane counts.
	/// CaculateSetActionPos sets nextRotation, manual control is switched off, speed may be matched
	/// to the travel time, and the path becomes the single spot. The start time and rotation are
	/// captured last, for LookAt.
	/// </summary>
	public void SetActionPosition( AnimationsType _animationType, Vector3 _ballHitPos, Vector3 _ballLandPos, StandPositionType _standPosType, bool _smoothMovement, float _travelTime, float _rotationTime, float _animationSpeed) {
		rotationTime = _rotationTime;
		_ballLandPos = new Vector3 ( _ballLandPos.x, this.gameObject.transform.position.y, _ballLandPos.z);
		_ballHitPos = new Vector3 ( _ballHitPos.x, this.gameObject.transform.position.y, _ballHitPos.z);
		Vector3 _animationPos = animationControllerLocal.GetStandPosition( _animationType, _standPosType);
		_animationPos = Quaternion.Euler (originEulerAngles) * _animationPos;
		Vector3 _animationPos2 = new Vector3( _animationPos.x, 0, _animationPos.z ) + new Vector3( _ballHitPos.x , 0, _ballHitPos.z );
		
		ActionAnimationPreparing = true;
		_animationPos2 = CaculateSetActionPos( _ballHitPos, _animationPos2, _ballLandPos, true );
		TemporyTurnOffPlayerControl( true );
		
		if ( _smoothMovement ) {
			SmoothMovementSpeed ( _travelTime, _animationPos2 );
		}
		
		SetPath.Clear();
		SetPath.Add( _animationPos2 );

		startingTime = Time.time;
		rotation = this.transform.rotation;
	}
	
	/// <summary>
	/// Takes the spot directly; _lookAt is a direction for LookRotation, not a point. Speed is
	/// matched before SetPath is replaced, since this overload measures to _goto.
	/// </summary>
	public void SetActionPosition( Vector3 _goto, Vector3 _lookAt, bool _smoothMovement, float _travelTime, float _rotationTime ) {
		rotationTime = _rotationTime;
		ActionAnimationPreparing = true;
		CharacterManualMove = false;
		
		nextRotation = Quaternion.LookRotation( _lookAt, Vector3.up );
		
		if ( _smoothMovement ) {
			SmoothMovementSpeed ( _travelTime, _goto );
		}
		startingTime = Time.time;
		rotation = this.transform.rotation;
		SetPath.Clear();
		SetPath.Add( _goto );
	}

	/// <summary>
	/// The spot's distance from the hit point becomes a radius. The bearing of the offset and the
	/// bearing toward the landing point are added, and CaculatorSetPos places the spot on that
	/// circle. When landing equals hit, the look bearing becomes the bearing from the body toward
	/// the hit point (hit-to-body plus 180).
	/// </summary>
	private Vector3 CaculateSetActionPos( Vector3 _origin, Vector3 _begin, Vector3 _target, bool _apply ) {
		
		float _inRange = Vector3.Distance( _begin, _origin );			
		float _lookTargetAngle = FindDirection( _origin, _target );		
		float _bounceAngle = FindDirection( _origin, _begin );
		
		if ( _target == _origin ) {
			_lookTargetAngle = FindDirection( _origin, this.transform.position );
			_lookTargetAngle = SetAngle360( _lookTargetAngle + 180f);
		}
		
		float _caculatorAngle = SetAngle360 (_bounceAngle + _lookTargetAngle);
		
		if ( _apply ) {
			Vector3 _look = new Vector3(0f, _lookTargetAngle, 0f);
			nextRotation = Quaternion.Euler(_look);
		}
		
		Vector3 _animationPos = CaculatorSetPos( _caculatorAngle, _inRange, originEulerAngles, _origin );
		
		return _animationPos;
	}

	/// <summary>
	/// Turns a clockwise bearing from +Z into position: |angle - yaw - 450| is 450 minus the
	/// bearing, whose cosine and sine give sin and cos of the bearing. Example: bearing 90 with yaw
	/// 0 gives 360, so the spot lies at +X by the range.
	/// </summary>
	private Vector3 CaculatorSetPos( float _angle, float _range, Vector3 _eulerAngles, Vector3 _origin ) {
		_angle = _angle - _eulerAngles.y;
		_angle = _angle - 450f;
		_angle = Mathf.Abs( _angle ) ;
		Vector3 pos;
		float angle = Mathf.Deg2Rad * _angle;
		pos.x = _origin.x + Mathf.Cos(angle) * _range; // R cos() {sin,cos}
		pos.y = _origin.y;
		pos.z = _origin.z + Mathf.Sin(angle) * _range;
		return pos;
	}

	
    /// <summary>
    /// World-space bearing, ignoring the body's rotation, clockwise from +Z in 0..360; Y
    /// differences are ignored.
    /// </summary>
    private float FindDirection( Vector3 _origin, Vector3 _target) {
		Vector3 relative;
		relative = new Vector3();
        relative = (_target - _origin); //localspace way - to = his origin = 0
        float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        if (angle < 0f) angle += 360f;
        return angle;
	}
	
    /// <summary>
    /// Wraps only once: sums of two 0..360 angles, or an angle plus 180, stay in range, but 360
    /// itself is kept.
    /// </summary>
    private float SetAngle360( float _angle ) {
		if ( _angle > 360f) {
			_angle = _angle - 360f;
		} else if ( _angle < 0f ) {
			_angle = _angle + 360f;
		}
		return _angle;		
	}
	
	/// <summary>
	/// Speed is distance over time, floored at half the base speed. Example with base 5: 6 units in
	/// 1 s gives speed 6 and clip speed 1.2, while 1 unit gives 1, below 2.5, so speed 2.5 and clip
	/// speed 0.5.
	/// </summary>
	public void SmoothMovementSpeed ( float _timeToDelay, Vector3 _SetPath ) {
		Vector3 distance = this.transform.position - _SetPath;
		float getDistance = distance.magnitude;
		float _speed = getDistance / _timeToDelay;
		MovementSpeed = _speed;
		if ( _speed < this.OriginalMovementSpeed * 0.5f) {
			MovementSpeed = originalMovementSpeed * 0.5f;
			MoveAnimationSpeed = 0.5f;
		}
		else {
			MovementSpeed = _speed;
			//Walk animation speed sync to movement speed but 5f is standard speed
			MoveAnimationSpeed = _speed / this.originalMovementSpeed;
		}
	}
	
	public void SmoothMovementSpeed ( float _timeToDelay, bool _includeBlendingTime ) {
		// Without blending, 0.2 s is taken off times above 0.2, so 1.0 becomes 0.8. Otherwise the
		// time is raised to at least 0.1; with blending excluded and 0.1 to 0.2 s it is used as
		// given.
		if ( !_includeBlendingTime && _timeToDelay > 0.2f ) {
			_timeToDelay -= 0.2f;
		}
		else if (_timeToDelay < 0.1f) {
			_timeToDelay = 0.1f;
		}
		
		Vector3 distance = this.transform.position - SetPath[SetPath.Count-1];
		float getDistance = distance.magnitude;
		float _speed = getDistance / _timeToDelay;
		MovementSpeed = _speed;
		
		if (_speed < this.OriginalMovementSpeed * 0.5f) {
			MovementSpeed = originalMovementSpeed * 0.5f;
			MoveAnimationSpeed = 0.5f;
		}
		else {
			MovementSpeed = _speed;
			//Walk animation speed sync to movement speed but 5f is standard speed
			MoveAnimationSpeed = _speed / this.originalMovementSpeed;
		}
	}
	
	/// <summary>
	/// Progress is elapsed time over rotationTime; Quaternion.Slerp clamps it to 1, so later calls
	/// hold nextRotation. With rotationTime 0.5 and 0.25 s elapsed the body is halfway. A zero time
	/// or _lookNow snaps to the end.
	/// </summary>
	public void LookAt( bool _lookNow ) {
		if ( rotationTime > 0f ) {
			percentage = ( Time.time - startingTime ) / rotationTime;
		}
		else {
			percentage = 1f;
		}
		
		if ( _lookNow ) {
			percentage = 1f;
		}
		
		//Unlocked body part & look at
		this.transform.rotation = Quaternion.Slerp(rotation, nextRotation, percentage);
	}			
	
	/// <summary>
	/// Starts a clip only when it differs from the current state, so repeated per-frame calls don't
	/// restart it.
	/// </summary>
	public void PlayAnimation( AnimationsType _animationType, float _delay, float _speed ) {
		if( animationControllerLocal.getAnimationState() != _animationType ) {
			animationControllerLocal.PlayAnimation( _animationType, _delay, _speed );
		}
	}

	/// <summary>
	/// Each call adds the handlers again, so calling it after Start makes each event fire twice.
	/// </summary>
	public void SetAnimationDelegate() {
		if ( animationControllerLocal != null ) {
			animationControllerLocal.initCall += OnAnimationInit;
			animationControllerLocal.startCall += OnAnimationStart;
			animationControllerLocal.hitBackCall +=	OnAnimationHitBack;
			animationControllerLocal.endCall += OnAnimationEnd;
		}
	}	
	
	public void OnAnimationInit() {
		if ( OnAnimationState != null ) {
			OnAnimationState( AnimationStateType.INIT_STATE, this, playerSlot );
		}
	}
	
	public void OnAnimationStart () {
		if ( OnAnimationState != null ) {
			OnAnimationState( AnimationStateType.START_STATE, this, playerSlot );
		}
	}
	
	public void OnAnimationHitBack() {
		if ( OnAnimationState != null ) {
			OnAnimationState( AnimationStateType.HIT_STATE, this, playerSlot );
		}
	}
	
	public void OnAnimationEnd() {
		if ( OnAnimationState != null ) {
			OnAnimationState( AnimationStateType.END_STATE, this, playerSlot );
		}
	}
	
	/// <summary>
	/// true disables manual movement and false enables it.
	/// </summary>
	public void TemporyTurnOffPlayerControl( bool _statement ) {
		if ( _statement ) {
			CharacterManualMove = false;
		}
		else if ( !_statement ){
			CharacterManualMove = true;
		}
	}

	/// <summary>
	/// Leaves CharacterManualMove as it is; only the speed and the preparing flag are restored.
	/// </summary>
	private void RestorePlayerControl() {
		MovementSpeed = OriginalMovementSpeed;
		actionAnimationPreparing = false;
	}
	
	/// <summary>
	/// Returns mode, angles, path and animation flags to defaults; speed, attributes, power and the
	/// acceleration factor are kept.
	/// </summary>
	public void ResetSetting() {
		movementType = MovementType.FORWARD;
		CurrentAngle = 0.0f;
		SetAngle = 0.0f;
		SetPath.Clear();
		SwapPos = false;
		rotationTime = 0f;
		MoveAnimationSpeed = 1.0f;
		ActionAnimationPlaying = false;
		MovementAnimationPlaying = false;
		actionAnimationPreparing = false;
	}
	
	/// <summary>
	/// Ends the action and restores base speed, but does not turn manual control back on.
	/// </summary>
	public void ResetAfterAnimation() {
		ActionAnimationPlaying = false;
		RestorePlayerControl();
		rotationTime = 0f;
		MoveAnimationSpeed = 1.0f;
		ResetMovementSpeed();
	}
}
