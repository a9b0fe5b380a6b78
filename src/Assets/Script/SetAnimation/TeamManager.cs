using System.Collections.Generic;
using UnityEngine;

public class TeamManager : MonoBehaviour
{
    public PlayerSlot PlayerSlot;

    /// <summary>
    /// Team members in update order. The manual character is moved to the end, and the direct
    /// indexes 0, 1 and 2 used below need at least three entries.
    /// </summary>
    public List<CharacterController> character;

    /// <summary>
    /// Optional marker that Update keeps under the manual character's feet at a height of 0.001
    /// while it is active.
    /// </summary>
    public GameObject MainCharacterIndicator;

    /// <summary>
    /// State is the formation in effect. StoreState is the one requested by SetState, and
    /// UpdateSate copies it into State.
    /// </summary>
    FormationState State;
    FormationState StoreState;

    public FormationServe Formation_Ser;

    public FormationDefenceServe Formation_Def_Ser;

    public FormationDefenceCounter Formation_Def_Counter;

    public FormationCounter Formation_Counter;

    public InputManager Input_Manager;

    CharacterController mainCharacter;
    public float maxRange = 30;

    public float minRange = 10;

    /// <summary>
    /// Set back to true on each call of CharacterMovement that has a velocity, and cleared only by
    /// CheckFieldBroundry.
    /// </summary>
    [SerializeField]
    bool clear = true;

    float radian;

    /// <summary>
    /// Base slot radius. Update sets it to 3.825 at the start of every unpaused frame, before
    /// FormationManage reads it.
    /// </summary>
    float midRange;

    float angle1;

    float angle2;

    float distance;

    float differences;

    /// <summary>
    /// Distance between character[0] and character[1]. FormationManage refreshes it every frame,
    /// and MoveApart reads it to detect the two slot-keeping characters crowding each other.
    /// </summary>
    float distanceOfNonMain;

    float lowestDifferent;

    Vector3 target;

    /// <summary>
    /// Shared scratch point written by CaculatorSetPos, ListAllPath and CheckFieldBroundry.
    /// CaculatorSetPos returns it as a Vector3 value, so callers keep their own copy, but the field
    /// itself is overwritten by the next helper call.
    /// </summary>
    Vector3 newPoint;

    Vector3 distanceVector3;

    /// <summary>
    /// Scratch result of Path. Only x and z are ever written in this class, so y stays at its
    /// default of zero.
    /// </summary>
    Vector3 velocity;

    Vector3 newPos;

    /// <summary>
    /// Counter clamped to -20..20 by AddMoveTimer. At zero or above, NormalMovement follows each
    /// character's current angle to the main character; below zero, as right after a slot swap,
    /// each slot stays at its stored SetAngle.
    /// </summary>
    public int timerMovement;

    public System.Action<int, CharacterController> OnBallShoot;

    /// <summary>
    /// Formation that was left when SwitchFormation moved to NORMAL. It is NONE after resetRound,
    /// and in that case switching away from NORMAL does nothing.
    /// </summary>
    FormationState perviousFormation;

    /// <summary>
    /// Set through LockMovement. While it is true, ReachSetPath steers no one: characters far from
    /// their target are stopped, except the main character, which is left as it is.
    /// </summary>
    public bool buttonPressed;

    /// <summary>
    /// Edges in the order max z, min z, min x, max x, as filled in by AssignBoundry.
    /// </summary>
    float[] FieldBoundary = new float[4];
    public float[] OuterFieldBoundary = new float[4];
    public float[] InnerFieldBoundary = new float[4];


    public Transform Ball;

    public bool pause;
    public bool ballOnMySide;

    bool isDebuging;

    public Vector3 BallLandPosition;

    /// <summary>
    /// Per-frame arrival tolerance computed in ReachSetPath.
    /// </summary>
    float moveRange;

    /// <summary>
    /// Sign passed to AssignBoundry. A positive value places the half-court on +z and any other
    /// value on -z. It also gives the sign of z = 2 * side used for non-strikers pushed out of the
    /// band around z = 0.
    /// </summary>
    float side;

    public bool CheckMoveApart;
    /// <summary>
    /// Pausing stops every character's movement at once. Unpausing only clears the flag, and Update
    /// resumes steering from the next frame.
    /// </summary>
    public void Pause(bool _pause) {
        pause = _pause;
        if (_pause) {
            foreach (CharacterController cc in character) {
                cc.StopMovement();
            }
        }
    }

    public CharacterController GetMainCharacter
    {
        get { return mainCharacter; }
    }

    public PlayerSlot SetPlayerSlot
    {
        get { return this.PlayerSlot; }

        set { this.PlayerSlot = value; }

    }

    public FormationState GetState
    {
        get { return State; }
    }

    /// <summary>
    /// Only records the request. State changes at the next unpaused Update, or in Initialization,
    /// so GetState returns the old formation until then.
    /// </summary>
    public void SetState(FormationState _state)
    {
        StoreState = _state;
    }

    /// <summary>
    /// Applies the requested formation and sets MoveAPart on the first three characters. Only
    /// NORMAL lets MoveApart push the two slot-keepers apart; each other listed state turns it off,
    /// and NONE leaves the flags unchanged.
    /// </summary>
    private void UpdateSate()
    {
        State = StoreState;
        if (StoreState == FormationState.NORMAL)
        {
            character[0].MoveAPart = true;
            character[1].MoveAPart = true;
            character[2].MoveAPart = true;
        }
        else if (StoreState == FormationState.SERVE)
        {
            character[0].MoveAPart = false;
            character[1].MoveAPart = false;
            character[2].MoveAPart = false;
        }
        else if (StoreState == FormationState.DEFENCE_SERVE)
        {
            character[0].MoveAPart = false;
            character[1].MoveAPart = false;
            character[2].MoveAPart = false;
        }
        else if (StoreState == FormationState.COUNTER)
        {
            character[0].MoveAPart = false;
            character[1].MoveAPart = false;
            character[2].MoveAPart = false;
        }
        else if (StoreState == FormationState.DEFENCE_COUNTER)
        {
            character[0].MoveAPart = false;
            character[1].MoveAPart = false;
            character[2].MoveAPart = false;
        }
    }

    private void Start()
    {

        
        // Places the team first, then moves the manual character to the end of the list.
        Initialization();
        AssignMainCharacter();


    }

    /// <summary>
    /// Resets the round, applies the stored formation and saturates timerMovement at 20 (0 + 50,
    /// clamped). It then runs UseFormation for each character and teleports it onto its last
    /// SetPath entry with y forced to 0. Each character needs a non-empty SetPath, or the indexing
    /// throws.
    /// </summary>
    public void Initialization() {
        resetRound();
        UpdateSate();

        AddMoveTimer(50);



        for (int i = 0; i < character.Count; i++)
        {
            UseFormation(i);
            Teleport(character[i].transform, new Vector3(character[i].SetPath[character[i].SetPath.Count - 1].x, 0, character[i].SetPath[character[i].SetPath.Count - 1].z));
        }
    }

    /// <summary>
    /// Clears the per-round flags and the timer and asks every character to reset. The formation
    /// state and the main character are kept.
    /// </summary>
    public void resetRound()
    {
        pause = false;
        ballOnMySide = false;
        perviousFormation = FormationState.NONE;
        BallLandPosition = Vector3.zero;

        timerMovement = 0;
        buttonPressed = false;

        for (int i = 0; i < character.Count; i++)
        {
            character[i].ResetSetting();
        }
    }

    /// <summary>
    /// Replaces the team with a new list in the given order and gives each member this manager's
    /// PlayerSlot. When several members have CharacterManualMove set, the last one becomes
    /// mainCharacter. Unlike AssignMainCharacter, this method does not reorder the list.
    /// </summary>
    public void SetCharacterList(List<CharacterController> _charControllerList)
    {
        character = new List<CharacterController>();
        for (int i = 0; i < _charControllerList.Count; i++)
        {
            _charControllerList[i].SetPlayerSlot = this.PlayerSlot;
            if (_charControllerList[i].CharacterManualMove)
            {
                mainCharacter = _charControllerList[i];
            }
            character.Add(_charControllerList[i]);
        }
    }

    public void OnDestory()
    {
    }

    //return the closest chaarcter to the ball pass ball landing position
    public CharacterController DetectBall(Vector3 _pos)
    {
        // Linear scan for the smallest 3D distance. Ties keep the earlier index, and because
        // minDistance starts at 1000, index 0 is returned when every character is farther than
        // that. The position is also stored in BallLandPosition for PlayerAtTheBallLandPos. An
        // empty team throws.
        float distance;
        float minDistance = 1000;
        int mainIndex = 0;

        BallLandPosition = _pos;
        for (int i = 0; i < character.Count; i++)
        {
            distance = Vector3.Distance(character[i].transform.position, _pos);

            if (distance < minDistance)
            {
                minDistance = distance;
                mainIndex = i;
            }
        }

        return character[mainIndex];
    }

    public void ChangeMainCharacter(CharacterController _character)
    {
        // Hands manual control to another character. The first SetPath entry of both the old and
        // the new main character is dropped only when more entries follow it, so a lone entry
        // survives for ReachSetPath, which reads SetPath[0] and the last entry.
        if (mainCharacter.SetPath.Count > 1)
        {
            mainCharacter.SetPath.RemoveAt(0);
        }

        if (_character.SetPath.Count > 1)
        {
            _character.SetPath.RemoveAt(0);  //remove targetPos that character currently moving to
        }
        mainCharacter.CharacterManualMove = false;
        mainCharacter = _character;
        mainCharacter.CharacterManualMove = true;

        // Insert at the end followed by Remove, which deletes the first occurrence, moves the new
        // main character to the last index and keeps the order of the others.
        character.Insert(character.Count, _character);
        character.Remove(_character);

        // Angles are measured again around the new main character, so NormalMovement and MoveApart
        // start from the new centre. Copying the angle into SetAngle means a negative
        // timerMovement holds this new bearing. Index 2 is the main character's place when the
        // team has three members.
        for (int i = 0; i < character.Count; i++)
        {
            if (i != 2)
            {
                character[i].CurrentAngle = FindDirection(mainCharacter.transform, character[i].transform.position);
                character[i].SetAngle = character[i].CurrentAngle;
            }
        }

        if(MainCharacterIndicator != null && MainCharacterIndicator.activeSelf == false)
            MainCharacterIndicator.SetActive(true);
    }

    /// <summary>
    /// Builds FieldBoundary from the outer half-court size alone, centred on x = 0 and offset half
    /// a court length along z in the direction of the side's sign. Example with side 1, size x 10
    /// and size z 8: centre z is 4 and the bounds are 8.25, 0.25, -5.25, 5.25. Side -1 gives -0.25,
    /// -8.25, -5.25, 5.25. In both cases x is widened by 0.25 on each edge and z is shifted 0.25
    /// away from z = 0.
    /// </summary>
    public void AssignBoundry(Bounds _haftInnerCourt, Bounds _haftOuterCourt, int _side)
    {
        Vector3 center = new Vector3(0, 0, _side * _haftOuterCourt.size.z * 0.5f);
        side = _side;
        if (_side > 0)
        {
            OuterFieldBoundary[0] = center.z + _haftOuterCourt.size.z / 2 + 0.25f * _side;
            OuterFieldBoundary[1] = center.z - _haftOuterCourt.size.z / 2 + 0.25f * _side;
            OuterFieldBoundary[2] = center.x - _haftOuterCourt.size.x / 2 - 0.25f * _side;
            OuterFieldBoundary[3] = center.x + _haftOuterCourt.size.x / 2 + 0.25f * _side;
        }
        else
        {
            OuterFieldBoundary[0] = center.z + _haftOuterCourt.size.z / 2 + 0.25f * _side;
            OuterFieldBoundary[1] = center.z - _haftOuterCourt.size.z / 2 + 0.25f * _side;
            OuterFieldBoundary[2] = center.x - _haftOuterCourt.size.x / 2 + 0.25f * _side;
            OuterFieldBoundary[3] = center.x + _haftOuterCourt.size.x / 2 - 0.25f * _side;
        }
        // Assigns the same array rather than a copy, so later writes to OuterFieldBoundary are
        // also seen through FieldBoundary.
        FieldBoundary = OuterFieldBoundary;
    }

    /// <summary>
    /// Takes the first character with CharacterManualMove set and moves it to the end using the
    /// same insert-then-remove pattern. The break is needed because the list has just been changed.
    /// If no character has the flag, the list stays as it is.
    /// </summary>
    void AssignMainCharacter()
    {
        for (int i = 0; i < character.Count; i++)
        {
            if (character[i].CharacterManualMove)
            {
                mainCharacter = character[i];
                character.Insert(character.Count, character[i]);
                character.Remove(character[i]);
                break;
            }
        }
    }


    void Update()
    {
        if(pause)
        {
            return;
        }

        if (StoreState != State)   //Get new State
        {
            UpdateSate();
        }

        // Reset every frame; CaculateTheDifferencesAngle, MoveApart and SwapPosCaculator all scale
        // from this value.
        midRange = 3.825f;

        FormationManage();

        // While the main character moves, the timer gains 2 and then decays by 1 (or rises by 1
        // more when negative). So it climbs 1 per frame toward 20, or 3 per frame from below zero,
        // and when the main character is idle it drifts to 0 by 1 per frame. Example: from -20
        // after a swap, a moving main character brings it back to 0 in about seven frames, an idle
        // one in twenty.
        if (mainCharacter.Velocity != Vector3.zero)
        {
            AddMoveTimer(2);
        }

        if (timerMovement == 0)
        {
            AddMoveTimer(0);
        }
        else if (timerMovement > 0)
        {
            AddMoveTimer(-1);
        }
        else if (timerMovement < 0)
        {
            AddMoveTimer(1);
        }

        // In SERVE and NONE no steering runs, so only FormationManage acts for those states.
        if (State != FormationState.SERVE && State != FormationState.NONE)
        {
            ReachSetPath();
        }


        // The indicator follows the main character's x and z, just above the ground.
        if(MainCharacterIndicator != null && MainCharacterIndicator.activeSelf == true)
            Teleport(MainCharacterIndicator.transform,new Vector3(mainCharacter.transform.position.x,0.001f, mainCharacter.transform.position.z));


    }

    public void IndicatorSwitch(bool turnOn)
    {
       MainCharacterIndicator.SetActive(turnOn);
    }

    /// <summary>
    /// See buttonPressed for how ReachSetPath reacts to the lock.
    /// </summary>
    public void LockMovement(bool _statement)
    {
        buttonPressed = _statement;
    }

    /// <summary>
    /// Returns the first member with that role in list order, or null when no member has it.
    /// </summary>
    public CharacterController GetCharacter(CharacterRole _role)
    {
        for(int i=0; i<character.Count; i++)
        {
            if(character[i].Role == _role)
            {
                return character[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Only START_STATE is handled here. It marks the action animation as playing and clears the
    /// velocity, which makes ReachSetPath hold the character still; other state types are ignored.
    /// </summary>
    public void OnAnimation(AnimationStateType _animationStateType, CharacterController _characterController, PlayerSlot _playerSlot)
    {
        if (_animationStateType == AnimationStateType.START_STATE)
        {
            _characterController.ActionAnimationPlaying = true;
            _characterController.Velocity = Vector3.zero;
        }
    }

    void CheatToTheSetPath(CharacterController _char)
    {
        distance = Vector2.Distance(new Vector2(_char.SetPath[_char.SetPath.Count - 1].x, _char.SetPath[_char.SetPath.Count - 1].z), new Vector2(_char.transform.position.x, _char.transform.position.z));

        if (distance > 0.001f && distance <= _char.GameObjectSize * 0.1f)
        {
            Teleport(_char.transform, _char.SetPath[_char.SetPath.Count - 1]);
        }
    }

    /// <summary>
    /// Per-frame steering. CaculateAllCharacterPath first gives each AI character a velocity toward
    /// SetPath[0]. Each character is then held, idled near its slot, steered through MoveApart and
    /// CharacterMovement, snapped in place or stopped. The choice depends on its x-z distance to
    /// SetPath[0] and on its action flags.
    /// </summary>
    void ReachSetPath()
    {

        CaculateAllCharacterPath();

        for (int i = 0; i < character.Count; i++)
        {

            distance = Vector2.Distance(new Vector2(character[i].SetPath[0].x, character[i].SetPath[0].z), new Vector2(character[i].transform.position.x, character[i].transform.position.z));

            if (character[i] != mainCharacter && character[i].ActionAnimationPreparing == false)
            {
                // The arrival tolerance is one frame's travel, widened by a fifth of the body size
                // for the main character or for any character preparing an action. Example: speed
                // 5, deltaTime 0.02 and size 1 give 0.1, or 0.3 with the widening.
                moveRange = character[i].MovementSpeed * Time.deltaTime;
            }
            else
            {
                moveRange = character[i].MovementSpeed * Time.deltaTime + character[i].GameObjectSize * 0.2f;
            }

            if (character[i].ActionAnimationPlaying)
            {
                character[i].Velocity = Vector3.zero;
            }
            else if (distance < midRange - 3 && character[i] != mainCharacter && State == FormationState.NORMAL && !character[i].ActionAnimationPreparing && !character[i].ActionAnimationPlaying)
            {
                // With midRange at 3.825 the idle radius is 0.825. A non-main character in NORMAL
                // that is this close to SetPath[0] and not busy with an action only has its
                // movement animation stopped and is not moved this frame.
                if (character[i].MovementAnimationPlaying)
                { 
                    character[i].StopMovement();

                }
            }
            else
            {
                if (distance > moveRange || (character[i].CharacterManualMove && character[i].Velocity != Vector3.zero))
                {

                    if (buttonPressed == false && State != FormationState.SERVE)
                    {
                        // The main character uses FORWARD while the ball is not on this side and
                        // FACING when it is, and SIDE_STEP with LookAt(false) while preparing an
                        // action. A preparing AI character also side-steps, and MoveApart picks
                        // FORWARD or FACING for the other AI characters.
                        if (character[i] == mainCharacter)
                        {
                            if (mainCharacter.ActionAnimationPreparing == false)
                            {
                                if (!ballOnMySide)
                                {
                                    mainCharacter.SetMovementType = MovementType.FORWARD;
                                }
                                else
                                {
                                    mainCharacter.SetMovementType = MovementType.FACING;
                                }

                            }
                            else
                            {
                                mainCharacter.SetMovementType = MovementType.SIDE_STEP;
                                mainCharacter.LookAt(false);
                            }
                        }
                        else if (character[i].ActionAnimationPreparing)
                        {
                            character[i].SetMovementType = MovementType.SIDE_STEP;
                            character[i].LookAt(false);
                        }

                        // MoveApart returns false when it has already moved the character away
                        // from its teammate, so CharacterMovement is skipped then. The continue
                        // keeps the snap and stop steps below from undoing this frame's move.
                        if (MoveApart(i))
                        {
                            CharacterMovement(i);
                        }
                        continue;
                    }
                }

                // Reached when the target is within one frame's travel, or when movement is
                // locked. A character within the tolerance, or an unlocked manual character
                // standing still, is clamped into the field at its current position rather than
                // moved onto the target. Its velocity is then cleared and its movement animation
                // stopped.
                if ((distance >= 0.01f && distance <= moveRange) || (buttonPressed == false && State != FormationState.SERVE && character[i].CharacterManualMove == true))
                {
                    Teleport(character[i].transform, SetWithinBoundary(character[i].transform.position));

                    if (!character[i].CharacterManualMove && character[i].ActionAnimationPreparing)
                    {
                        character[i].LookAt(false);
                    }
                    character[i].Velocity = Vector3.zero;

                    if (character[i].MovementAnimationPlaying)
                    {
                        character[i].StopMovement();
                    }
                }
                else  //==0
                {
                    // Closer than 0.01, or locked while far away. A locked main character is left
                    // alone. Others stop their movement animation first, and their velocity is
                    // cleared on a later frame once no movement animation is playing.
                    if (buttonPressed && character[i] == mainCharacter)
                    {
                        continue;
                    }
                    if (character[i].MovementAnimationPlaying)
                    {
                        character[i].StopMovement();
                    }
                    else
                    {
                        if (!character[i].CharacterManualMove && character[i].ActionAnimationPreparing)
                        {
                            character[i].LookAt(false);
                        }
                        character[i].Velocity = Vector3.zero;
                    }
                }
            }
        }
    }

    public void LookAtPos(Vector3 _vector)
    {
        mainCharacter.transform.LookAt(_vector);
    }

    /// <summary>
    /// Uses only the horizontal distance. BallLandPosition is the last value passed to DetectBall,
    /// or zero after resetRound.
    /// </summary>
    public bool PlayerAtTheBallLandPos(float _range)
    {

        distance = Vector2.Distance(new Vector2(BallLandPosition.x, BallLandPosition.z)
            , new Vector2(mainCharacter.transform.position.x, mainCharacter.transform.position.z));

        if (distance < _range)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds the value and then clamps to -20..20, so a large step such as -50 saturates at -20.
    /// </summary>
    void AddMoveTimer(int _value)
    {
        timerMovement += _value;

        if (timerMovement > 20)
        {
            timerMovement = 20;
        }
        else if (timerMovement < -20)
        {
            timerMovement = -20;
        }
    }

    void FormationManage()
    {
        float range = 0;
        bool prepareAction = false;

        // Indexes 0 and 1 are the two non-main characters when the team has three members.
        distanceOfNonMain = Vector3.Distance(character[0].transform.position, character[1].transform.position);

        // Keeps this manager's own transform on the main character.
        Teleport(transform, mainCharacter.transform.position);

        // A character preparing or playing an action keeps its current target. If such a character
        // is not the main one, prepareAction stops NormalMovement from reshaping the other slots
        // this frame.
        for (int i = 0; i < character.Count; i++)
        {
            if (!character[i].ActionAnimationPreparing && !character[i].ActionAnimationPlaying)
            {
                UseFormation(i);
            }
            else if (character[i] != mainCharacter)
            {
                prepareAction = true;
            }
        }


        // Counter formations use the full midRange radius. Other states shrink the radius when the
        // two slot-keepers are far apart in angle.
        if (State != FormationState.DEFENCE_COUNTER && State != FormationState.COUNTER)
        {
            range = CaculateTheDifferencesAngle();
        }
        else
        {
            range = midRange;
        }

        if (!prepareAction)
        {
            for (int i = 0; i < character.Count; i++)
            {
                if (i != 2 && !character[i].ActionAnimationPreparing && !character[i].ActionAnimationPlaying && character[i].NormalMovement)
                {
                    NormalMovement(i, range);
                }
            }
        }
    }





    /// <summary>
    /// Toggles between NORMAL and a team formation. Leaving a non-NORMAL state remembers it; from
    /// NORMAL, SERVE and COUNTER lead to DEFENCE_COUNTER, while DEFENCE_SERVE and DEFENCE_COUNTER
    /// lead to COUNTER. Because SetState only queues the change, a second call before the next
    /// Update sees the same State and repeats the first decision.
    /// </summary>
    public void SwitchFormation()
    {
        if (State != FormationState.NORMAL)
        {
            perviousFormation = State;
            SetState(FormationState.NORMAL);
        }
        else
        {
            // To defence form
            if (perviousFormation == FormationState.SERVE)
            {
                SetState(FormationState.DEFENCE_COUNTER);
            }
            ///To Counter form
            else if (perviousFormation == FormationState.DEFENCE_SERVE)
            {
                SetState(FormationState.COUNTER);
            }
            ///To defence form
            else if (perviousFormation == FormationState.COUNTER)
            {
                SetState(FormationState.DEFENCE_COUNTER);
            }
            ///To Counter form
            else if (perviousFormation == FormationState.DEFENCE_COUNTER)
            {
                SetState(FormationState.COUNTER);
            }
        }
    }

    /// <summary>
    /// Decides whether the character follows normal slot movement. NORMAL always does; SERVE,
    /// DEFENCE_SERVE and the two counter states ask their formation objects, and the counter ones
    /// also receive the main character. In NONE the flag keeps its previous value.
    /// </summary>
    void UseFormation(int _char)
    {
        if (State == FormationState.NORMAL)
        {
            character[_char].NormalMovement = true;
        }
        else if (State == FormationState.SERVE)
        {
            character[_char].NormalMovement = Formation_Ser.Formation(character[_char]);
        }
        else if (State == FormationState.DEFENCE_SERVE)
        {
            character[_char].NormalMovement = Formation_Def_Ser.Formation(character[_char]);
        }
        else if (State == FormationState.COUNTER)
        {
            character[_char].NormalMovement = Formation_Counter.Formation(character[_char], mainCharacter);
        }
        else if (State == FormationState.DEFENCE_COUNTER)
        {
            character[_char].NormalMovement = Formation_Def_Counter.Formation(character[_char], mainCharacter);


            // In DEFENCE_COUNTER, a non-striker within 2 units of z = 0 is teleported to z = 2 *
            // side, for example -2 when side is -1.
            if (character[_char].Role != CharacterRole.STRIKER)
            {
                if (Mathf.Abs(character[_char].transform.position.z) < 2)
                {
                    Teleport(character[_char].transform, new Vector3(character[_char].transform.position.x
                    , character[_char].transform.position.y, 2 * side));
                }
            }
        }
        

        // Characters following normal movement refresh CurrentAngle around the main character;
        // index 2 is skipped as the main character's place.
        if (character[_char].NormalMovement && _char != 2)
        {
            character[_char].CurrentAngle = FindDirection(mainCharacter.transform, character[_char].transform.position);
        }
    }

    /// <summary>
    /// Writes the formation slot into the last SetPath entry: the point at range from character[2]
    /// on this character's bearing from the main character. With a non-negative timer the bearing
    /// follows the current angle and is saved in SetAngle. With a negative timer, as after a swap,
    /// the saved SetAngle is reused so the swapped slot holds. The point is then clamped into the
    /// field.
    /// </summary>
    void NormalMovement(int i, float range)
    {
        character[i].CurrentAngle = FindDirection(mainCharacter.transform, character[i].transform.position);

        if (timerMovement >= 0)
        {
            character[i].SetPath[character[i].SetPath.Count - 1] = CaculatorSetPos(2, character[i].CurrentAngle, range);
            character[i].SetAngle = character[i].CurrentAngle;
        }
        else
        {
            character[i].SetPath[character[i].SetPath.Count - 1] = CaculatorSetPos(2, character[i].SetAngle, range);
        }
        character[i].SetPath[character[i].SetPath.Count - 1] = SetWithinBoundary(character[i].SetPath[character[i].SetPath.Count - 1]);
    }

    /// <summary>
    /// Shrinks the slot radius as the two slot-keepers spread apart in angle. Differences above 180
    /// count as 180, and below 90 the full midRange is returned. Example: a difference of 135 gives
    /// InverseLerp 0.5, so the radius is halfway between 1.9125 and 3.825, which is 2.86875. At 180
    /// the radius is half of midRange.
    /// </summary>
    float CaculateTheDifferencesAngle()
    {
        float difference = Mathf.Abs(character[0].CurrentAngle - character[1].CurrentAngle);
        if(difference > 180)
        {
            difference = 180;
        }

        if (difference > 90)
        {
            float howClosed = Mathf.InverseLerp(180, 90, difference);

            float tempMidRange = Mathf.Lerp(midRange*0.5f, midRange, howClosed);
            return tempMidRange;
        }

        return midRange;
    }

    void DefenceServeMovement(int i)
    {
        character[i].CurrentAngle = FindDirection(mainCharacter.transform, character[i].transform.position);

        if (timerMovement >= 0)
        {
            character[i].SetPath[character[i].SetPath.Count - 1] = CaculatorSetPos(2, character[i].CurrentAngle, midRange * 1.6f);
            character[i].SetAngle = character[i].CurrentAngle;
        }
        else
        {
            character[i].SetPath[character[i].SetPath.Count - 1] = CaculatorSetPos(2, character[i].SetAngle, midRange * 1.6f);
        }
        character[i].SetPath[character[i].SetPath.Count - 1] = SetWithinBoundary(character[i].SetPath[character[i].SetPath.Count - 1]);
    }

    /// <summary>
    /// Gives each AI character that is not playing an action and has a target a velocity toward
    /// SetPath[0], sized as one frame's travel. Normal travel is scaled by Acceration(0, false) and
    /// 0.75, while a character preparing an action uses its full MovementSpeed. Manual and busy
    /// characters keep whatever velocity they already had.
    /// </summary>
    void CaculateAllCharacterPath()
    {
        float speed = 0;
        for (int i = 0; i < character.Count; i++)
        {
            if (character[i].CharacterManualMove == false && character[i].ActionAnimationPlaying == false && character[i].SetPath.Count > 0)
            {
                if (character[i].ActionAnimationPreparing == false)
                {
                    speed = character[i].MovementSpeed * character[i].Acceration(0, false) * 0.75f;
                }
                else
                {
                    speed = character[i].MovementSpeed;
                }
                character[i].Velocity = Path(character[i].transform.position, character[i].SetPath[0], speed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Refines one character's velocity for this frame and applies it. It takes the bearing to the
    /// forecast position, checks the field edge, and picks the ListAllPath candidate whose end lies
    /// nearest the forecast. It then trims any component that would cross the edge and calls
    /// Movement or stops the animation. Velocity is cleared at the end, so it must be set again
    /// before the next call.
    /// </summary>
    void CharacterMovement(int _char)
    {
        if (character[_char].Velocity != Vector3.zero)
        {
            newPos = ForeCast(_char);
            angle1 = FindDirection(character[_char].transform, newPos);
            lowestDifferent = 100;

            clear = true;


            if (State != FormationState.DEFENCE_COUNTER)  //Same player need never stop
            {
                if (character[_char].ActionAnimationPreparing == false)  //speed before normal prepare for ball, may cause player run out of boudary
                {
                    clear = CheckFieldBroundry(_char);
                }
            }

            // When CheckFieldBroundry returned false, the candidate search is skipped and the
            // current velocity goes straight to BoundaryCheck.
            if (clear)
            {
                List<Vector3> rotationList = ListAllPath(_char, angle1);

                // lowestDifferent starts at 100, so a candidate is taken only if its end point
                // lies within 100 units of the forecast. An empty candidate list stops the
                // character.
                if (rotationList.Count > 0)
                {
                    for (int i = 0; i < rotationList.Count; i++)
                    {
                        float different = Vector3.Distance(rotationList[i] + character[_char].transform.position, newPos);

                        if (different < lowestDifferent)
                        {
                            lowestDifferent = different;
                            character[_char].Velocity = rotationList[i];
                        }
                    }
                }
                else
                {
                    character[_char].Velocity = Vector3.zero;
                }
            }

            BoundaryCheck(_char);

            if (isDebuging)
            {
                Debug.DrawLine(character[_char].transform.position, character[_char].transform.position + (newPos - character[_char].transform.position) * 3, Color.blue, 0.01f);
                Debug.DrawLine(character[_char].transform.position, character[_char].SetPath[0], Color.green, 0.01f);
                if (character[_char].SetPath.Count > 1)
                {
                    Debug.DrawLine(character[_char].SetPath[0], character[_char].SetPath[1], Color.yellow, 0.01f);
                }
            }

            if (character[_char].Velocity != Vector3.zero)
            {
                character[_char].Movement(character[_char].Velocity, Ball.position);
            }
            else
            {

                if (character[_char].MovementAnimationPlaying)
                {

                    character[_char].StopMovement();
                }
            }
          
            character[_char].Velocity = Vector3.zero;
        }
        else
        {

            if (character[_char].MovementAnimationPlaying)
            {
                character[_char].StopMovement();
            }
        }
    }
    /// <summary>
    /// Estimates the next position as the current position plus Velocity scaled by deltaTime.
    /// </summary>
    Vector3 ForeCast(int _char)
    {
        return character[_char].transform.position + character[_char].Velocity * Time.deltaTime;
    }
    void PathChecking(int _char, Vector3 _Vecloity, int _times)
    {
        bool cleanPath = true;

        for (int i = 1; i < _times; i++)
        {
            cleanPath = CheckBoundry(character[_char].transform.position + _Vecloity * (i + 1));

            if (cleanPath == false)
            {
                newPoint = character[_char].transform.position + _Vecloity * i;
                break;
            }

            for (int j = 0; j < character.Count; j++)
            {
                if (j != _char)
                {
                    cleanPath = CheckCharacterCollison(character[_char].transform.position + _Vecloity * (i + 1), character[j].transform.position + character[j].Velocity, character[_char].GameObjectSize + character[j].GameObjectSize, 0);

                    if (cleanPath == false)
                    {
                        newPoint = character[_char].transform.position + _Vecloity * i;
                        break;
                    }
                }
            }
        }

        if (cleanPath)
        {
            newPoint = character[_char].transform.position + _Vecloity * _times;
        }


        if (character[_char].SetPath.Count > 1)
        {
            character[_char].SetPath[0] = newPoint;
        }
        else
        {
            character[_char].SetPath.Insert(0, newPoint);

        }

    }
    /// <summary>
    /// Sets SwapPos when the forecast position comes within 0.4 of the body size of any field edge.
    /// Example: with size 1 and max z 8.25, any forecast z above 7.85 is flagged. For an AI
    /// character a flag calls SwapPosTrigger only while the timer is at least -5, then drops the
    /// timer to -20. The flag is cleared and false is returned. A manual character keeps the flag
    /// and always gets true.
    /// </summary>
    bool CheckFieldBroundry(int _char)
    {
        character[_char].SwapPos = false;

        newPoint = ForeCast(_char);

        if (newPoint.z > FieldBoundary[0] - character[_char].GameObjectSize * 0.4f)
        {
            character[_char].SwapPos = true;
        }
        else if (newPoint.z < FieldBoundary[1] + character[_char].GameObjectSize * 0.4f)
        {
            character[_char].SwapPos = true;
        }

        if (newPoint.x < FieldBoundary[2] + character[_char].GameObjectSize * 0.4f)
        {
            character[_char].SwapPos = true;
        }
        else if (newPoint.x > FieldBoundary[3] - character[_char].GameObjectSize * 0.4f)
        {
            character[_char].SwapPos = true;
        }

        if (character[_char].CharacterManualMove == false)
        {

            if (character[_char].SwapPos)
            {
                if (timerMovement >= -5)
                {
                    SwapPosTrigger(_char);
                    AddMoveTimer(-50);
                }
                character[_char].SwapPos = false;
                return false;
            }
            else
            {
                return true;
            }
        }

        return true;
    }

    /// <summary>
    /// Gives the bearing of charB in charA's local frame as an angle from local +x toward local +z,
    /// in the range 0 to 360, matching the cos and sin layout of CaculatorSetPos. Atan2(x, z) gives
    /// a clockwise angle a from forward, and the branches turn it into 90 - a, wrapped. Examples:
    /// straight ahead gives 90, 45 degrees right gives 45, 45 degrees left gives 135, and 135
    /// degrees right gives 315.
    /// </summary>
    float FindDirection(Transform charA, Vector3 charB)   //find position that in rotation distance
    {
        target = charA.InverseTransformPoint(charB);
        angle2 = Mathf.Atan2(target.x, target.z) * Mathf.Rad2Deg;

        if (angle2 == 0)
        {
            angle2 = 90;
        }
        else if (angle2 > 90)
        {
            angle2 -= 450;
        }
        else if (angle2 > 0)
        {
            angle2 -= 90;
        }
        else if (angle2 < 0)
        {
            angle2 -= 90;
        }
        angle2 = Mathf.Abs(angle2);
        return angle2;
    }
    /// <summary>
    /// Places _a1 at _value degrees from _a2 on the side where _a1 already lies, flipping the sign
    /// when the two angles straddle the 0/360 wrap. Example: 100 against 80 gives 140. For 10
    /// against 350 the difference of 340 flips the value to -60, so the result is 350 + 60 = 410,
    /// which SetAngle360 turns into 50.
    /// </summary>
    float SetDirection2(float _a1, float _a2, float _value)
    {
        differences = Mathf.Abs(_a1 - _a2);

        if (differences > 180)
        {
            _value *= -1;
        }

        if (_a1 > _a2)
        {
            _a1 = _a2 + _value;
        }
        else
        {
            _a1 = _a2 - _value;
        }

        return _a1;
    }




    /// <summary>
    /// Acts only when the character's SwapPos flag is set. It pairs the character with the first
    /// other member in list order, skipping index 3, and moves both using rotationSpeedA and
    /// rotationSpeedB as step sizes.
    /// </summary>
    public void SwapPosTrigger(int _char)
    {
        if (character[_char].SwapPos)
        {
            for (int i = 0; i < character.Count; i++)
            {
                if (character[i] != character[_char] && i != 3)
                {
                    SwapPosCaculator(_char, i, rotationSpeedA, rotationSpeedB);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Finds the nearest in-field slot for A by rotating its SetAngle, trying both directions and
    /// keeping the one that needs fewer steps. Slots lie at midRange * 1.6 (6.12) around
    /// character[2].
    /// </summary>
    void SwapPosCaculator(int _charA, int _charB, float _angleA, float _angleB)
    {
        bool ReachEnd;
        Vector3 SetPosA, SetPosB;
        float AngleCopyA = character[_charA].SetAngle;
        float AngleCopyB = character[_charB].SetAngle;

        float loopA;
        float loopB;
        float oringalLoopA;
        float oringalLoopB;

        loopB = 0;
        loopA = 0;



        Vector3 CopySetPosA, CopySetPosB;

        CopySetPosA = new Vector3();
        CopySetPosB = new Vector3();
        SetPosB = new Vector3();

        oringalLoopA = AngleCopyA;
        oringalLoopB = AngleCopyB;


        // Steps A's angle downward until its slot is inside the field. Whenever A comes within 45
        // degrees of B, B steps the same way so the two do not overlap. The loop ends only once an
        // in-field slot is found.
        do
        {
            loopA++;
            AngleCopyA = SetAngle360(AngleCopyA - _angleA);
            SetPosA = CaculatorSetPos(2, AngleCopyA, midRange * 1.6f);
            ReachEnd = CheckBoundry(SetPosA);

            if ((AngleCopyA - AngleCopyB < 45 && AngleCopyA - AngleCopyB > -45))
            {

                AngleCopyB = SetAngle360(AngleCopyB - _angleB);
                CopySetPosB = CaculatorSetPos(2, AngleCopyB, midRange * 1.6f);

            }
        } while (ReachEnd == false);


        // Repeats the search from the original angles, stepping upward.
        do
        {
            loopB++;
            oringalLoopA = SetAngle360(oringalLoopA + _angleA);
            CopySetPosA = CaculatorSetPos(2, oringalLoopA, midRange * 1.6f);
            ReachEnd = CheckBoundry(CopySetPosA);

            if (oringalLoopA - oringalLoopB < 45 && oringalLoopA - oringalLoopB > -45)
            {
                oringalLoopB = SetAngle360(oringalLoopB + _angleB);
                SetPosB = CaculatorSetPos(2, oringalLoopB, midRange * 1.6f);
            }
        } while (ReachEnd == false);

        // Ties go to the downward search; for example, 3 steps of 10 down against 5 steps up picks
        // the downward slot. B is moved only when its slot was computed in the chosen search,
        // which shows as a non-zero vector.
        if (loopA <= loopB)
        {
            character[_charA].SetAngle = AngleCopyA;
            character[_charA].SetPath[character[_charA].SetPath.Count - 1] = SetPosA;
            character[_charA].SetPath[character[_charA].SetPath.Count - 1] = SetWithinBoundary(character[_charA].SetPath[character[_charA].SetPath.Count - 1]);

            if (CopySetPosB != Vector3.zero)
            {
                character[_charB].SetAngle = AngleCopyB;
                character[_charB].SetPath[character[_charB].SetPath.Count - 1] = CopySetPosB;
                character[_charB].SetPath[character[_charB].SetPath.Count - 1] = SetWithinBoundary(character[_charB].SetPath[character[_charB].SetPath.Count - 1]);
            }
        }
        else
        {
            character[_charA].SetAngle = oringalLoopA;
            character[_charA].SetPath[character[_charA].SetPath.Count - 1] = CopySetPosA;
            character[_charA].SetPath[character[_charA].SetPath.Count - 1] = SetWithinBoundary(character[_charA].SetPath[character[_charA].SetPath.Count - 1]);

            if (SetPosB != Vector3.zero)
            {
                character[_charB].SetAngle = oringalLoopB;
                character[_charB].SetPath[character[_charB].SetPath.Count - 1] = SetPosB;
                character[_charB].SetPath[character[_charB].SetPath.Count - 1] = SetWithinBoundary(character[_charB].SetPath[character[_charB].SetPath.Count - 1]);
            }
        }
    }

    /// <summary>
    /// Returns candidate velocities as offsets from the current position. If another character
    /// already overlaps within the reduced contact distance, the only candidate is a step of the
    /// same length along _angle. Otherwise the eight directions from _angle in 45-degree steps are
    /// tried, and each must be inside the field and clear of the others' forecast positions. A
    /// clear straight-ahead direction ends the search with that single candidate. For the main
    /// character, an out-of-field straight-ahead direction ends it with no candidates.
    /// </summary>
    List<Vector3> ListAllPath(int _char, float _angle)
    {
        List<Vector3> validPath = new List<Vector3>();
        float radius = Vector3.Distance(Vector3.zero, character[_char].Velocity);
        bool colission = false;



        for (int i = 0; i < character.Count; i++)
        {
            if (i != _char)
            {
                // An offset of radius * 2 reduces the contact distance: two size-1 bodies with a
                // step of 0.1 count as overlapping below 1 - 0.2 = 0.8.
                colission = CheckCharacterCollison(character[_char].transform.position, character[i].transform.position, character[_char].GameObjectSize + character[i].GameObjectSize, radius * 2);
                if (colission)
                {
                    if (isDebuging)
                    {
                        Debug.DrawLine(character[_char].transform.position, character[i].transform.position, Color.black, 2);
                    }
                    newPoint = CaculatorSetPos(_char, _angle, radius);
                    break;
                }
            }
        }

        if (colission == false)
        {
            for (int i = 0; i < 360; i += 45)
            {
                newPoint = CaculatorSetPos(_char, _angle + i, radius);   //45 degreed path chacking
                bool cleanPath = CheckBoundry(newPoint);

                if (character[_char] == mainCharacter && i == 0 && cleanPath == false)
                {
                    break;
                }
                else if (cleanPath)
                {
                    bool collison = false;
                    for (int j = 0; j < character.Count; j++)
                    {
                        if (j != _char)
                        {
                            Vector3 temp = ForeCast(j);
                            collison = CheckCharacterCollison(newPoint, temp, character[_char].GameObjectSize + character[j].GameObjectSize, 0);
                            if (collison)
                            {
                                break;
                            }
                        }
                    }
                    if (collison == false)
                    {
                        validPath.Add(newPoint - character[_char].transform.position);
                    }

                }
                if (i == 0 && validPath.Count > 0)
                {
                    break;
                }
            }
        }

        else //if abotu to collison speed up
        {
            validPath.Add(newPoint - character[_char].transform.position);
        }


        return validPath;
    }

    /// <summary>
    /// True when the points are closer than half the combined size minus the offset; both sides are
    /// squared to avoid a square root. Example: sizes 1 and 1 with offset 0 collide below a
    /// distance of 1.
    /// </summary>
    public bool CheckCharacterCollison(Vector3 _pointA, Vector3 _pointB, float _range, float _offset)
    {
        float pointDifferent = Vector3.SqrMagnitude(_pointA - _pointB);
        float distanceBetween = _range * 0.5f - _offset;

        if (pointDifferent < distanceBetween * distanceBetween)
        {

            return true;
        }

        return false;
    }

    /// <summary>
    /// Acts only on an AI character that is not preparing or playing an action. When the two
    /// non-main characters are closer than 2 and MoveAPart is on, it turns this character 60
    /// degrees away from its partner's angle and sets the slot at midRange * 1.6. It then
    /// side-steps there at full speed and returns false. When they are far enough apart, it only
    /// picks FORWARD or FACING. Every other case returns true.
    /// </summary>
    public bool MoveApart(int i)
    {
        float moveApartA = 2;
        if (character[i] != mainCharacter && !character[i].ActionAnimationPreparing && !character[i].ActionAnimationPlaying)
        {
            if (distanceOfNonMain < moveApartA)
            {

                if (character[i].MoveAPart)
                {
                    float angleMain = character[i].CurrentAngle;
                    float angleNonMain = 0;

                    // The partner is index 1 for index 0, and index 0 for any other index.
                    if (i == 0)
                    {
                        angleNonMain = character[1].CurrentAngle;
                    }
                    else
                    {
                        angleNonMain = character[0].CurrentAngle;
                    }

                    character[i].SetAngle = SetDirection2(angleMain, angleNonMain, 60);
                    character[i].SetAngle = SetAngle360(character[i].SetAngle);
                    character[i].SetPath[character[i].SetPath.Count - 1] = CaculatorSetPos(2, character[i].SetAngle, midRange * 1.6f);
                    character[i].SetPath[character[i].SetPath.Count - 1] = SetWithinBoundary(character[i].SetPath[character[i].SetPath.Count - 1]);

                    character[i].Velocity = Path(character[i].transform.position, character[i].SetPath[character[i].SetPath.Count - 1], character[i].MovementSpeed * Time.deltaTime);
                    character[i].SetMovementType = MovementType.SIDE_STEP;

                    character[i].Movement(character[i].Velocity, Ball.position);


                    return false;
                }

                return true;
            }
            else
            {
                if (!ballOnMySide)
                {
                    character[i].SetMovementType = MovementType.FORWARD;
                }
                else
                {
                    character[i].SetMovementType = MovementType.FACING;
                }
                return true;

            }
        }
        return true;
    }

    /// <summary>
    /// True when the point is inside FieldBoundary, edges included; y is ignored.
    /// </summary>
    bool CheckBoundry(Vector3 _pos)
    {
        if (_pos.z > FieldBoundary[0])
        {
            return false;
        }
        else if (_pos.z < FieldBoundary[1])
        {
            return false;
        }

        if (_pos.x < FieldBoundary[2])
        {
            return false;
        }
        else if (_pos.x > FieldBoundary[3])
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Zeroes each velocity axis whose one-step move would cross the matching edge and keeps the
    /// other axis, so the character slides along the edge. With travelTime at 1, the velocity is
    /// treated as the whole step.
    /// </summary>
    public void BoundaryCheck(int _char)
    {
        Vector3 velocity = character[_char].Velocity;
        float travelTime = 1;

        if (character[_char].transform.position.z + velocity.z * travelTime > FieldBoundary[0])
        {
            velocity.z = 0;
        }
        else if (character[_char].transform.position.z + velocity.z * travelTime < FieldBoundary[1])
        {
            velocity.z = 0;
        }

        if (character[_char].transform.position.x + velocity.x * travelTime < FieldBoundary[2])
        {
            velocity.x = 0;
        }
        else if (character[_char].transform.position.x + velocity.x * travelTime > FieldBoundary[3])
        {
            velocity.x = 0;
        }

        character[_char].Velocity = velocity;
    }

    /// <summary>
    /// Clamps x and z into FieldBoundary independently and returns y unchanged.
    /// </summary>
    public Vector3 SetWithinBoundary(Vector3 _pos)
    {
        if (_pos.z > FieldBoundary[0])
        {
            _pos.z = FieldBoundary[0];
        }
        else if (_pos.z < FieldBoundary[1])
        {
            _pos.z = FieldBoundary[1];
        }

        if (_pos.x < FieldBoundary[2])
        {
            _pos.x = FieldBoundary[2];
        }
        else if (_pos.x > FieldBoundary[3])
        {
            _pos.x = FieldBoundary[3];
        }

        return _pos;
    }

    public Vector3 SetWithinBoundary(Vector3 _pos, CharacterRole _Role)
    {
        if (_pos.z > FieldBoundary[0])
        {
            _pos.z = FieldBoundary[0];
        }
        else if (_pos.z < FieldBoundary[1])
        {
            _pos.z = FieldBoundary[1];
        }

        if (_pos.x < FieldBoundary[2])
        {
            _pos.x = FieldBoundary[2];
        }
        else if (_pos.x > FieldBoundary[3])
        {
            _pos.x = FieldBoundary[3];
        }

        // After clamping, a non-striker within 2 of z = 0 is moved to z = 2 * side, matching the
        // DEFENCE_COUNTER push in UseFormation.
        if (_Role != CharacterRole.STRIKER && Mathf.Abs(_pos.z) < 2)
        {
            _pos.z = 2 * side;
        }
        return _pos;
    }

    /// <summary>
    /// Estimates the straight-line walking time from the character's current position to the spot
    /// GetActionPosition returns for this action.
    /// </summary>
    public float TimeToReach(AnimationsType _animationType, CharacterController _characterController, Vector3 _ballHitPos , Vector3 _ballLandPos, StandPositionType _standPosType)
    {
        Vector3 startPos = _characterController.transform.position;
        Vector3 setPath = _characterController.GetActionPosition(_animationType, _ballHitPos, _ballLandPos,_standPosType);
        float _movementSpeed = _characterController.MovementSpeed;
        float _size = _characterController.GameObjectSize * 0.1f;

        return CaculateTimeToReach(startPos, setPath, _movementSpeed, _size);
    }

    /// <summary>
    /// Straight distance divided by speed; for example, 6 units at 4 per second takes 1.5. A zero
    /// speed gives infinity in float division, or NaN when the distance is also zero.
    /// </summary>
    public float CaculateTimeToReach(Vector3 _pos, Vector3 _setPath, float _movementSpeed, float _size)
    {
        float distance;
        float totalTime = 0;

        distance = Vector3.Distance(_pos, _setPath);

        totalTime = distance / _movementSpeed;

        return totalTime;
    }


    /// <summary>
    /// Wraps by a single turn only, so the input must lie within one turn outside 0..360. A value
    /// of exactly 360 is kept as is.
    /// </summary>
    float SetAngle360(float _angle)
    {
        if (_angle > 360)
        {
            _angle -= 360;
        }
        else if (_angle < 0)
        {
            _angle += 360;
        }

        return _angle;
    }

    /// <summary>
    /// Returns a velocity of length _movementSpeed pointing from start to end in the x-z plane.
    /// Example: from the origin to (3, 0, 4) at 0.1 gives x 0.06 and z 0.08. When the points
    /// coincide, Atan2(0, 0) is 0, so the result points along +z.
    /// </summary>
    public Vector3 Path(Vector3 _startPos, Vector3 _endPos, float _movementSpeed)        //path calculator
    {
        distanceVector3 = _endPos - _startPos;
        angle1 = Mathf.Atan2(distanceVector3.x, distanceVector3.z);
        angle1 = angle1 * Mathf.Rad2Deg;
        radian = angle1 * Mathf.Deg2Rad;

        velocity.z = _movementSpeed * Mathf.Cos(radian);
        velocity.x = _movementSpeed * Mathf.Sin(radian);

        return velocity;
    }

    /// <summary>
    /// Returns the point at _range from character[_char] in the x-z plane, at an angle measured the
    /// way FindDirection returns it. Subtracting the character's yaw turns that local angle into a
    /// world one. Example: angle 90, yaw 0 and range 2 give a point 2 units further along +z. The y
    /// value is copied from the character.
    /// </summary>
    Vector3 CaculatorSetPos(int _char, float _angle, float _range)
    {
        _angle -= character[_char].transform.eulerAngles.y;

        radian = Mathf.Deg2Rad * _angle;
        newPoint.x = character[_char].transform.position.x + Mathf.Cos(radian) * _range;
        newPoint.y = character[_char].transform.position.y;
        newPoint.z = character[_char].transform.position.z + Mathf.Sin(radian) * _range;
        return newPoint;
    }

    Vector3 CaculatorSetPos(int _char, float _angle, float _range, Vector3 _eulerAngles, Vector3 _origin)
    {
        _angle -= _eulerAngles.y;

        radian = Mathf.Deg2Rad * _angle;
        newPoint.x = _origin.x + Mathf.Cos(radian) * _range;
        newPoint.y = _origin.y;
        newPoint.z = _origin.z + Mathf.Sin(radian) * _range;
        return newPoint;
    }

    /// <summary>
    /// Forwards the call only for members of this team; any other character is ignored. The two
    /// methods below filter their calls the same way.
    /// </summary>
    public void PlayCharacterAnimation(AnimationsType _animationsType, CharacterController _char, float _delay, float _speed)
    {
        if (character.Contains(_char))
        {
            _char.PlayAnimation(_animationsType, _delay, _speed);
        }
    }


    public void SetPlayerActionPosition(AnimationsType _animationType, CharacterController _characterController, Vector3 _ballHitPosition, Vector3 _ballLandPosition, StandPositionType _StandPosType, bool _smoothMovement, float _travelTime, float _rotationTime, float _animationSpeed)
    {
        if (character.Contains(_characterController))
        {

            _characterController.SetActionPosition(_animationType, _ballHitPosition, _ballLandPosition, _StandPosType, _smoothMovement, _travelTime, _rotationTime, _animationSpeed);
        }
    }

    public void SmoothMovementSpeed(CharacterController _char, float _timeToDelay, bool _includeBlendingTime)
    {
        if (character.Contains(_char))
        {
            _char.SmoothMovementSpeed(_timeToDelay, _includeBlendingTime);
        }
    }

    public float CaculateTravelDistance(CharacterController _char, float _time)
    {
        return _char.MovementSpeed * _time;
    }

    /// <summary>
    /// Read by ReachSetPath and MoveApart to choose FACING instead of FORWARD.
    /// </summary>
    public void BallOnMySide(bool _ballOnMySide)
    {
        ballOnMySide = _ballOnMySide;
    }

    /// <summary>
    /// Sets the position directly with no interpolation, so y is whatever the caller passes.
    /// </summary>
    void Teleport(Transform _current, Vector3 _pos)
    {
        _current.position = _pos;
    }

    /// <summary>
    /// Step sizes in degrees used by SwapPosCaculator's searches around the main character.
    /// </summary>
    float rotationSpeedA = 10;
    float rotationSpeedB = 10;
}
