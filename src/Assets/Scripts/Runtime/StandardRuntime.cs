/*
 * Runs one two-sided ball game, from serve to final result, on top of GameRuntime. Each frame,
 * ProcessInternal counts down character locks and tries player 1's pending actions. It then
 * resolves due entries in controlPointQueue, which launch trajectories, schedule net-block
 * deflections, switch turns and apply the three-contact rule, and finally reads buffered game
 * commands for movement and action buttons. Button presses build ActionData candidates; an
 * accepted candidate moves and animates a character and queues a ControlPointData for the moment
 * of contact. AI commands skip the candidate search and go through ExecuteAction. Ball collisions
 * end the round, which can cascade into match and game endings; turnOwner, currentContactCount,
 * controlPointTally, currentGameState and currentEndPoint are the state every stage shares.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StandardRuntime : GameRuntime
{
    protected const float MINIMUM_ANIMATION_SPEED = 1.0f;
    /// <summary>
    /// Cap on how much an action animation may be sped up. An action is accepted only when the
    /// available time is at least 1/1.35 ≈ 0.74 of what it would need at normal speed, and the
    /// short auto-run leg in ComputeCharacterActionList is timed at this speed.
    /// </summary>
    protected const float MAXIMUM_ANIMATION_SPEED = 1.35f;

    protected const float MIN_BALL_TIMESCALE = 0.85f;
    protected const float MAX_BALL_TIMESCALE = 1f;

    /// <summary>
    /// Radius inside which a character may auto-run to its standing position. The squared form is
    /// compared with sqrMagnitude values to skip a square root, and GetBallDestination also uses it
    /// as a multiplier on cell sizes (2.25 cells).
    /// </summary>
    protected const float AUTO_RUN_DISTANCE = 1.5f;
    protected const float AUTO_RUN_DISTANCE_SQR = AUTO_RUN_DISTANCE * AUTO_RUN_DISTANCE;

    protected const float CHARACTER_TURNING_SPEED = 9.424778f;

    /// <summary>
    /// Height and squared width of the block rectangle that ComputeCollisionData builds for net
    /// blocks.
    /// </summary>
    protected const float CHARACTER_HEIGHT = 1.8f;
    protected const float CHARACTER_WIDTH = 1f;
    protected const float CHARACTER_WIDTH_SQR = CHARACTER_WIDTH * CHARACTER_WIDTH;

    /// <summary>
    /// Points per side in the current match, zeroed at each match start and inside IncrementMatch;
    /// currentMatchCount holds matches won in this game.
    /// </summary>
    protected Dictionary<PlayerSlot, int> currentPointCount       = new Dictionary<PlayerSlot, int> { { PlayerSlot.PLAYER_1, 0 }, { PlayerSlot.PLAYER_2, 0 } };
    protected Dictionary<PlayerSlot, int> currentMatchCount       = new Dictionary<PlayerSlot, int> { { PlayerSlot.PLAYER_1, 0 }, { PlayerSlot.PLAYER_2, 0 } };
    /// <summary>
    /// Per side, match index to points scored in that match. RecordCurrentResults writes the entry
    /// before currentTotalMatchCount is incremented, AssignCurrentServer reads the previous match's
    /// entry, and the result board receives the whole table.
    /// </summary>
    protected Dictionary<PlayerSlot, Dictionary<int, int>> resultTable = new Dictionary<PlayerSlot, Dictionary<int, int>>
    {
        { PlayerSlot.PLAYER_1, new Dictionary<int, int>() },
        { PlayerSlot.PLAYER_2, new Dictionary<int, int>() }
    };
    protected Dictionary<PlayerSlot, int> initialPointCount       = new Dictionary<PlayerSlot, int> { { PlayerSlot.PLAYER_1, 0 }, { PlayerSlot.PLAYER_2, 0 } };
    protected Dictionary<PlayerSlot, int> initialMatchCount      = new Dictionary<PlayerSlot, int> { { PlayerSlot.PLAYER_1, 0 }, { PlayerSlot.PLAYER_2, 0 } };
    /// <summary>
    /// Number of finished matches. It is both the index for the next resultTable entry and the
    /// count IsWinGame compares with targetMatchCount.
    /// </summary>
    protected int currentTotalMatchCount                          = 0;
    /// <summary>
    /// Overwritten from GameData.GameRoundMode in InitInternal.
    /// </summary>
    protected int targetMatchCount                                = 1;
    /// <summary>
    /// With 11, IsWinMatch switches to the two-point-lead rule capped at 15; any other value means
    /// first to reach it wins.
    /// </summary>
    protected int targetPointCount                                = 5;
    /// <summary>
    /// Serve alternates every 3 combined points: totals 0-2 keep the priority server, 3-5 give the
    /// other side, 6-8 return it, and so on.
    /// </summary>
    protected int serverSideSwitchThreshold                       = 3;

    /// <summary>
    /// Number of contacts resolved this round and the ID the next ControlPointData must carry.
    /// Queue entries with a lower ID are stale and dropped, and EndRoundInternal resets it to 0.
    /// </summary>
    protected int controlPointTally                              = 0;
    /// <summary>
    /// Contacts by the side holding the turn since the last turn switch; reaching maxContactCount
    /// (3) loses the round. During service 0 means the toss has not happened and 1 means the kick
    /// is next.
    /// </summary>
    protected int currentContactCount                            = 0;
    protected int maxContactCount                                = 3;
    /// <summary>
    /// currentEndPoint is the landing target player 1's next shot uses in ShootBall; targetEndPoint
    /// is the stick-driven target it snaps or eases toward while a contact is pending.
    /// </summary>
    protected Vector3 currentEndPoint                            = new Vector3();
    protected Vector3 targetEndPoint                             = new Vector3();

    protected ScoreBoard scoreBoard           = null;
    protected ResultBoard resultBoard         = null;
    protected HintBox hintBox                 = null;

    /// <summary>
    /// turnOwner is the side currently expected to play the ball; IsAITurn treats PLAYER_2 as the
    /// AI side.
    /// </summary>
    protected PlayerSlot initialServerAtGameStart    = PlayerSlot.PLAYER_1;
    protected PlayerSlot currentServer               = PlayerSlot.PLAYER_1;
    protected PlayerSlot turnOwner                   = PlayerSlot.PLAYER_1;

    /// <summary>
    /// Gates ProcessInternal. It is set at the end of DoServiceStanceSequence and cleared in
    /// EndRoundInternal, so no queue or input processing happens between rounds.
    /// </summary>
    protected bool isGameReady          = false;
    /// <summary>
    /// True only during a match's first round, so the serve sequence skips the camera reset then.
    /// </summary>
    protected bool isFirstRound         = true;

    /// <summary>
    /// MOVE commands steer a character only when their ID is newer than
    /// lastConsumedMovementInputID. Each resolved player-1 contact (except the serve toss) marks
    /// the latest MOVE ID as consumed, so a stick input already present at contact time no longer
    /// steers until a newer command ID arrives.
    /// </summary>
    protected int lastMovementInputID       = 0;
    protected int lastConsumedMovementInputID       = 0;

    /// <summary>
    /// The last resolved contact; OnCollisionInternal reads it to decide whether a landing gets the
    /// strike impact effect.
    /// </summary>
    protected ControlPointData lastControlPointData = null;

    /// <summary>
    /// Contacts scheduled for a future time. Any entry makes IsBallInteractionAvailable false,
    /// which blocks new action-button searches until the queue empties.
    /// </summary>
    protected List<ControlPointData> controlPointQueue                                      = new List<ControlPointData>();
    /// <summary>
    /// Candidate actions per side built on a button press. Player 1's list is retried every frame
    /// by CheckAndExecutePendingCharacterAction until one is executed, the miss fallback fires, or
    /// a contact clears it.
    /// </summary>
    protected Dictionary<PlayerSlot, List<ActionData>> pendingCharacterActionTable          = new Dictionary<PlayerSlot, List<ActionData>>
    {
        { PlayerSlot.PLAYER_1, new List<ActionData>() },
        { PlayerSlot.PLAYER_2, new List<ActionData>() }
    };

    /// <summary>
    /// Kept as a complementary pair: ResetGameState and ChangeGameState set one side and give the
    /// other Negate of that state.
    /// </summary>
    protected Dictionary<PlayerSlot, GameState> currentGameState                            = new Dictionary<PlayerSlot, GameState>
    {
        { PlayerSlot.PLAYER_1, GameState.Serve },
        { PlayerSlot.PLAYER_2, GameState.DefendServe }
    };

    /// <summary>
    /// Remaining lock time per character; a value above 0 makes IsCharacterBusy true.
    /// ProcessInternal counts it down and unlocks the character when it reaches 0.
    /// </summary>
    protected Dictionary<CharacterController, float> characterTimeoutTable                  = new Dictionary<CharacterController, float>();
    /// <summary>
    /// True once a press has filled the pending list for the current contact; later presses of the
    /// same kind then keep that list. Cleared when a contact resolves.
    /// </summary>
    protected Dictionary<PlayerSlot, bool> actionButtonHeldState                            = new Dictionary<PlayerSlot, bool> { { PlayerSlot.PLAYER_1, false }, { PlayerSlot.PLAYER_2, false } };

    /// <summary>
    /// For human sides it holds the stick vector from MOVE, zeroed for PLAYER_1 each frame so no
    /// MOVE means no input. For the AI it holds the ball target from a BALL command, which
    /// ShootBall uses as player 2's shot destination.
    /// </summary>
    protected Dictionary<PlayerSlot, Vector3> movementInputTable                            = new Dictionary<PlayerSlot, Vector3> { { PlayerSlot.PLAYER_1, Vector3.zero }, { PlayerSlot.PLAYER_2, Vector3.zero } };

    protected bool verboseMode                  = false;
    protected bool isInteractiveTutorial        = false;
    /// <summary>
    /// Each tutorial hint ID is shown at most once per runtime instance.
    /// </summary>
    protected List<string> consumedInteractiveTutorialIDs       = new List<string>();

    public StandardRuntime(string ID = "") : base(ID)
    {

    }

    // ------ Overrides

    public override void OnAnyInput()
    {
        // While a tutorial hint has paused the game, any input steps through the hint queue, and
        // the game resumes only once the queue is empty.
        if(IsPaused && isInteractiveTutorial)
        {
            hintBox.Next();

            if(hintBox.IsQueueEmpty)
            {
                InvokeResume();
            }
        }
    }

    public override void PostStartRound()
    {
        // ServeToss shows when player 1 serves. ServiceOver fires the first time the serve belongs
        // to the other side from the game's initial server; OnTutorialEventCheckPoint ignores it
        // afterwards.
        if(turnOwner == PlayerSlot.PLAYER_1)
        {
            OnTutorialEventCheckPoint(InteractiveTutorialAction.ServeToss);
        }
        
        if(turnOwner != initialServerAtGameStart)
        {
            OnTutorialEventCheckPoint(InteractiveTutorialAction.ServiceOver);
        }
    }
    
    protected void OnTutorialEventCheckPoint(string id)
    {
        // Outside tutorial mode, and for IDs already shown, nothing happens. Otherwise the hint is
        // recorded, shown and the game paused until OnAnyInput drains the hint queue.
        if(!isInteractiveTutorial) return;

        if(consumedInteractiveTutorialIDs.Contains(id)) return;
        
        consumedInteractiveTutorialIDs.Add(id);

        hintBox.Show(id);

        InvokePause();
    }

    // ------ Properties

    protected bool IsGameReady
    {
        get
        {
            return isGameReady;
        }
        set
        {
            isGameReady = value;
        }
    }

    // ------ Overridable stuff
    
    protected override void StartGameInternal()
    {
        GameAudio.Instance.Play(BGM.InGame, channel: "InGame");
        
        // A new game zeroes the match counters; points are zeroed per match in StartMatchInternal.
        ResetMatch();
        UpdateScoreBoard();
    }

    protected override void StartMatchInternal()
    {
        ResetPoint();
        UpdateScoreBoard();
        
        // Makes the upcoming serve sequence skip its camera reset.
        isFirstRound = true;
    }

    protected override IEnumerable StartRoundInternal()
    {
        // Restores normal time in case TriggerSlowMotion left a slowed scale when the last rally
        // ended, since EndRoundInternal resets only the ball's own time scale.
        Time.timeScale = 1f;
        
        // Order matters: AssignCurrentServer sets currentServer and turnOwner, and ResetGameState
        // then gives Serve to that server and DefendServe to the other side.
        ResetContactCount();
        AssignCurrentServer();
        ResetGameState();
        
        // DoServiceStanceSequence yields 0 after stopping animations, which waits one frame here,
        // and 1 after setting formations, which waits 0.75 s.
        foreach (var step in DoServiceStanceSequence())
        {
            if ((int)step == 0)
                yield return null;
            else
                yield return new WaitForSeconds(0.75f);
        }
        
        // Looping crowd ambience; EndRoundInternal stops the ambient channel.
        GameAudio.Instance.Play(SFX.CrowdCheerAmbient, delay: 0.0f, channel: GameDataManager.Instance.GameData.AudioChannelAmbient, isLoop: true);
        
        isFirstRound = false;
    }

    protected override void HandleGameCommandInternal(GameCommand gameCommand)
    {
        // Commands are only buffered here; ProcessCharacterActionAndMovement consumes them inside
        // ProcessInternal.
        gameCommandQueue.Add(gameCommand);
    }

    // #IMPORTANT: Where things happen
    protected override void ProcessInternal()
    {
        // Between rounds (IsGameReady false) nothing is simulated: no lock countdown, no queue
        // resolution, no input handling.
        if(!IsGameReady)
            return;

        var controllers = characterManager.getCharacterControllerList;

        // Character Time Out
        for(int i = 0; i < controllers.Count; ++i)
        {
            // Only positive timers count down, so a character is unlocked exactly once, on the
            // frame its timer crosses zero; after that the value is no longer above 0.
            if(characterTimeoutTable.ContainsKey(controllers[i]) && characterTimeoutTable[controllers[i]] > 0f)
            {
                characterTimeoutTable[controllers[i]] -= Time.deltaTime;

                if(characterTimeoutTable[controllers[i]] <= 0f)
                {
                    UnlockCharacter(controllers[i]);
                }
            }
        }

        // Automation pending character actions
        CheckAndExecutePendingCharacterAction(turnOwner);

        // Queue
        for (int i = controlPointQueue.Count - 1; i >= 0; --i)
        {
            // The loop runs backwards so RemoveAt(i) does not shift entries still to be visited. A
            // net-block entry appended during resolution lands above i and is first examined next
            // frame.
            ControlPointData controlPointData = controlPointQueue[i];

            // A lower ID means a contact with that number has already resolved. For example, after
            // contact 3 resolves the tally becomes 4, and any leftover entry with ID 3 is
            // discarded.
            if(controlPointData.ID < controlPointTally)
            {
                controlPointQueue.RemoveAt(i);
                
                continue;
            }

            // Due entry: perform the contact. Until then, the else branch lets player 1 aim the
            // pending shot.
            if(controlPointData.IsTimeToExecute())        // Contact occurs
            {
                Log($"Resolving control point ID={controlPointTally}\n{controlPointData}");    
                
                if(controlPointData.Owner.SetPlayerSlot == PlayerSlot.PLAYER_1)
                {
                    // The serve toss leaves the movement input unconsumed; every other player-1
                    // contact consumes it.
                    if(IsGameInService() && currentContactCount == 0)
                    {
                        // Do not consume the input.
                    }
                    else
                    {
                        lastConsumedMovementInputID = lastMovementInputID;
                    }
                }

                // The tally moves on before a net block is scheduled below, so the deflection
                // entry gets the new ID and is not treated as stale.
                controlPointTally++;

                BallLandingGuide.Instance.Hide();
                effectManager.TurnOffBallTravelEffect(Negate(controlPointData.Owner.SetPlayerSlot));

                // Any slow motion started by a spike ends at the moment of contact.
                TriggerNormalMotion();

                lastControlPointData = controlPointData;
                
                controlPointQueue.RemoveAt(i);

                // Candidates computed for the previous flight are discarded so they cannot fire on
                // the new one, and releasing the held state lets the next press compute fresh
                // actions.
                ClearPossibleActions();
                
                SetActionButtonIsHeldState(turnOwner, false);
                
                // During service, contact 0 is the toss, with its own sound and tutorial hint, and
                // later contacts are kicks.
                if(IsGameInService())
                {
                    if(currentContactCount > 0)
                    {
                        GameAudio.Instance.Play(SFX.KickStrong);
                    }
                    else
                    {
                        GameAudio.Instance.Play(SFX.BallThrow);
                        
                        if(turnOwner == PlayerSlot.PLAYER_1)
                        {
                            OnTutorialEventCheckPoint(InteractiveTutorialAction.ServeStrike);
                        }
                    }
                    
                }
                else
                {
                    // StrikeFast contacts get hit and trail effects plus a camera shake; only
                    // player 1's strikes also capture the screen.
                    if(controlPointData.CurveType == CurveType.StrikeFast)
                    {
                        effectManager.PlayerHitEffect(controlPointData.ContactPoint, controlPointData.Owner.SetPlayerSlot);
                        effectManager.BallTravelEffect(controlPointData.Owner.SetPlayerSlot);
                        
                        gameCameraManager.CameraShake();
                        if(controlPointData.Owner.SetPlayerSlot == PlayerSlot.PLAYER_1)
                        {
                            gameCameraManager.CaptureScreen(0.1f);
                        }
                        
                    }

                    // Switch-turn contacts play the weak kick sound and same-side contacts the
                    // strong one.
                    GameAudio.Instance.Play(controlPointData.IsSwitchTurn ? SFX.KickWeak : SFX.KickStrong);
                }

                Vector3 endPoint;
                // Deflections, such as net-block rebounds, take their default destination from the
                // ball's position; normal shots use the player's aim or the AI target. Both return
                // the trajectory ID used by the collision test below.
                int trajectoryID = controlPointData.IsDeflection ? DeflectBall(controlPointData.Owner, controlPointData.CurveType, controlPointData.Rating, controlPointData.ContactPoint, controlPointData.IsSwitchTurn, out endPoint)
                                                                 : ShootBall(controlPointData.Owner, controlPointData.CurveType, controlPointData.Rating, controlPointData.ContactPoint, controlPointData.IsSwitchTurn, out endPoint);

                // ball system - if collision occurs (net block)
                bool willNetBlockOccur = false;
                // A StrikeFast shot may carry the opposing blocker's rectangle. If the new
                // trajectory passes through it, a Perfect LiftUp deflection owned by the blocker
                // is queued for the crossing time at the crossing point with switch-turn set, and
                // currentEndPoint is re-aimed from there.
                if(controlPointData.CollisionData != null)
                {
                    float netblockTime;
                    CollisionData collisionData = controlPointData.CollisionData;

                    if(WillCollide(trajectoryID, collisionData, out netblockTime))
                    {
                        willNetBlockOccur = true;
                        Vector3 netBlockEndPoint = ballController.GetPositionAtTime(trajectoryID, netblockTime, true);
                        controlPointQueue.Add(new ControlPointData(controlPointTally, collisionData.owner, ActionRating.Perfect, CurveType.LiftUp, netBlockEndPoint, true, netblockTime, isDeflection: true));
                        
                        ResetCurrentEndPoint(collisionData.owner, netBlockEndPoint, true);
                    }

                    // Net-block analytics are logged only when player 1 was the blocker, recording
                    // whether the block connected.
                    if(collisionData.owner.SetPlayerSlot == PlayerSlot.PLAYER_1)
                    {
                        StatisticsManager.Instance.LogInGameEvent(AnalyticsGameplayEvent.NetBlock, willNetBlockOccur);
                    }
                }
                
                // The landing indicator is lifted 0.01 above the end point.
                indicator.ShowIndicator(endPoint + new Vector3(0f, 0.01f, 0f));

                // Releases the ball from the thrower's hand, where the serve sequence attached it.
                ballController.Detach();
                
                // Counted before the switch check below, so a switch-turn contact briefly raises
                // the count and then resets it to 0.
                currentContactCount++;
                
                // On a switch, the old owner's main goes back to its TEKONG before the turn flips
                // and the count resets. If the AI now holds the turn, the camera follows player
                // 1's main; otherwise a player-1 teammate may auto-run to assist and the Retrieve
                // hint shows.
                if(controlPointData.IsSwitchTurn)
                {
                    ResetMainToDefault(turnOwner);
                    
                    SwitchTurn();
                    
                    ResetContactCount();
                    
                    if(turnOwner == PlayerSlot.PLAYER_2)
                    {
                        CharacterController mainCharacter = characterManager.GetMainCharacter(Negate(turnOwner));
                        gameCameraManager.CameraOnCharacter(CameraBehavior.CAMERA_ON_NORMAL, mainCharacter.transform, 1.3f);
                    }
                    else
                    {
                        ComputeTeamAssistAI(turnOwner);
                        
                        OnTutorialEventCheckPoint(InteractiveTutorialAction.Retrieve);
                    }
                }
                else
                {
                    // The same side keeps the ball, so its main becomes whoever is closest to the
                    // landing point, busy characters included.
                    ReassignMainToClosestPlayer(endPoint, turnOwner, filterBusy: false);
                    
                    if(turnOwner == PlayerSlot.PLAYER_1)
                    {
                        CharacterController mainCharacter = characterManager.GetMainCharacter(turnOwner);
                        
                        gameCameraManager.CameraOnCharacter(CameraBehavior.CAMERA_ON_NORMAL, mainCharacter.transform, 1.3f);
                        
                        // Tutorial hints for the first and second rally passes by player 1.
                        if(IsGameInService() == false && controlPointData.CurveType == CurveType.LiftUp)
                        {
                            if(currentContactCount == 1)
                            {
                                OnTutorialEventCheckPoint(InteractiveTutorialAction.Pass);
                                OnTutorialEventCheckPoint(InteractiveTutorialAction.SwitchTarget);
                            }
                            else if(currentContactCount == 2)
                            {
                                OnTutorialEventCheckPoint(InteractiveTutorialAction.RollSpikeChance);
                                OnTutorialEventCheckPoint(InteractiveTutorialAction.BallLanding);
                            }
                        }
                    }
                }

                if(!IsGameInService())
                {
                    // A count of 0 here means the turn just switched, which puts both sides into
                    // Normal. Otherwise the side holding the ball counter-attacks, the other side
                    // defends, and its defenders track the landing point.
                    if(currentContactCount == 0)
                    {
                        ChangeGameState(GameState.Normal, Negate(turnOwner));
                    }
                    else
                    {
                        ChangeGameState(GameState.CounterAttack, (controlPointData.IsSwitchTurn) ? Negate(turnOwner) : turnOwner);
                        
                        characterManager.DefencesCounterBallTracking(endPoint, Negate(turnOwner));
                    }
                }
                else
                {
                    // During service only a switch-turn contact leaves service, by setting both
                    // sides to Normal; the toss keeps the Serve state.
                    if(controlPointData.IsSwitchTurn)
                    {
                        ChangeGameState(GameState.Normal, turnOwner);
                    }
                }

                // Three-contact rule: a third same-side contact without a switch gives the point
                // to the other side, for example pass, pass, then a third lift. The early return
                // skips the AI, the rest of the queue and input handling this frame.
                if(currentContactCount >= maxContactCount)
                {
                    Log("Ball not returned by 3rd contact...");
                    
                    OnTutorialEventCheckPoint(InteractiveTutorialAction.ThreeTouchesRule);

                    EndRoundInternal(Negate(turnOwner));

                    return;
                }
                        
                // When a net block was scheduled, the blocker's deflection will resolve next, so
                // the AI waits for that contact before deciding.
                if(willNetBlockOccur == false)
                {
                    if(IsAITurn())
                    {
                        ComputeAI();
                    }
                }
                
                characterManager.BallOnMySide(true, turnOwner);
            }
            else if(controlPointData.Owner.SetPlayerSlot == PlayerSlot.PLAYER_1)
            {
                // Player 1 aims only for contacts other than the serve toss.
                if(IsGameInService() && currentContactCount == 0)
                {
                    
                }
                else
                {
                    // The stick input is turned into a court target for the pending shot.
                    targetEndPoint = GetBallDestination(controlPointData.Owner, Vector3.forward, controlPointData.ContactPoint, movementInputTable[controlPointData.Owner.SetPlayerSlot], controlPointData.IsSwitchTurn);
                    
                    if(controlPointData.IsSwitchTurn)
                    {
                        // Switch-turn shots ease toward the target at a rate of 3 × GetAttribue.z
                        // / 100 per second; with z = 50 that is 1.5, so each frame closes
                        // deltaTime × 1.5 of the gap. Same-side passes snap to the target at once.
                        currentEndPoint += (targetEndPoint - currentEndPoint) * Time.deltaTime * ((3f * controlPointData.Owner.GetAttribue.z) / 100f);
                    }
                    else
                    {
                        currentEndPoint = targetEndPoint;
                    }

                    BallLandingGuide.Instance.Show(currentEndPoint);
                    BallLandingTimingGuide.Instance.Hide();
                }
            }
        }

        // Input is handled after the queue, so a press this frame sees the queue state left by
        // contacts resolved this frame.
        ProcessCharacterActionAndMovement();
    }
    
    protected override void EndRoundInternal(PlayerSlot winner)
    {
        Log("ROUND ENDED (INTERNAL)! " + Time.time);


        // Stops the looping crowd ambience started in StartRoundInternal.
        GameAudio.Instance.Stop(GameDataManager.Instance.GameData.AudioGroupSFX, GameDataManager.Instance.GameData.AudioChannelAmbient);

        // Clearing this first halts ProcessInternal until the next serve sequence sets it again.
        IsGameReady = false;

        controlPointTally = 0;

        
        lastControlPointData = null;

        ballController.TimeScale = 1.0f;
        // Removes the progress cap set when an action was accepted.
        ballController.ResetProgressCap();


        effectManager.TurnOffBallTravelEffect(PlayerSlot.PLAYER_1);
        effectManager.TurnOffBallTravelEffect(PlayerSlot.PLAYER_2);

        characterManager.CharacterIndicator(false);

        characterManager.SetTeamFormationState(FormationState.NONE, PlayerSlot.PLAYER_1);
        characterManager.SetTeamFormationState(FormationState.NONE, PlayerSlot.PLAYER_2);

        // Clears trajectories, queued contacts, locks and pending input state before scoring. The
        // point is then awarded and IncrementPoint's result decides whether the match ends.
        KillAllProcesses();
        IncrementPoint(winner);

        if(IsWinMatch(winner))
        {
            EndMatchInternal(winner);
        } 
        else
        {
            // Both delegates run in order: the scoreboard updates and the point pop plays half a
            // second later, after the end-of-round animations have started.
            Action delayAction = () => UpdateScoreBoard();
            delayAction += () => scoreBoard.DoPointPopEffect(winner);
            
            if(winner == PlayerSlot.PLAYER_1)
            {
                GameAudio.Instance.Play(SFX.CrowdCheerPositive);
            }
            else
            {
                GameAudio.Instance.Play(SFX.CrowdCheerNegative);
            }
            
            DoEndRoundAnimation(winner);

            InvokeEndRound(winner);
            
            LeanTween.delayedCall(0.5f, delayAction);
        }
    }

    protected override void EndMatchInternal(PlayerSlot winner)
    {
        // Must run before IncrementMatch, which advances currentTotalMatchCount (the resultTable
        // index) and zeroes the points being recorded.
        RecordCurrentResults();
        
        IncrementMatch(winner);

        DoEndMatchAnimation(winner);

        Action delayAction = () => UpdateScoreBoard();
        delayAction += () => scoreBoard.DoMatchPopEffect(winner);
        
        // When the match decides the game, EndGameInternal takes over the crowd and game-end
        // handling; the delayed scoreboard update still runs in both branches.
        if(IsWinGame(winner))
        {
            EndGameInternal(winner);
        }
        else
        {
            if(winner == PlayerSlot.PLAYER_1)
            {
                GameAudio.Instance.Play(SFX.CrowdCheerPositive);
            }
            else
            {
                GameAudio.Instance.Play(SFX.CrowdCheerNegative);
            }
            
            InvokeEndMatch(winner);
        }
        
        LeanTween.delayedCall(0.5f, delayAction);
    }

    protected override void EndGameInternal(PlayerSlot winner)
    {
        // The result board receives every recorded match score along with how many matches were
        // played and targeted.
        resultBoard.UpdateResult(currentTotalMatchCount, targetMatchCount, resultTable);
        
        if(winner == PlayerSlot.PLAYER_1)
        {
            GameAudio.Instance.Play(SFX.CrowdCheerPositive);
        }
        else
        {
            GameAudio.Instance.Play(SFX.WhistleOnce);
        }
        
        InvokeEndGame(winner);
    }

    protected override void OnCollisionInternal(BallCollisionEventArgs e)
    {
        // ---------- STAT EVENTS
        if(IsGameInService())
        {
            // During service, a ball reaching the ground after player 1's serve is logged as a
            // failed serve.
            if(turnOwner == PlayerSlot.PLAYER_1)
            {
                StatisticsManager.Instance.LogInGameEvent(AnalyticsGameplayEvent.Serve, false);
            }
        }
        else
        {
            if(turnOwner == PlayerSlot.PLAYER_1)
            {
                if(e.Type == BallCollisionEvent.OnHitInnerCourt || e.Type == BallCollisionEvent.OnHitOuterCourt)
                {
                    // For player 1's rally turn, a court landing while candidates are still
                    // pending is logged as a failed shot or pass according to the first
                    // candidate's kind, and a tally of 2 as a failed first retrieve.
                    if(pendingCharacterActionTable[turnOwner].Count > 0)
                    {
                        if(pendingCharacterActionTable[turnOwner][0].isStrongAttack)
                        {
                            StatisticsManager.Instance.LogInGameEvent(AnalyticsGameplayEvent.Shoot, false);
                        }
                        else
                        {
                            StatisticsManager.Instance.LogInGameEvent(AnalyticsGameplayEvent.Pass, false);
                        }
                    }
                    
                    if(controlPointTally == 2)
                    {
                        StatisticsManager.Instance.LogInGameEvent(AnalyticsGameplayEvent.FirstRetrieve, false);
                    }
                }
            }
        }

        if(e.Type == BallCollisionEvent.OnHitInnerCourt || e.Type == BallCollisionEvent.OnHitOuterCourt)
        {
            // A strike that lands inside the receiving side's half gets the ground impact effect
            // and a camera shake.
            if(lastControlPointData != null && lastControlPointData.CurveType == CurveType.StrikeFast && IsWithinCourt(ballController.Position, Negate(lastControlPointData.Owner.SetPlayerSlot)))
            {
                effectManager.GroundImpactEffect(ballController.Position, Negate(turnOwner));
                gameCameraManager.CameraShake();
            }
        }

        // Inner-court landings award the point to the side without the turn, the one that hit the
        // ball in. Any other collision goes to the turn owner if it has not touched the ball yet
        // (count 0), and otherwise to the opponent, since the owner touched it last.
        if(e.Type == BallCollisionEvent.OnHitInnerCourt)
        {
            EndRoundInternal(Negate(turnOwner));
        }
        else
        {
            if(currentContactCount == 0)
            {
                EndRoundInternal(turnOwner);
            }
            else
            {
                EndRoundInternal(Negate(turnOwner));
            }
        }
    }

    // ------ Custom stuff
    
    protected void ProcessCharacterActionAndMovement()
    {
        // Only player 1's stick is reset, so a frame without a MOVE command leaves no stale input.
        movementInputTable[PlayerSlot.PLAYER_1] = Vector3.zero;

        for(int i = 0; i < gameCommandQueue.Count; ++i)
        {
            GameCommand gameCommand = gameCommandQueue[i];

            // Each command acts on the current main character of its side.
            CharacterController characterController = characterManager.GetMainCharacter(gameCommand.PlayerSlot);

            switch(gameCommand.GameCommandEvent)
            {
                case GameCommandEvent.MOVE:
                    if(gameCommand.PlayerType == PlayerType.HUMAN)
                    {
                        // The Vector2 stick becomes (x, y, 0); y is read below as the forward
                        // axis.
                        movementInputTable[gameCommand.PlayerSlot] = (Vector2)gameCommand.Data;

                        if(gameCommand.ID > lastConsumedMovementInputID)
                        {
                            lastMovementInputID = gameCommand.ID;

                            // Steering happens only in rallies and when the character is not
                            // locked in an action. The stick maps into the court frame, with y
                            // along the direction to the opposite court and x along Cross(up,
                            // forward): for player 1 that is (+x, +z), so stick (1, 0) moves along
                            // +x; for player 2 both axes flip.
                            if(!IsGameInService() && !IsCharacterBusy(characterController))
                            {
                                Vector3 homeCourt = GetForwardVectorToOppositeCourt(gameCommand.PlayerSlot).normalized;
                                Vector3 homeRight = Vector3.Cross(Vector3.up, homeCourt).normalized;

                                Vector3 movementInput = homeCourt * movementInputTable[gameCommand.PlayerSlot].y + homeRight * movementInputTable[gameCommand.PlayerSlot].x;
                                
                                // Rotate character to face direction
                                characterManager.SetCharacterVelocity(characterController, new Vector2(movementInput.x, movementInput.z));
                            }
                        }
                    }
                    else
                    {
                        // Non-human MOVE commands set the character's path from the stored table
                        // entry for that side.
                        characterController.SetMainPath = movementInputTable[gameCommand.PlayerSlot];
                    }
                    break;
                case GameCommandEvent.BALL:
                    // The AI's chosen ball destination, which ShootBall reads for player 2's
                    // shots.
                    if(gameCommand.PlayerType == PlayerType.AI)
                    {
                        movementInputTable[gameCommand.PlayerSlot] = (Vector3)gameCommand.Data;
                    }
                    break;
                case GameCommandEvent.STRONG:
                    // Strong commands are ignored before the serve toss. The toss must come from a
                    // weak command and, once tossed, the kick from a strong one, because the WEAK
                    // case blocks presses after the first service contact.
                    if((currentGameState[turnOwner] == GameState.Serve) && (currentContactCount == 0))
                        break;

                    // Commands from the side without the turn are ignored.
                    if(gameCommand.PlayerSlot == turnOwner)
                    {   
                        if(gameCommand.PlayerType == PlayerType.HUMAN)
                        {
                            // Execute Strong Attack
                            if(!IsCharacterBusy(characterController) && (IsBallInteractionAvailable()))
                            {   
                                // The first press builds strong candidates and marks the button
                                // held. Later presses rebuild only when the pending list is empty
                                // or holds weak candidates, which switches the attack kind.
                                if(actionButtonHeldState[turnOwner] == false)
                                {
                                    PopulateCharacterActionList(characterController, true);
                                    
                                    SetActionButtonIsHeldState(gameCommand.PlayerSlot, true);
                                }
                                else
                                {
                                    if(pendingCharacterActionTable[gameCommand.PlayerSlot].Count > 0)
                                    {
                                        if(pendingCharacterActionTable[gameCommand.PlayerSlot][0].isStrongAttack == false)
                                        {
                                            PopulateCharacterActionList(characterController, true);
                                        }
                                    }
                                    else
                                    {
                                        PopulateCharacterActionList(characterController, true);
                                    }
                                }
                            }
                            // Execute Switch Footwork
                            else if(controlPointQueue.Count > 0)
                            {
                                // While a contact is already queued, a strong press turns the
                                // newest entry into a switch-turn shot, but only if it is the next
                                // contact, belongs to this main character and is not already one.
                                // Its target is reset to the default destination toward the
                                // opposite court.
                                ControlPointData controlPointData = controlPointQueue[controlPointQueue.Count - 1];

                                if(controlPointData.ID == controlPointTally && controlPointData.Owner == characterController && !controlPointData.IsSwitchTurn)
                                {
                                    controlPointData.IsSwitchTurn = true;
                                    
                                    targetEndPoint = GetBallDestination(controlPointData.Owner, GetForwardVectorToOppositeCourt(gameCommand.PlayerSlot), controlPointData.ContactPoint, Vector2.zero, true);
                                    currentEndPoint = targetEndPoint;
                                    
                                }
                            }
                        }
                        else
                        {
                            Log("Executing strong action AI");
                            
                            // Execute Action AI
                            ActionData action = (ActionData) gameCommand.Data;
                            
                            ExecuteAction(action, gameCommand.IsSuccess);
                        }
                    }


                    break;
                case GameCommandEvent.WEAK:
                    // Weak presses need an empty contact queue and are refused once the serve has
                    // been tossed.
                    if(IsBallInteractionAvailable() == false)
                        break;
                    
                    if((currentGameState[turnOwner] == GameState.Serve) && (currentContactCount > 0))
                        break;
                    
                    if(gameCommand.PlayerSlot == turnOwner)
                    {
                        if(gameCommand.PlayerType == PlayerType.HUMAN)
                        {
                            // Execute Weak Attack
                            if(!IsCharacterBusy(characterController))
                            {
                                // Mirror of the strong case: a press rebuilds the list only when
                                // it is empty or holds strong candidates.
                                if(actionButtonHeldState[turnOwner] == false)
                                {
                                    PopulateCharacterActionList(characterController, false);
                                    
                                    SetActionButtonIsHeldState(gameCommand.PlayerSlot, true);
                                }
                                else
                                {
                                    if(pendingCharacterActionTable[gameCommand.PlayerSlot].Count > 0)
                                    {
                                        if(pendingCharacterActionTable[gameCommand.PlayerSlot][0].isStrongAttack == true)
                                        {
                                            PopulateCharacterActionList(characterController, false);
                                        }
                                    }
                                    else
                                    {
                                        PopulateCharacterActionList(characterController, false);
                                    }
                                }
                            }
                        }
                        else
                        {
                            Log("Executing strong action AI");
                            
                            ActionData action = (ActionData) gameCommand.Data;
                            
                            ExecuteAction(action, gameCommand.IsSuccess);
                        }
                    }

                    break;
                default:
                    break;
            }
        }
    }
    
    protected override void InitInternal()
    {
        // The opponent AI receives the grid, both teams and the contact limit it has to plan
        // within.
        teamOpponentAI.Init(grid, GameDataManager.Instance.GameData.Team1, GameDataManager.Instance.GameData.Team2, maxContactCount);
        
        // The initial server sets both currentServer and turnOwner before the first round.
        AssignInitialServer();
        currentServer = initialServerAtGameStart;
        turnOwner = currentServer;
        
        targetMatchCount = GameDataManager.Instance.GameData.GameRoundMode;

        // Tutorial hints run on a first play or in tutorial mode. The first-play flag is cleared
        // and saved immediately, so later sessions skip the hints unless tutorial mode is chosen.
        isInteractiveTutorial = GameDataManager.Instance.GameConfig.FirstPlayPrompt || GameDataManager.Instance.GameData.GamePlayMode == GamePlayMode.TUTORIAL;

        GameDataManager.Instance.GameConfig.FirstPlayPrompt = false;
        
        GameDataManager.Instance.Save(GameDataType.GAME_CONFIG);
    }
    
    protected override void InitGUI()
    {
        // The scoreboard, result board and hint box must be fetched before any method that updates
        // or shows them.
        scoreBoard = inGameUIManager.GetScoreboard();
        resultBoard = inGameUIManager.GetResultBoard();
        hintBox = inGameUIManager.GetHintBox();
        
        resultBoard.UpdateInfo(PlayerSlot.PLAYER_1, GameDataManager.Instance.GameData.Team1.TeamFlag.FlagImage, GameDataManager.Instance.GameData.Team1.TeamShortName);
        resultBoard.UpdateInfo(PlayerSlot.PLAYER_2, GameDataManager.Instance.GameData.Team2.TeamFlag.FlagImage, GameDataManager.Instance.GameData.Team2.TeamShortName);
        
        scoreBoard.UpdateInfo(PlayerSlot.PLAYER_1, GameDataManager.Instance.GameData.Team1.TeamFlag.FlagImage, GameDataManager.Instance.GameData.Team1.TeamShortName);
        scoreBoard.UpdateInfo(PlayerSlot.PLAYER_2, GameDataManager.Instance.GameData.Team2.TeamFlag.FlagImage, GameDataManager.Instance.GameData.Team2.TeamShortName);
    }
    
    protected void ResetPoint()
    {
        currentPointCount[PlayerSlot.PLAYER_1] = 0;
        currentPointCount[PlayerSlot.PLAYER_2] = 0;
    }

    protected void ResetMatch()
    {
        currentTotalMatchCount                  = 0;
        currentMatchCount[PlayerSlot.PLAYER_1]  = 0;
        currentMatchCount[PlayerSlot.PLAYER_2]  = 0;
    }

    protected void ResetResults()
    {
        // Zeroes only the entries for matches already played, indices 0 to currentTotalMatchCount
        // - 1.
        for(int i = 0; i < currentTotalMatchCount; ++i)
        {
            resultTable[PlayerSlot.PLAYER_1][i] = 0;
            resultTable[PlayerSlot.PLAYER_2][i] = 0;
        }
    }

    protected void IncrementPoint(PlayerSlot player)
    {
        currentPointCount[player]++;
    }

    protected void IncrementMatch(PlayerSlot player)
    {
        // Winning a match also advances the total and zeroes both sides' points for the next
        // match.
        currentMatchCount[player]++;
        currentTotalMatchCount++;

        ResetPoint();
    }
    
    protected void ResetContactCount()
    {
        Log("Resetting contact count...");
        
        currentContactCount = 0;
    }

    protected bool IsWinMatch(PlayerSlot player)
    {
        bool isWin = false;

        // With 11 as the target, a side needs at least 11 and a two-point lead, or 15 outright:
        // 11-9 wins, 11-10 does not, 15-14 wins. Any other target is plain first-to-target, so 5-4
        // wins with the default 5.
        if(targetPointCount == 11)
        {
            if(currentPointCount[player] >= targetPointCount && currentPointCount[player] - currentPointCount[Negate(player)] >= 2)
            {
                isWin = true;
            }
            else if(currentPointCount[player] >= 15)
            {
                isWin = true;
            }
        }
        else
        {
            if(currentPointCount[player] >= targetPointCount)
            {
                isWin = true;
            }
        }

        return isWin;
    }

    protected bool IsWinGame(PlayerSlot player)
    {
        bool isWin = false;

        // The game ends when all target matches are played or one side has won more than half
        // (integer division). With a target of 3, two wins end it because 2 > 1; with a target of
        // 1, one match ends it.
        if(currentTotalMatchCount >= targetMatchCount || currentMatchCount[player] > (targetMatchCount / 2))
        {
            isWin = true;
        }

        return isWin;
    }

    protected bool IsWinningRound(PlayerSlot player)
    {
        // True when the side needs at most one more point; the two-point rule is not taken into
        // account.
        bool isWin = ((targetPointCount - (currentPointCount[player])) <= 1);

        return isWin;
    }

    protected bool IsWinningMatch(PlayerSlot player)
    {
        bool isWin = false;

        // True when one more match win would exceed half the target or reach it: with target 3,
        // zero wins gives 1 > 1, false, and one win gives 2 > 1, true.
        if ((targetMatchCount - currentMatchCount[player]) <= 1 || currentMatchCount[player] + 1 > targetMatchCount / 2)
        {
            isWin = true;
        }

        return isWin;
    }

    protected void RecordCurrentResults()
    {
        // Indexed by the match number before IncrementMatch advances it, so match 0's score lands
        // at key 0.
        resultTable[PlayerSlot.PLAYER_1][currentTotalMatchCount] = currentPointCount[PlayerSlot.PLAYER_1];
        resultTable[PlayerSlot.PLAYER_2][currentTotalMatchCount] = currentPointCount[PlayerSlot.PLAYER_2];
    }

    protected void UpdateScoreBoard()
    {
        scoreBoard.UpdateScore(PlayerSlot.PLAYER_1, currentPointCount[PlayerSlot.PLAYER_1], currentMatchCount[PlayerSlot.PLAYER_1]);
        scoreBoard.UpdateScore(PlayerSlot.PLAYER_2, currentPointCount[PlayerSlot.PLAYER_2], currentMatchCount[PlayerSlot.PLAYER_2]);
    }

    protected PlayerSlot ComputeLandingSide(Vector3 position)
    {
        // Cells in the first half of the index range count as player 2's side. With 8 × 6 = 48
        // cells the half is 24, so cell 10 gives 0 and PLAYER_2, while cell 30 gives 1 and
        // PLAYER_1.
        int cell = grid.GetCell(position);
        int half = (grid.FullResolutionVertical * grid.FullResolutionHorizontal) / 2;

        return (cell / half == 0) ? PlayerSlot.PLAYER_2 : PlayerSlot.PLAYER_1;
    }

    protected Vector3 GetRandomPositionInCourt()
    {
        int numOfCells = (grid.FullResolutionVertical * grid.FullResolutionHorizontal);
        // Random.Range with ints excludes the upper bound, so every cell index from 0 to count - 1
        // can be picked.
        return grid.GetPosition(UnityEngine.Random.Range(0, numOfCells), true);
    }

    protected void AssignInitialServer()
    {
        // The game's opening serve always goes to player 1.
        initialServerAtGameStart = PlayerSlot.PLAYER_1;
    }

    protected void AssignCurrentServer()
    {
        PlayerSlot priorityServe = initialServerAtGameStart;

        // After the first match, the priority server is the side with more points in the previous
        // match; a tie gives PLAYER_2.
        if(currentTotalMatchCount > 0)
        {
            priorityServe = resultTable[PlayerSlot.PLAYER_1][currentTotalMatchCount - 1] > resultTable[PlayerSlot.PLAYER_2][currentTotalMatchCount - 1] ? PlayerSlot.PLAYER_1 : PlayerSlot.PLAYER_2;
        }

        int totalPoint = currentPointCount[PlayerSlot.PLAYER_1] + currentPointCount[PlayerSlot.PLAYER_2];

        // The serve alternates every serverSideSwitchThreshold combined points. With threshold 3
        // and a 2-2 score, 4 / 3 = 1 is odd, so the non-priority side serves; at 3-3, 6 / 3 = 2
        // gives it back.
        if((totalPoint / serverSideSwitchThreshold) % 2 != 0)
        {
            currentServer = Negate(priorityServe);
        }
        else
        {
            currentServer = priorityServe;
        }

        turnOwner = currentServer;

       // Sets turnOwner so the server acts first, and shows the server on the scoreboard.
       scoreBoard.UpdateCurrentServer(currentServer);
    }

    protected IEnumerable DoServiceStanceSequence()
    {
        BallLandingGuide.Instance.Hide();
        BallLandingTimingGuide.Instance.Hide();
        indicator.CloseIndicator();

        // Driven step by step by StartRoundInternal, which waits one frame after the 0 yield and
        // 0.75 s after the 1 yield.
        var characters = characterManager.getCharacterControllerList;

        // #1 Prepartion
        {
            for(int i = 0; i < characters.Count; ++i)
            {
                characters[i].ResetAfterAnimation();
                characters[i].GetAnimationController.stopAllAnimation();
            }
            
            yield return 0;
        }

        // Change characters' animations
        {
            // Receivers and the serving FEEDER get the ready idle and the serving side's others
            // get a standing idle; the serving TEKONG and STRIKER are overridden below. Everyone
            // looks at the ball.
            for(int i = 0; i < characters.Count; ++i)
            {
                AnimationsType animationType = AnimationsType.IDLE_READY;

                if(characters[i].SetPlayerSlot != currentServer)
                {
                    animationType = AnimationsType.IDLE_READY;
                }
                else if(characters[i].Role == CharacterRole.FEEDER)
                {
                    animationType = AnimationsType.IDLE_READY;
                }
                else
                {
                    animationType = AnimationsType.IDLE_STAND;
                }
                
                characterManager.SetPlayerActionAnimation(animationType, characters[i], time: 0f, charSlot: characters[i].SetPlayerSlot);

                var animationController = characters[i].GetAnimationController;
                
                animationController.setLookObject(ballController.Ball);
                animationController.startLook();
            }
        }

        // Set formations
        characterManager.SetTeamFormationState(FormationState.SERVE, currentServer);
        // The serving side takes the serve formation and the other side the serve-defence
        // formation before ResetRound.
        characterManager.SetTeamFormationState(FormationState.DEFENCE_SERVE, Negate(currentServer));
        characterManager.ResetRound();
        
        yield return 1;
        
        // #3 Let the thrower hold the ball and the tekong get ready to kick
        CharacterController tekong = characterManager.getCharacterController(CharacterRole.TEKONG, currentServer);
        // The serving STRIKER is the thrower: it holds the ball in its right hand and becomes
        // main, so the first weak press is its toss; the receiving TEKONG becomes the other side's
        // main.
        CharacterController thrower = characterManager.getCharacterController(CharacterRole.STRIKER, currentServer);

        ballController.AttachTo(thrower.GetRightHandPos);

        characterManager.SetPlayerActionAnimation(AnimationsType.IDLE_TEKONG, characterManager.getCharacterController(CharacterRole.TEKONG, currentServer), charSlot: currentServer);
        characterManager.SetPlayerActionAnimation(AnimationsType.IDLE_THROW, thrower, charSlot: currentServer);
        
        tekong.transform.localRotation = Quaternion.AngleAxis(69.5f, Vector3.up);
        
        ReassignMain(thrower);
        ReassignMain(characterManager.getCharacterController(CharacterRole.TEKONG, Negate(currentServer)));

        {
            // From here ProcessInternal runs. An AI serve is requested after 1 s through
            // ComputeAI; for both servers the camera frames player 1's TEKONG, using the serve
            // camera when player 1 serves.
            IsGameReady = true;
            
            tekong = characterManager.getCharacterController(CharacterRole.TEKONG, PlayerSlot.PLAYER_1);

            if(IsAITurn())
            {
                LeanTween.delayedCall(1f, ComputeAI);

                if(!isFirstRound) gameCameraManager.ResetCamera(tekong.transform);
                
                gameCameraManager.CameraOnCharacter(CameraBehavior.CAMERA_ON_NORMAL, tekong.transform, 0.5f);
            }
            else
            {
                if(!isFirstRound) gameCameraManager.ResetCamera(tekong.transform);
                
                gameCameraManager.CameraOnCharacter(CameraBehavior.CAMERA_ON_SERVE, tekong.transform, 0.5f);
            }
        }
    }

    protected void DoEndRoundAnimation(PlayerSlot winner)
    {
        // Each character plays a random reaction chosen from candidates that fit the room in front
        // of it, with start times staggered per side.
        var characters                      = characterManager.getCharacterControllerList;
        List<AnimationsType> animationList  = new List<AnimationsType>();
        float courtHeight                   = grid.CellHeight;

        int winnerCount     = 0;
        int loserCount      = 0;

        for(int i = 0; i < characters.Count; ++i)
        {
            CharacterController characterController = characters[i];

            // dotFaceDirection is 1 when facing the opposite court straight on and 0 or less when
            // facing away from it.
            float dotFaceDirection = Vector3.Dot(GetForwardVectorToOppositeCourt(characterController.SetPlayerSlot), characterController.transform.forward);
            
            if(characterController.SetPlayerSlot == winner)
            {
                winnerCount++;
                
                // Winners always have WIN_3 as a candidate; facing away, WIN_1 and WIN_2 are added
                // as well.
                animationList.Add(AnimationsType.POINT_WIN_3);
                
                // Back
                if(dotFaceDirection <= 0f)
                {
    
                    animationList.Add(AnimationsType.POINT_WIN_1);
                    animationList.Add(AnimationsType.POINT_WIN_2);
                }
                else
                {
                    float distance  = GetDistanceToNet(characterController.transform.position);
                    // hypo is the distance to the net along the facing direction: the
                    // perpendicular distance divided by sin of the angle from world right. For
                    // example, 2 units from the net facing straight at it (90°) gives 2, while
                    // facing 30° off the x axis gives 2 / 0.5 = 4.
                    float angle     = Vector3.Angle(Vector3.right, characterController.transform.forward) * Mathf.Deg2Rad;
                    float hypo      = distance / Mathf.Sin(angle);
                    
                    if(dotFaceDirection > 0.6f)
                    {
                        // The more room ahead, the more reactions are allowed; the thresholds are
                        // fractions of the cell height and grow when the character faces the net
                        // less directly.
                        if(hypo >= (0.7f * courtHeight))
                        {
                            animationList.Add(AnimationsType.POINT_WIN_1);
                        }
                        
                        if(hypo >= (0.4f * courtHeight))
                        {
                            animationList.Add(AnimationsType.POINT_WIN_2);
                        }
                    }
                    else
                    {
                        if(hypo >= courtHeight)
                        {
                            animationList.Add(AnimationsType.POINT_WIN_1);
                        }
                        
                        if(hypo >= (0.5f * courtHeight))
                        {
                            animationList.Add(AnimationsType.POINT_WIN_2);
                        }
                    }
                }
            }
            else
            {
                loserCount++;
                
                // Losers always have LOSE_1. Facing forward adds LOSE_2, plus LOSE_3 when turned
                // away by more than about 60° (dot ≤ 0.5) or when at least 0.3 cell heights from
                // the net; facing away adds LOSE_3.
                animationList.Add(AnimationsType.POINT_LOSE_1);
                
                // Back
                if(dotFaceDirection >= 0f)
                {
                    animationList.Add(AnimationsType.POINT_LOSE_2);
                    
                    if(dotFaceDirection <= 0.5f)
                    {
                        animationList.Add(AnimationsType.POINT_LOSE_3);
                    }
                    else
                    {
                        float distance  = GetDistanceToNet(characterController.transform.position);
                        
                        if(distance >= (0.3f * courtHeight))
                        {
                            animationList.Add(AnimationsType.POINT_LOSE_3);
                        }
                    }
                }
                else
                {
                    animationList.Add(AnimationsType.POINT_LOSE_3);
                }
            }
            
            if(animationList.Count > 0)
            {
                AnimationsType animation = animationList[UnityEngine.Random.Range(0, animationList.Count)];
                
                // Start delay is the animation's hit time plus 0.15 s for each character already
                // counted on that side (0.15 for the first winner, 0.30 for the second), plus any
                // remaining lock time.
                characterManager.SetPlayerActionAnimation(animation, characterController, animationManager.returnHitTimeByType(animation) + ((characterController.SetPlayerSlot == winner) ? winnerCount : loserCount) * 0.15f + (IsCharacterBusy(characterController) ? characterTimeoutTable[characterController] : 0f), charSlot: characterController.SetPlayerSlot);
            }
            
            animationList.Clear();
        }
    }

    protected void DoEndMatchAnimation(PlayerSlot winner)
    {
        var characters                      = characterManager.getCharacterControllerList;
        List<AnimationsType> animationList  = new List<AnimationsType>();
        float courtHeight                   = grid.CellHeight;

        int winnerCount     = 0;
        int loserCount      = 0;

        for(int i = 0; i < characters.Count; ++i)
        {
            CharacterController characterController     = characters[i];

            // Unlike the round-end version, current animations are stopped first.
            characterController.ResetAfterAnimation();
            characterController.GetAnimationController.stopAllAnimation();

            Vector3 courtForward = GetForwardVectorToOppositeCourt(characterController.SetPlayerSlot);
            float dotFaceDirection = Vector3.Dot(courtForward, characterController.transform.forward);

            // Winners get body candidates WIN_2/WIN_3 by room ahead and the head candidate WIN_1
            // by facing; a character with no candidate gets no new animation.
            if (characterController.SetPlayerSlot == winner)
            {
                // Body

                winnerCount++;

                // Back
                if (dotFaceDirection <= 0)
                {
                    animationList.Add(AnimationsType.MATCH_WIN_2);
                    animationList.Add(AnimationsType.MATCH_WIN_3);
                }
                else
                {
                    float distance  = GetDistanceToNet(characterController.transform.position);
                    float angle     = Vector3.Angle(Vector3.right, characterController.transform.forward) * Mathf.Deg2Rad;
                    float hypo      = distance / Mathf.Sin(angle);

                    if (dotFaceDirection > 0.6f)
                    {
                        if (hypo >= (1f * courtHeight))
                        {
                            animationList.Add(AnimationsType.MATCH_WIN_3);
                        }

                        if (hypo >= (0.5f * courtHeight))
                        {
                            animationList.Add(AnimationsType.MATCH_WIN_2);
                        }
                    }
                    else
                    {
                        if (hypo >= (1.2f * courtHeight))
                        {
                            animationList.Add(AnimationsType.MATCH_WIN_3);
                        }

                        if (hypo >= (0.7f * courtHeight))
                        {
                            animationList.Add(AnimationsType.MATCH_WIN_2);
                        }
                    }
                }

                // Head
                if (IsLeft(courtForward, characterController.transform.forward))
                {
                    animationList.Add(AnimationsType.MATCH_WIN_1);
                }
                else
                {
                    Vector3 sideForward = Vector3.Cross(characterController.transform.forward, Vector3.up) * -1f;

                    float distance = GetDistanceToNet(characterController.transform.position);
                    float angle = Vector3.Angle(Vector3.right, sideForward) * Mathf.Deg2Rad;
                    float hypo = distance / Mathf.Sin(angle);

                    if (hypo >= (0.7f * courtHeight))
                    {
                        animationList.Add(AnimationsType.MATCH_WIN_1);
                    }
                }
            }
            else
            {
                // Body

                loserCount++;
                animationList.Add(AnimationsType.MATCH_LOSE_1);

                float distance = GetDistanceToNet(characterController.transform.position);

                // Back
                if (dotFaceDirection == 1)
                {
                    animationList.Add(AnimationsType.MATCH_LOSE_2);
                    animationList.Add(AnimationsType.MATCH_LOSE_3);
                }
                else if (dotFaceDirection == -1)
                {
                    if (distance >= (0.25f * courtHeight))
                    {
                        animationList.Add(AnimationsType.MATCH_LOSE_2);
                        animationList.Add(AnimationsType.MATCH_LOSE_3);
                    }
                }
                else
                {
                    Vector3 leftDir = Vector3.Cross(characterController.transform.forward, Vector3.up);
                    float angle = Vector3.Angle(Vector3.right, leftDir) * Mathf.Deg2Rad;
                    float hypo = distance / Mathf.Sin(angle);

                    if (hypo >= (0.35f * courtHeight))
                    {
                        animationList.Add(AnimationsType.MATCH_LOSE_2);
                    }

                    leftDir =  Quaternion.AngleAxis(-135f, Vector3.up) * characterController.transform.forward;
                    angle = Vector3.Angle(Vector3.right, leftDir) * Mathf.Deg2Rad;
                    hypo = distance / Mathf.Sin(angle);

                    if (hypo >= (0.35f * courtHeight))
                    {
                        animationList.Add(AnimationsType.MATCH_LOSE_3);
                    }
                }
            }

            if (animationList.Count > 0)
            {
                AnimationsType animation = animationList[UnityEngine.Random.Range(0, animationList.Count)];
                characterManager.SetPlayerActionAnimation(animation, characterController, animationManager.returnHitTimeByType(animation) + ((characterController.SetPlayerSlot == winner) ? winnerCount : loserCount) * 0.15f + (IsCharacterBusy(characterController) ? characterTimeoutTable[characterController] : 0f), charSlot: characterController.SetPlayerSlot);
            }

            animationList.Clear();
        }
    }

    protected AnimationsType ConvertActionToAnimationType(bool isLeft, ActionType actionType)
    {
        AnimationsType animationType  = AnimationsType.NO_ANIMATION;

        switch (actionType)
        {
            // Strong
            case ActionType.ServeToss:
                animationType = AnimationsType.SERVE_THROW;
                break;
            case ActionType.ServeKick:
                animationType = AnimationsType.SERVE_TEKONG;
                break;
            case ActionType.Spike:
                // Spikes use the side strike 70% of the time and otherwise one of five special
                // kicks picked uniformly. For the special kicks, a character left of the
                // trajectory gets the RIGHT variant.
                if (UnityEngine.Random.value <= 0.7f)
                {
                    animationType = isLeft ? AnimationsType.STRIKE_ATTACK_LEFT : AnimationsType.STRIKE_ATTACK_RIGHT;
                }
                else
                {
                    List<AnimationsType> animationList = new List<AnimationsType>()
                    {
                        isLeft ? AnimationsType.ROLLSPIKE_RIGHT              : AnimationsType.ROLLSPIKE_LEFT,
                        isLeft ? AnimationsType.ROUND_HOUSE_RIGHT            : AnimationsType.ROUND_HOUSE_LEFT,
                        isLeft ? AnimationsType.REVERSE_KICK_RIGHT           : AnimationsType.REVERSE_KICK_LEFT,
                        isLeft ? AnimationsType.SUN_BACK_HIGH_RIGHT          : AnimationsType.SUN_BACK_HIGH_LEFT,
                        isLeft ? AnimationsType.SPIN_REVERSE_RIGHT           : AnimationsType.SPIN_REVERSE_LEFT,
                    };

                    animationType = animationList[UnityEngine.Random.Range(0, animationList.Count)];
                }


                break;

            // Weak
            case ActionType.BlockNet:
                animationType = isLeft ? AnimationsType.NETBLOCK_LEFT : AnimationsType.NETBLOCK_RIGHT;
                break;
            case ActionType.BlockSideNear:
                animationType = isLeft ? AnimationsType.NEAR_SIDE_BLOCK_LEFT : AnimationsType.NEAR_SIDE_BLOCK_RIGHT;
                break;
            case ActionType.BlockSideFar:
                animationType = isLeft ? AnimationsType.FAR_SIDE_BLOCK_LEFT : AnimationsType.FAR_SIDE_BLOCK_RIGHT;
                break;
            case ActionType.BlockFront:
                animationType = isLeft ? AnimationsType.FRONT_BLOCK_LEFT : AnimationsType.FRONT_BLOCK_RIGHT;
                break;
            case ActionType.BlockHead:
                animationType = AnimationsType.HEAD_BLOCK;
                break;
            case ActionType.BlockHeadJump:
                animationType = AnimationsType.HEAD_BLOCK_JUMP;
                break;
            case ActionType.Sunback:
                animationType = isLeft ? AnimationsType.SUN_BACK_BLOCK_LEFT : AnimationsType.SUN_BACK_BLOCK_RIGHT;
                break;
            default:
                break;
        }

        // Action types without a mapping return NO_ANIMATION.
        return animationType;
    }

    // #IMPORTANT: Manages making decisions conditioned by gameplay situation and character proximity
    
    protected List<ActionData> ComputeCharacterActionList(CharacterController character, bool isStrongAttack)
    {
        List<ActionData> actionDataList = new List<ActionData>();
        
        // Candidate types come from the attack kind and the character's side state. The trajectory
        // side and the rating from flight progress are the same for every candidate.
        List<ActionType> actionList                 = characterActionDataCollection.GetActionList(isStrongAttack, currentGameState[character.SetPlayerSlot]);
        Vector3 courtSide                           = (ballController.EndPoint - ballController.StartPoint);
        bool isLeftOfTrajectory                     = IsLeft(courtSide, character.transform.position - ballController.StartPoint);
        ActionRating actionRating                   = GetActionRating(ballController.TimeSinceTakeOff / ballController.TimeOfFlight);

        for (int i = 0; i < actionList.Count; ++i)
        {
            AnimationsType animationType            = ConvertActionToAnimationType(isLeftOfTrajectory, actionList[i]);
            CurveType curveType                     = characterActionDataCollection.GetCurveType(actionList[i]);
            Vector3 relativeContactPoint            = animationManager.returnHitPoint(animationType);

            // Serve toss: the first candidate is taken as a Perfect, reachable action at the
            // character's own rotated hit point, timed by the animation's hit time, and the search
            // stops.
            if(IsGameInService() && currentContactCount == 0)
            {
                // Add action and break
                actionDataList.Add(new ActionData(character, actionList[i], animationType, curveType, ActionRating.Perfect, isStrongAttack, isLeftOfTrajectory, character.transform.position, character.transform.forward, character.transform.position + Quaternion.LookRotation(character.transform.forward) * relativeContactPoint, animationManager.returnHitTimeByType(animationType), 0f, true));
                
                break;
            }
            else
            {
                // Not in service mode or at least 1 contact (service)
                if(relativeContactPoint.y > ballController.MaxHeight) continue;
                
                var impactTime          = ballController.GetTimeAtHeight(relativeContactPoint.y, true);
                var impactPoint         = ballController.GetPositionAtTime(impactTime, false);
                
                // Serve kick: the first candidate that reaches the ball's height is taken without
                // court or reachability checks.
                if(IsGameInService() && currentContactCount == 1)
                {
                    actionDataList.Add(new ActionData(character, actionList[i], animationType, curveType, actionRating, isStrongAttack, isLeftOfTrajectory, character.transform.position, character.transform.forward, impactPoint, impactTime, 0f, true));
                    break;
                }
                
                if(!IsWithinCourt(impactPoint, character.SetPlayerSlot)) continue;

                var target = new Vector3(impactPoint.x, 0f, impactPoint.z);
                var animationHitTime = animationManager.returnHitTimeByType(animationType);
                // currentTime is the time left until the ball reaches the impact point.
                var currentTime = impactTime - ballController.TimeSinceTakeOff;
                
                // Check if the action is within bounds from the perspective of the player
                var animationForward = GetAnimationForward(character, isStrongAttack, target);

                // A weak first contact of the rally faces the opposite court instead of the
                // teammates.
                if(!isStrongAttack && currentContactCount == 0)
                {
                    animationForward = (GetForwardVectorToOppositeCourt(character.SetPlayerSlot));
                }
                
                // Rejects actions whose facing is at the wrong angle, in radians, to the incoming
                // ball direction.
                if(characterActionDataCollection.IsActionExecutableAtAngle(actionList[i], Vector3.Angle(animationForward, courtSide * -1f) / 180f * Mathf.PI) == false)
                    continue;

                // Extrapolate hit point back to 2D = standing point/position
                var standingPosition = target + Quaternion.LookRotation(animationForward, Vector3.up) * (relativeContactPoint * -1f);
                standingPosition.y = 0f;
                
                if(!IsWithinCourt(standingPosition, character.SetPlayerSlot)) continue;

                // Editor-only drawings of the facing, the impact drop line, a 20-segment circle of
                // AUTO_RUN_DISTANCE radius and a cross at the standing spot, kept for the flight's
                // duration.
                Debug.DrawRay(standingPosition, animationForward, Color.red, ballController.TimeOfFlight);
                Debug.DrawLine(impactPoint, target, Color.white, ballController.TimeOfFlight);
                for(int t = 20, u = 0; u < t; ++u)
                {
                    Debug.DrawLine(new Vector3(standingPosition.x + AUTO_RUN_DISTANCE * Mathf.Cos((Mathf.PI / ((float)t * 0.5f)) * u), standingPosition.y, standingPosition.z + AUTO_RUN_DISTANCE * Mathf.Sin((Mathf.PI / ((float)t * 0.5f)) * u)), new Vector3(standingPosition.x + AUTO_RUN_DISTANCE * Mathf.Cos((Mathf.PI / ((float)t * 0.5f)) * (u + 1)), standingPosition.y, standingPosition.z + AUTO_RUN_DISTANCE * Mathf.Sin((Mathf.PI / ((float)t * 0.5f)) * (u + 1))), Color.white, ballController.TimeOfFlight);
                    Debug.DrawLine(standingPosition + Vector3.forward * 0.25f, standingPosition - Vector3.forward * 0.25f, Color.white, ballController.TimeOfFlight);
                    Debug.DrawLine(standingPosition + Vector3.right * 0.25f, standingPosition - Vector3.right * 0.25f, Color.white, ballController.TimeOfFlight);
                }
                
                bool isReachable = false;

                // Check if instantly reachable
                float distance              = (standingPosition - character.transform.position).magnitude;
                // The first 1.5 units of the run are timed at 1.35× speed and the rest at normal
                // speed, plus the hit time. With speed 5 and distance 3.5, that is 1.5 / 5 / 1.35
                // ≈ 0.222 + 2 / 5 = 0.4 + a hit time of 0.5 ≈ 1.12 s, so 1.2 s remaining makes it
                // reachable.
                float extraDistance         = distance >= AUTO_RUN_DISTANCE ? distance - AUTO_RUN_DISTANCE : 0f;
                float extraTime             = (distance - extraDistance) / character.OriginalMovementSpeed / MAXIMUM_ANIMATION_SPEED;
                float otherTime             = extraDistance / character.OriginalMovementSpeed;

                var totalTime               = extraTime + otherTime + animationHitTime / 1f;
                if(currentTime >= totalTime)
                {
                    isReachable = true;
                }

                // Unreachable candidates are kept with isReachable false;
                // CheckAndExecutePendingCharacterAction skips them, and its miss fallback can
                // still use them.
                actionDataList.Add(new ActionData(character, actionList[i], animationType, curveType, actionRating, isStrongAttack, isLeftOfTrajectory, standingPosition, animationForward, impactPoint, impactTime, extraTime + otherTime, isReachable));
            }
        }

        return actionDataList;
    }

    protected void PopulateCharacterActionList(CharacterController character, bool isStrongAttack)
    {
        // Get possible animation combinations
        pendingCharacterActionTable[character.SetPlayerSlot].Clear();
        pendingCharacterActionTable[character.SetPlayerSlot].AddRange(ComputeCharacterActionList(character, isStrongAttack));
    }

    protected ActionRating GetActionRating(float ratio)
    {
        // 0f -> Take off
        // 0.5f -> MaxHeight
        // 1f -> Ideal landing point

        ActionRating actionRating = ActionRating.Bad;

        // Earlier contact rates higher here: 0.15 gives Perfect, 0.3 gives Fair, and anything past
        // 0.4 gives Good.
        if (ratio <= 0.2f)
        {
            actionRating = ActionRating.Perfect;
        }
        else if (ratio <= 0.4f)
        {
            actionRating = ActionRating.Fair;
        }
        else
        {
            actionRating = ActionRating.Good;
        }

        return actionRating;
    }

    protected Vector3 GetAnimationForward(CharacterController character, bool isStrongAttack, Vector3 impactPoint)
    {
        var courtForward = GetForwardVectorToOppositeCourt(character.SetPlayerSlot);

        Vector3 animationForward = Vector3.zero;
        impactPoint.y = 0;

        // Strong attacks face the opposite court. Weak passes face the average of unit directions
        // from the impact ground point to each teammate; that average is not normalized, so two
        // teammates at right angles give a length of about 0.71.
        if (!isStrongAttack)
        {
            var characters = characterManager.getCharacterControllerList;
            animationForward = Vector3.zero;
            var teammateCount = 0;

            for(int i = 0; i < characters.Count; ++i)
            {
                // Ignore other side and self
                if(characters[i].SetPlayerSlot != character.SetPlayerSlot || characters[i] == character) continue;
                
                var direction = (characters[i].transform.position - impactPoint).normalized;
                animationForward += direction;

                teammateCount++;
            }

            // No object found
            if (animationForward == Vector3.zero)
            {
                var isLeft = IsLeft(courtForward, impactPoint);
                animationForward = (GetRightVector(character.SetPlayerSlot).x * Vector3.right) * (isLeft ? 1f : -1f);
            }
            else
            {
                animationForward /= teammateCount;
            }
        }
        else
        {
            animationForward = courtForward;
        }

        return animationForward;
    }

    protected ActionRating GetActionRating(float baseTime, float currentTime)
    {
        // Ratio of elapsed to base time: up to 0.4 gives Good, up to 0.8 Perfect, up to 1 Fair,
        // and anything later stays Bad.
        float ratio = currentTime / baseTime;

        ActionRating quality = ActionRating.Bad;

        if (ratio <= 0.4f)
        {
            quality = ActionRating.Good;
        }
        else if (ratio <= 0.8f)
        {
            quality = ActionRating.Perfect;
        }
        else if (ratio <= 1f)
        {
            quality = ActionRating.Fair;
        }

        return quality;
    }

    protected AnimationsType GetAnimationType(bool isStrongAttack, GameState currentGameState, Vector3 trajectoryEndPoint, Vector3 trajectoryStartPoint, Vector3 activePlayerPosition)
    {
        AnimationsType resultAnimationType = AnimationsType.NO_ANIMATION;
        // isLeft compares the trajectory direction with the direction from the player to the end
        // point and picks the mirrored animation.
        bool isLeft = IsLeft(trajectoryEndPoint - trajectoryStartPoint, trajectoryEndPoint - activePlayerPosition);

        if (isStrongAttack)
        {
            if (currentGameState == GameState.Serve)
            {
                resultAnimationType = AnimationsType.SERVE_TEKONG;
            }
            else if (currentGameState == GameState.CounterAttack)
            {
                resultAnimationType = isLeft ? AnimationsType.STRIKE_ATTACK_RIGHT : AnimationsType.STRIKE_ATTACK_LEFT;
            }
            else
            {
                resultAnimationType = isLeft ? AnimationsType.FAR_SIDE_BLOCK_RIGHT : AnimationsType.FAR_SIDE_BLOCK_LEFT;
            }
        }
        else
        {
            if (currentGameState == GameState.Serve)
            {
                resultAnimationType = AnimationsType.SERVE_THROW;
            }
            else if (currentGameState == GameState.CounterAttack)
            {
                resultAnimationType = isLeft ? AnimationsType.NEAR_SIDE_BLOCK_RIGHT : AnimationsType.NEAR_SIDE_BLOCK_LEFT;
            }
            else
            {
                resultAnimationType = isLeft ? AnimationsType.NEAR_SIDE_BLOCK_RIGHT : AnimationsType.NEAR_SIDE_BLOCK_LEFT;
            }
        }

        return resultAnimationType;
    }

    /*  Determines 3D point of the ball's target

        launchPoint = The position of the ball on which the trajectory begins (usually the ball itself)
    
    */

    protected Vector3 GetBallDestination(CharacterController shooter, Vector3 forward, Vector3 launchPoint, Vector2 deltaInputMovement, bool isStrongAttack)
    {
        // Each stick axis is reshaped by sign × (e^|v| - 1) / (e - 1), keeping 0 → 0 and 1 → 1 but
        // softening small inputs: 0.5 becomes about 0.378.
        float magicNumber                           = (Mathf.Exp(1f) - 1f);
        Vector2 tuneMovement                        = new Vector2(Mathf.Sign(deltaInputMovement.x) * (Mathf.Exp(Mathf.Abs(deltaInputMovement.x)) - 1f) / magicNumber, Mathf.Sign(deltaInputMovement.y) * (Mathf.Exp(Mathf.Abs(deltaInputMovement.y)) - 1f) / magicNumber);
        
        float cellWidth                             = grid.CellWidth;
        float cellHeight                            = grid.CellHeight;
        Vector3 right                               = Vector3.Cross(Vector3.up, forward).normalized;
        
        Vector3 gridPositionZAdjusted                 = grid.Position;
        gridPositionZAdjusted.x                     = launchPoint.x;
        // Horizontal distance from the launch point to the net line, taken from the grid's
        // position with x replaced.
        var gridDistance                            = Vector3.ProjectOnPlane(gridPositionZAdjusted - launchPoint, Vector3.up).magnitude;
        
        Vector3 forwardMovement                     = Vector3.zero;
        Vector3 rightMovement                       = Vector3.zero;

        if(isStrongAttack)
        {
            // Strong shots travel 3 cell heights forward, plus stick y times a step between 1.75
            // and 2.25 cell heights that grows with distance from the net. With cell height 1 and
            // gridDistance 1.125, the ratio is 0.5 and the step 2.0, so full forward stick gives
            // 5.
            float smallerSpikeStep                  = 1.75f * grid.CellHeight;
            float smallerSpikeStepDistance          = AUTO_RUN_DISTANCE_SQR * grid.CellHeight;

            float smallerSidestepStep               = 1.75f * grid.CellWidth;
            float smallerSidestepStepDistance       = AUTO_RUN_DISTANCE_SQR * grid.CellWidth;

            float baseSpikeMovementStep             = 3f * grid.CellHeight;
            float currentDistanceRatio              = Mathf.Clamp01(gridDistance / smallerSpikeStepDistance);

            forwardMovement = forward * baseSpikeMovementStep + forward * tuneMovement.y * (smallerSpikeStep + currentDistanceRatio * (smallerSpikeStepDistance - smallerSpikeStep));

            // Without forward stick, the forward reach is at least the distance to the net plus
            // half a cell, keeping the target past the net.
            if (tuneMovement.y <= 0f)
            {
                var offset = grid.CellHeight * 0.5f;
                forwardMovement.z = Mathf.Sign(forward.z) * Mathf.Max(Mathf.Abs(forwardMovement.z), gridDistance + offset);
            }

            // Sideways reach follows the same scheme with cell widths.
            rightMovement = right * tuneMovement.x * (smallerSidestepStep + currentDistanceRatio * (smallerSidestepStepDistance - smallerSidestepStep));
        }
        else
        {
            var characterControllers                = characterManager.getCharacterControllerList;
            var shooterController                   = characterManager.GetMainCharacter(shooter.SetPlayerSlot);
            
            if(!isStrongAttack)
            {
                // A weak touch by a non-main character passes to the main character's ground
                // position.
                if(shooter != shooterController)
                {
                    return shooterController.transform.position - new Vector3(0f, shooterController.transform.position.y, 0f);
                }
            }
            
            CharacterController characterController = null;
            float minDist = float.MaxValue;
            // Otherwise the target is the nearest teammate. With the stick centred that means
            // straight-line squared distance; with the stick pushed it means distance from the
            // stick ray (ClosestDistance), so the stick selects the receiver.
            for(int i = 0; i < characterControllers.Count; ++i)
            {
                // Filter
                if(characterControllers[i].SetPlayerSlot != shooter.SetPlayerSlot || characterControllers[i] == shooter) continue;
                
                float dist = (characterControllers[i].transform.position - shooter.transform.position).sqrMagnitude;
                
                if(tuneMovement != Vector2.zero)
                {
                    var direction = new Vector3(tuneMovement.x * Vector3.Cross(forward, Vector3.up).x * -1f, 0, tuneMovement.y * forward.z);
                    dist = ClosestDistance(shooter.transform.position, direction, characterControllers[i].transform.position);
                }
                    
                // Record the closest
                if(characterController != null)
                {
                    if(dist < minDist)
                    {
                        characterController = characterControllers[i];
                        minDist = dist;
                    }
                }
                else
                {
                    characterController = characterControllers[i];
                    minDist = dist;
                }
            }
            
            // When a teammate exists the method returns here, so the forward and right fallback
            // below only runs for a shooter with no teammates on its side.
            if(characterController != null)
            {
                return characterController.transform.position - new Vector3(0, characterController.transform.position.y, 0);
            }
            
            // Weak fallback reach is at most 2 cell heights forward and 2 cell widths sideways,
            // scaled by the stick; forward stick limits the reach to the net distance minus half a
            // cell.
            var maxForwardMovement                  = (2f * cellHeight);
            
            // If it is a switching of side, don't move forward
            if(tuneMovement.y > 0f)
            {
                maxForwardMovement = gridDistance - cellHeight * 0.5f;
            }
            
            forwardMovement                         = forward * Mathf.Min(maxForwardMovement, (2f * cellHeight)) * tuneMovement.y;
            rightMovement                           = right * (2f * cellWidth) * tuneMovement.x;
        }

        Vector3 predictedPosition               = launchPoint + forwardMovement + rightMovement;

        // The raw target snaps to the centre of its grid cell and subcell, so every destination is
        // a grid position.
        int cell                                = grid.GetCell(predictedPosition);
        int subCell                             = grid.GetSubCell(predictedPosition, true);
        
        Vector3 final = grid.GetPosition(cell, subCell, true);

        return final;
    }

    protected int ShootBall(CharacterController character, CurveType curveType, ActionRating rating, Vector3 contactPoint, bool isStrongAttack, out Vector3 endPoint)
    {
        endPoint = Vector3.zero;
        
        PlayerSlot fromSide = character.SetPlayerSlot;
        Vector3 resultPosition = Vector3.zero;

        // Serve toss aims at the TEKONG's kick point. For a later service contact, or the main
        // character in a rally, player 2 uses the AI target and player 1 uses currentEndPoint; an
        // assisting teammate uses the default destination from the ball's position.
        if(IsGameInService())
        {
            if(currentContactCount == 0)
            {
                resultPosition = GetServeTargetPosition(fromSide);
            }
            else
            {
                if(fromSide == PlayerSlot.PLAYER_2)
                {
                    resultPosition = movementInputTable[fromSide];
                }
                else
                {
                    resultPosition = currentEndPoint;
                }
            }
        }
        else
        {
            bool isAssistingTeamMember = character != characterManager.GetMainCharacter(character.SetPlayerSlot);

            if(isAssistingTeamMember)
            {
                resultPosition = GetBallDestination(character, GetForwardVectorToOppositeCourt(fromSide), ballController.Position, Vector2.zero, isStrongAttack);
            }
            else
            {
                if(fromSide == PlayerSlot.PLAYER_2)
                {
                    resultPosition = movementInputTable[fromSide];
                }
                else
                {
                    resultPosition = currentEndPoint;
                }
            }
        }

        // The returned end point keeps only x and z (y = 0) for the indicator and AI tracking; the
        // trajectory itself uses the full target.
        endPoint.x = resultPosition.x;
        endPoint.z = resultPosition.z;
        
        if(isStrongAttack && character.SetPlayerSlot == PlayerSlot.PLAYER_1)
        {
            // Landing analytics record player 1's strong shots only.
            StatisticsManager.Instance.LogBallLandingEvent(grid.GetSubCell(endPoint, false));
        }
        
        return ballController.DoTrajectoryFromTo(curveType, rating, character.Power, contactPoint, resultPosition, 0f);
    }
    
    protected int DeflectBall(CharacterController character, CurveType curveType, ActionRating rating, Vector3 contactPoint, bool isStrongAttack, out Vector3 endPoint)
    {
        endPoint = Vector3.zero;
        
        PlayerSlot fromSide = character.SetPlayerSlot;
        Vector3 resultPosition = Vector3.zero;

        // Deflections ignore player aim: apart from the serve toss case they always use the
        // default destination from the ball's position.
        if(IsGameInService() && currentContactCount == 0)
        {
            resultPosition = GetServeTargetPosition(fromSide);
        }
        else
        {
            resultPosition = GetBallDestination(character, GetForwardVectorToOppositeCourt(fromSide), ballController.Position, Vector2.zero, isStrongAttack);
        }

        endPoint.x = resultPosition.x;
        endPoint.z = resultPosition.z;

        return ballController.DoTrajectoryFromTo(curveType, rating, character.Power, contactPoint, resultPosition, 0f);
    }

    protected void ResetGameState()
    {
        // Must run after AssignCurrentServer, since it keys on currentServer.
        currentGameState[currentServer] = GameState.Serve;
        currentGameState[Negate(currentServer)] = GameState.DefendServe;
    }

    protected void SwitchTurn()
    {
        turnOwner = Negate(turnOwner);
    }

    // It does not assign when both are occupied
    protected void ReassignMainToClosestPlayer(Vector3 endPoint, PlayerSlot player, bool filterBusy = true)
    {
        var controllers = characterManager.getCharacterControllerList;

        float minDist = float.MaxValue;
        CharacterController targetController = null;
        // The closest character by squared distance to the end point wins. Busy characters are
        // optionally skipped, and STRIKERs are skipped while their side defends a counter-attack.
        // If nobody qualifies, the current main stays.
        for(int i = 0; i < controllers.Count; ++i)
        {
            if(controllers[i].SetPlayerSlot != player)
                continue;

            if(filterBusy && IsCharacterBusy(controllers[i]))
                continue;

            if(currentGameState[player] == GameState.DefendCounterAttack && controllers[i].Role == CharacterRole.STRIKER)
                continue;

            float dist = ((endPoint - controllers[i].transform.position).sqrMagnitude);
            if(dist < minDist)
            {
                targetController = controllers[i];
                minDist = dist;
            }
        }
        
        characterManager.SetMainCharacter(targetController == null ? characterManager.GetMainCharacter(player) : targetController, player);
    }

    protected void ResetMainToDefault(PlayerSlot turnOwner)
    {
        // The side's TEKONG becomes its main again.
        characterManager.SetMainCharacter(characterManager.getCharacterController(CharacterRole.TEKONG, turnOwner), turnOwner);
    }

    protected void ReassignMain(CharacterController character)
    {
        characterManager.SetMainCharacter(character, character.SetPlayerSlot);
    }

    protected void ChangeGameState(GameState state, PlayerSlot player)
    {
        // Sets the pair of side states and matching formations; a Normal state gives Normal to
        // both sides.
        currentGameState[player] = state;
        currentGameState[Negate(player)] = Negate(state);
        
        characterManager.SetTeamFormationState(MapToFormationState(state), player);
        characterManager.SetTeamFormationState(MapToFormationState(Negate(state)), Negate(player));
    }

    protected void KillAllProcesses()
    {
        indicator.CloseIndicator();

        ballController.KillAllTrajectories();

        for (int i = controlPointQueue.Count - 1; i >= 0; --i)
        {
            controlPointQueue.RemoveAt(i);
        }

        characterManager.Pause(true);

        var characters = characterManager.getCharacterControllerList;

        for(int i = 0; i < characters.Count; ++i)
        {
            // Timers are zeroed directly, so UnlockCharacter's animation reset does not run here.
            characterTimeoutTable[characters[i]] = 0f;
        }

        // Pending candidates and held-button states are cleared too, so nothing carries over into
        // the next round.
        ClearPossibleActions();
        ResetActionButtonIsHeldStates();
    }

    protected void ClearPossibleActions()
    {
        pendingCharacterActionTable[PlayerSlot.PLAYER_1].Clear();
        pendingCharacterActionTable[PlayerSlot.PLAYER_2].Clear();
    }

    protected PlayerSlot Negate(PlayerSlot player)
    {
        return (player == PlayerSlot.PLAYER_1) ? PlayerSlot.PLAYER_2 : PlayerSlot.PLAYER_1;
    }

    protected FormationState MapToFormationState(GameState gameState)
    {
        FormationState state = FormationState.NONE;

        switch (gameState)
        {
            case GameState.Serve:
                state = FormationState.SERVE;
                break;
            case GameState.DefendServe:
                state = FormationState.DEFENCE_SERVE;
                break;
            case GameState.CounterAttack:
                state = FormationState.COUNTER;
                break;
            case GameState.DefendCounterAttack:
                state = FormationState.DEFENCE_COUNTER;
                break;
            case GameState.Normal:
                state = FormationState.NORMAL;
                break;
            default:
                break;
        }

        return state;
    }

    protected GameState Negate(GameState state)
    {
        // Serve and DefendServe swap, CounterAttack and DefendCounterAttack swap, and Normal, like
        // any other value, maps to Normal.
        GameState gameState = GameState.DefendServe;

        if (state == GameState.Serve)
        {
            gameState = GameState.DefendServe;
        }
        else if (state == GameState.CounterAttack)
        {
            gameState = GameState.DefendCounterAttack;
        }
        else if (state == GameState.DefendServe)
        {
            gameState = GameState.Serve;
        }
        else if (state == GameState.DefendCounterAttack)
        {
            gameState = GameState.CounterAttack;
        }
        else
        {
            gameState = GameState.Normal;
        }

        return gameState;
    }

    protected Vector3 GetForwardVectorToOppositeCourt(PlayerSlot fromPlayer)
    {
        // Player 1 plays toward +z and player 2 toward -z; GetRightVector mirrors x the same way.
        Vector3 forward = Vector3.forward;

        if (fromPlayer == PlayerSlot.PLAYER_2)
        {
            forward *= -1f;
        }

        return forward;
    }

    protected Vector3 GetRightVector(PlayerSlot fromPlayer)
    {
        Vector3 right = Vector3.right;

        if (fromPlayer == PlayerSlot.PLAYER_2)
        {
            right *= -1f;
        }

        return right;
    }

    /// <summary>
    /// True if either one of the two players is in service mode
    /// </summary>
    /// <returns></returns>
    protected bool IsGameInService()
    {
        return (currentGameState[PlayerSlot.PLAYER_1] == GameState.Serve) || (currentGameState[PlayerSlot.PLAYER_2] == GameState.Serve);
    }

    protected void LockCharacter(CharacterController characterController, float duration)
    {
        // Adds the character if missing, then overwrites any remaining time, so a new lock
        // replaces rather than extends an old one.
        if (characterTimeoutTable.ContainsKey(characterController) == false)
        {
            characterTimeoutTable.Add(characterController, 0f);
        }

        characterTimeoutTable[characterController] = duration;
    }

    protected void UnlockCharacter(CharacterController characterController)
    {
        if (characterTimeoutTable.ContainsKey(characterController) == true)
        {
            characterTimeoutTable[characterController] = 0f;
        }
        
        // Unlocking puts the character back in its post-animation state with its look target on
        // the ball.
        characterController.ResetAfterAnimation();
        
        var animationController                 = characterController.GetAnimationController;
        animationController.stopAllAnimation();
        animationController.setLookObject(ballController.Ball);
        animationController.startLook();
    }

    protected bool IsCharacterBusy(CharacterController characterController)
    {
        bool isBusy = false;

        if (characterTimeoutTable.ContainsKey(characterController) && characterTimeoutTable[characterController] > 0f)
        {
            isBusy = true;
        }

        return isBusy;
    }

    protected bool IsBallInteractionAvailable()
    {
        // Any queued contact, pending or mid-resolution, blocks new ball interactions.
        return (controlPointQueue.Count == 0);
    }

    protected void SetActionButtonIsHeldState(PlayerSlot player, bool state)
    {
        actionButtonHeldState[player] = state;

        // Releasing the button also closes the landing indicator.
        if (!state)
        {
            indicator.CloseIndicator();
        }
    }

    protected void ResetActionButtonIsHeldStates()
    {
        actionButtonHeldState[PlayerSlot.PLAYER_1] = false;
        actionButtonHeldState[PlayerSlot.PLAYER_2] = false;
    }

    protected void CheckAndExecutePendingCharacterAction(PlayerSlot player)
    {
        // Action filtering
        if(player == PlayerSlot.PLAYER_2) return;
        
        var actionList                          = pendingCharacterActionTable[player];
        var characterController                 = characterManager.GetMainCharacter(player);
        var rejected                            = 0;
        // Candidates are tried in list order and the first that passes is executed; unreachable
        // ones are skipped.
        for(int i = 0; i < actionList.Count; ++i)
        {
            ActionData action = actionList[i];
            
            // Check if reachable first
            if(!action.isReachable) 
            {
                continue;
            }
            
            float animationHitTime              = animationManager.returnHitTimeByType(action.animationType);
            float distance                      = (((action.standingPosition) - characterController.transform.position).sqrMagnitude);
            float totalTime                     = action.impactTime - ballController.TimeSinceTakeOff;
            
            // For the serve toss the ball is not yet in flight, so the full impact time is the
            // time available.
            if(IsGameInService() && currentContactCount == 0)
            {
                totalTime                       = action.impactTime;
            }
                    
            // Check if instantly reachable
            float movementTime                  = Mathf.Sqrt(distance) / characterController.OriginalMovementSpeed;
            // ratio is available time over the time needed to run and reach the hit frame.
            float ratio                         = totalTime / (animationHitTime + movementTime);

            // Execution needs the character within auto-run distance of the standing spot, or the
            // ball in range, and a ratio of at least 1/1.35 ≈ 0.741. For example, 0.8 s available
            // against 1.0 s needed passes and is compressed.
            if(distance <= AUTO_RUN_DISTANCE_SQR || ballController.IsWithinRange(characterController.transform.position, AUTO_RUN_DISTANCE_SQR))
            {
                if(ratio >= (1f/MAXIMUM_ANIMATION_SPEED))
                {
                    float lagTime                   = totalTime - (animationHitTime + movementTime);
                    float stopTime                  = 0f;
                    float forward                   = 0f;
                    float lateral                   = 0f;
                    float timeToRetrieve            = 0f;
                    float interpolationRatio        = 1f;

                    // Arriving early: the spare lagTime is spent waiting before the normal-speed
                    // animation, and the sideways move takes the fixed auto-run time.
                    if(lagTime > 0f)
                    {
                        timeToRetrieve              = lagTime + movementTime + animationHitTime;
                        stopTime                    = lagTime + movementTime + animationManager.returnTotalTimeByType(action.animationType);
                        
                        lateral                     = AUTO_RUN_DISTANCE/characterController.OriginalMovementSpeed;
                        forward                     = movementTime;
                    }
                    else
                    {
                        // Arriving late: the available time is split in proportion to run and hit
                        // times and the animation is sped up. With a run of 0.4, a hit of 0.6 and
                        // 0.8 available, the run gets 0.32, the animation 0.48, interpolationRatio
                        // = 1.25, and contact lands at 0.32 + 0.48 = 0.8.
                        forward                     = (movementTime)/(animationHitTime + movementTime) * totalTime;
                        float remainingTime         = (totalTime - forward);
                        
                        interpolationRatio          = (animationHitTime/remainingTime);
                    
                        timeToRetrieve              = forward + (animationHitTime/interpolationRatio);
                        stopTime                    = movementTime + animationManager.returnFasterTotalTime(action.animationType, interpolationRatio);
                    
                        lateral                     = forward;
                    }

                    // Caps the ball's progress at the impact time. EndRoundInternal resets the
                    // cap.
                    ballController.SetProgressCap(action.impactTime);
                    characterManager.SetPlayerActionPosition(characterController, action.standingPosition, action.animationForward, true, forward, lateral);
                    characterManager.SetPlayerActionAnimation(action.animationType, characterController, timeToRetrieve, interpolationRatio, characterController.SetPlayerSlot);

                    // Create a block character data only if within distance
                    CollisionData collisionData     = null;

                    // Only strong StrikeFast shots can be blocked. The opposing striker gets the
                    // delay before the sped-up hit frame and the sped-up hit time.
                    if(action.isStrongAttack && characterActionDataCollection.GetCurveType(action.actionType) == CurveType.StrikeFast)
                    {
                        CheckAndExecuteNetBlock(characterController, timeToRetrieve - (animationHitTime / interpolationRatio), (animationHitTime / interpolationRatio), out collisionData);
                    }

                    // The contact is queued for totalTime from now with the current tally as ID;
                    // ProcessInternal resolves it when due.
                    controlPointQueue.Add(new ControlPointData(controlPointTally, characterController, action.actionRating, action.curveType, action.impactPoint, action.isStrongAttack, totalTime, collisionData));
                    
                    // The character stays locked through the whole action, so no steering or new
                    // presses apply.
                    LockCharacter(characterController, stopTime);

                    ResetCurrentEndPoint(characterController, action.impactPoint, action.isStrongAttack);

                    // Add a timing feedback
                    if(!IsGameInService() || currentContactCount != 0)
                    {
                        Log($"{action.actionRating}!");

                        TimingLabel.Instance.Show(true, action.actionType == ActionType.Spike, characterController.transform.position);
                    }
                    
                    if(action.actionType == ActionType.Spike || action.actionType == ActionType.Sunback)
                    {
                        // Spikes and sunbacks trigger 0.3× slow motion halfway into the hit
                        // animation after arrival, and the action camera starts;
                        // TriggerNormalMotion ends it at contact.
                        LeanTween.delayedCall(forward + lagTime + (animationHitTime * 0.5f), () => TriggerSlowMotion(0.3f));
                        gameCameraManager.SlowMoActionCam(action.standingPosition, action.impactPoint, animationHitTime/interpolationRatio, movementTime + lagTime + animationHitTime * 0.1f);
                    }

                    if(action.actionType == ActionType.Spike || action.actionType == ActionType.Sunback)
                    {
                       AnalyticsSpikeEvent spikeEvent       = AnalyticsSpikeEvent.RollSpike;
                       
                       switch (action.animationType)
                       {
                           case AnimationsType.ROLLSPIKE_RIGHT:
                           case AnimationsType.ROLLSPIKE_LEFT:
                               spikeEvent = AnalyticsSpikeEvent.RollSpike;
                               break;

                           case AnimationsType.SUN_BACK_BLOCK_LEFT:
                           case AnimationsType.SUN_BACK_BLOCK_RIGHT:
                               spikeEvent = AnalyticsSpikeEvent.Sunback;
                               break;

                           case AnimationsType.ROUND_HOUSE_LEFT:
                           case AnimationsType.ROUND_HOUSE_RIGHT:
                               spikeEvent = AnalyticsSpikeEvent.RoundHouse;
                               break;

                           case AnimationsType.REVERSE_KICK_LEFT:
                           case AnimationsType.REVERSE_KICK_RIGHT:
                                spikeEvent = AnalyticsSpikeEvent.ReverseKick;
                                break;

                           case AnimationsType.SUN_BACK_HIGH_LEFT:
                           case AnimationsType.SUN_BACK_HIGH_RIGHT:
                               spikeEvent = AnalyticsSpikeEvent.SunbackHigh;
                               break;

                           case AnimationsType.SPIN_REVERSE_LEFT:
                           case AnimationsType.SPIN_REVERSE_RIGHT:
                               spikeEvent = AnalyticsSpikeEvent.SpinReverse;
                               break;

                           case AnimationsType.FRONT_FLIP_LEFT:
                           case AnimationsType.FRONT_FLIP_RIGHT:
                               spikeEvent = AnalyticsSpikeEvent.FrontFlip;
                               break;

                           default:
                               break;
                       }

                       StatisticsManager.Instance.LogSkillEvent(spikeEvent, action.isLeft);
                    }
                    
                    // Anything but the serve kick counts as a shot or pass (and a first retrieve
                    // at tally 2); the serve kick counts as a serve.
                    if(!IsGameInService() || currentContactCount != 1)
                    {
                        if(controlPointTally == 2)
                        {
                            StatisticsManager.Instance.LogInGameEvent(AnalyticsGameplayEvent.FirstRetrieve, true);
                        }

                        if(action.isStrongAttack)
                        {
                            StatisticsManager.Instance.LogInGameEvent(AnalyticsGameplayEvent.Shoot, true);
                        }
                        else
                        {
                            StatisticsManager.Instance.LogInGameEvent(AnalyticsGameplayEvent.Pass, true);
                        }
                    }
                    else
                    {
                        StatisticsManager.Instance.LogInGameEvent(AnalyticsGameplayEvent.Serve, true);
                    }
                    
                    // One action per contact: the list is cleared and the search ends.
                    actionList.Clear();
                    break;
                }
            }
            else
            {
                // Fast enough but out of range: counted as rejected so the candidates stay pending
                // and are checked again next frame as the character approaches.
                if(ratio >= (1f/MAXIMUM_ANIMATION_SPEED))
                {
                    rejected++;
                }
            }
        }
        
        // Final fallback - Play animation but...
        if(actionList.Count > 0 && rejected == 0)
        {
            ActionData action = actionList[actionList.Count - 1];
            AnimationsType animationType = action.animationType;
            
            bool isLeft = IsLeft(ballController.EndPoint - ballController.StartPoint, characterController.transform.position - ballController.StartPoint);
            
            if(!IsGameInService() || currentContactCount != 1)
            {
                animationType = isLeft ? AnimationsType.FAR_SIDE_BLOCK_LEFT : AnimationsType.FAR_SIDE_BLOCK_RIGHT;
            }
            
            characterManager.SetPlayerActionAnimation(animationType, characterController, charSlot: characterController.SetPlayerSlot);
            LockCharacter(characterController, animationManager.returnTotalTimeByType(animationType));

            actionList.Clear();

            TimingLabel.Instance.Show(false, false, characterController.transform.position);
        }
    }

    protected void ExecuteAction(ActionData action, bool isSuccess = true)
    {
        var characterController                 = action.characterController;
        float totalTime                         = action.impactTime - ballController.TimeSinceTakeOff;
            
        // As in the player path, the toss uses the full impact time because the ball has not taken
        // off.
        if(IsGameInService() && currentContactCount == 0)
        {
            totalTime                           = action.impactTime;
        }

        float distance                          = ((action.standingPosition) - characterController.transform.position).magnitude;
        float movementTime                      = distance / characterController.OriginalMovementSpeed;

        if(isSuccess)
        {
            float animationHitTime              = animationManager.returnHitTimeByType(action.animationType);
            float lateral                       = AUTO_RUN_DISTANCE/characterController.OriginalMovementSpeed;

            float interpolationRatio            = 1f;
            float timeToRetrieve                = totalTime;
            float stopTime                      = 0f;

            // When running and hitting don't fit the available time, it is split proportionally
            // and the animation sped up. With a run of 0.5, a hit of 0.5 and 0.8 available, the
            // run gets 0.4, the animation 0.4 and interpolationRatio = 1.25; when they fit, speed
            // stays 1 and the sideways move takes the fixed auto-run time.
            if(movementTime + animationHitTime > totalTime)
            {
                
                // Interpolate
                float ratio                     = movementTime / (movementTime + animationHitTime);
                movementTime                    = ratio * totalTime;
                float remainingTime             = totalTime - movementTime;
                
                interpolationRatio              = animationHitTime/remainingTime;
                
                lateral                         = movementTime;
            }
            
            // The lock lasts until the hit frame plus the sped-up full animation after it.
            stopTime                                = totalTime - animationHitTime + animationManager.returnFasterTotalTime(action.animationType, interpolationRatio);

            ballController.SetProgressCap(action.impactTime);

            characterManager.SetPlayerActionPosition(characterController, action.standingPosition, action.animationForward, true, movementTime, lateral);
            characterManager.SetPlayerActionAnimation(action.animationType, characterController, timeToRetrieve, interpolationRatio, characterController.SetPlayerSlot);

            CollisionData collisionData                                 = null;
            
            if(action.isStrongAttack && characterActionDataCollection.GetCurveType(action.actionType) == CurveType.StrikeFast)
            {
                CheckAndExecuteNetBlock(characterController, timeToRetrieve - (animationHitTime / interpolationRatio), (animationHitTime / interpolationRatio), out collisionData);
            }
            
            // A successful AI action queues its contact exactly like a player action.
            controlPointQueue.Add(new ControlPointData(controlPointTally, characterController, action.actionRating, action.curveType, action.impactPoint, action.isStrongAttack, totalTime, collisionData));
            LockCharacter(characterController, stopTime);

            if(Debug.isDebugBuild)
            {
                Log($"Executing SUCCESSFUL AI action... controlPointTally={controlPointTally}");
            }
        }
        else
        {
            // A failed action queues no contact, so the ball is missed. A reachable one still
            // moves to its spot and plays its animation facing toward the ball's end point; an
            // unreachable one runs 80% of the way toward the end point at 70% speed.
            var forwardMovement = (ballController.EndPoint - characterController.transform.position) * 0.8f;
            if(action.isReachable)
            {
                characterManager.SetPlayerActionPosition(characterController, action.standingPosition, forwardMovement.normalized, true, 0f, totalTime * 0.5f);
                characterManager.SetPlayerActionAnimation(action.animationType, characterController, charSlot: characterController.SetPlayerSlot);
                
                LockCharacter(characterController, animationManager.returnTotalTimeByType(action.animationType));
            }
            else
            {
                Vector3 pos                         = characterController.transform.position + forwardMovement;
                float runTime                       = forwardMovement.magnitude/(characterController.OriginalMovementSpeed * 0.7f);

                characterManager.SetPlayerActionPosition(characterController, pos, forwardMovement.normalized, true, runTime, runTime);

                LockCharacter(characterController, runTime);
            }
            
            if(Debug.isDebugBuild)
            {
                Log($"Executing FAILED AI action... controlPointTally={controlPointTally}");
            }
        }
    }
    
    #region Utility Methods

    protected Vector3 GetServeTargetPosition(PlayerSlot player)
    {
        var tekong = characterManager.getCharacterController(CharacterRole.TEKONG, player);

        // World position of the TEKONG's serve-kick hit point, 0.01 below the animation value,
        // rotated into the TEKONG's facing.
        Vector3 localHitPoint = animationManager.returnHitPoint(AnimationsType.SERVE_TEKONG) - Vector3.up * 0.01f;
        Quaternion rotation = Quaternion.LookRotation(tekong.transform.forward);

        Vector3 result = tekong.transform.position + rotation * localHitPoint;

        return result;
    }

    protected bool IsLeft(Vector3 lhs, Vector3 rhs)
    {
        // Sign of the 2D cross product in the xz plane. With lhs = +z, rhs = -x gives 1 (true) and
        // rhs = +x gives -1 (false); collinear vectors give false.
        return ((lhs.x * rhs.z) - (rhs.x * lhs.z)) > 0f;
    }

    protected bool IsAITurn()
    {
        return turnOwner == PlayerSlot.PLAYER_2;
    }

    protected bool IsWithinRange(Vector3 source, Vector3 target, float distanceSqr)
    {
        // Compares squared horizontal distance, ignoring height.
        Vector3 sourceFlat = new Vector3(source.x, 0f, source.z);
        Vector3 targetFlat = new Vector3(target.x, 0f, target.z);

        return ((targetFlat - sourceFlat).sqrMagnitude <= distanceSqr);
    }

    protected bool IsWithinVision(Vector3 source, Vector3 target, Vector3 lookDirection, float angle)
    {
        Vector3 dist = target - source;
        dist.y = 0;

        float dotProd = Vector3.Dot(lookDirection, dist);
        // Compares the angle in radians; a zero-length direction gives NaN, which makes the result
        // false.
        float len = (lookDirection.magnitude * dist.magnitude);

        return Mathf.Abs(Mathf.Acos(dotProd/len)) <= angle;
    }

    protected bool IsWithinCourt(Vector3 point, PlayerSlot player)
    {
        bool isWithin = false;

        if (player == PlayerSlot.PLAYER_1)
        {
            // The net line is the grid's z. Player 1's half is z at or below it and player 2's at
            // or above it, so a point exactly on the line counts for both.
            isWithin = (point.z <= grid.Position.z);
        }
        else
        {
            isWithin = (point.z >= grid.Position.z);
        }

        return isWithin;
    }

    /// <summary>
    /// Try to execute a net block action (jump) by the opposing striker based on ball trajectory incoming
    /// </summary>
    /// <param name="shooter">Player shooting the speed ball</param>
    /// <param name="animationDelay">Estimated delay before the shot reaches the character</param>
    /// <param name="animationHitTime">The animation hit time</param>
    /// <param name="collisionData">Result block collision data</param>
    /// <returns>Whether a net block occurrence is valid</returns>
    protected bool CheckAndExecuteNetBlock(CharacterController shooter, float animationDelay, float animationHitTime, out CollisionData collisionData)
    {
        collisionData = null;
        
        CharacterController blocker = characterManager.getCharacterController(CharacterRole.STRIKER, Negate(shooter.SetPlayerSlot));
        
        var dist = (shooter.transform.position - blocker.transform.position).magnitude;
        // The opposing striker blocks only when it is less than 1.5 cell heights from the shooter.
        if(dist >= grid.CellHeight * AUTO_RUN_DISTANCE)
        {
            return false;
        }
        
        // Find block animation
        AnimationsType animationType        = AnimationsType.BACK_BLOCK_HIGH;

        // The block window is the shooter's hit time plus 0.2 s. A longer block animation is sped
        // up to fit, otherwise it waits the difference: with a window of 0.7, m = 0.9 gives ratio
        // ≈ 1.29, and m = 0.5 gives 0.2 s of lag.
        float n                             = animationHitTime;
        float k                             = 0.2f;
        float totalTime                     = n + k;
        
        float m                             = animationManager.returnHitTimeByType(animationType);

        float ratio                         = 1f;
        float lagTime                       = 0f;

        if(m >= totalTime)
        {
            ratio                           = m / totalTime;
        }
        else
        {
            lagTime                         = totalTime - m;
        }
        
        float defDist                       = Mathf.Abs(shooter.transform.position.x - blocker.transform.position.x);
        // A lateral offset of 1 unit or more switches from the back block to a side net block
        // toward the shooter.
        if(defDist >= 1f)
        {
            bool isLeft                     = IsLeft(GetForwardVectorToOppositeCourt(blocker.SetPlayerSlot), shooter.transform.position - blocker.transform.position);
            animationType                   = isLeft ? AnimationsType.NETBLOCK_LEFT : AnimationsType.NETBLOCK_RIGHT;
        }

        collisionData                       = ComputeCollisionData(blocker, animationType);
        // The blocker stays in place. Multiplying by animationForward.z flips its facing for the
        // back block, whose collision forward is reversed.
        characterManager.SetPlayerActionPosition(blocker, blocker.transform.position, GetForwardVectorToOppositeCourt(blocker.SetPlayerSlot) * collisionData.animationForward.z, true, 0f, Mathf.Min(AUTO_RUN_DISTANCE/blocker.OriginalMovementSpeed, animationDelay));
        characterManager.SetPlayerActionAnimation(animationType, blocker, animationDelay + lagTime + m / ratio, ratio, blocker.SetPlayerSlot);
        // Locked through the whole block plus the delay before it starts.
        LockCharacter(blocker, animationManager.returnTotalTimeByType(animationType) + animationDelay);

        return true;
    }

    protected CollisionData ComputeCollisionData(CharacterController character, AnimationsType animationType)
    {
        Vector3 finalPos                    = Vector3.zero;
        float handsWidth                    = 0f;
        float handsHeight                   = 0f;

        // The hit point is rotated into the blocker's court-facing frame before the rectangle is
        // placed.
        Vector3 animationForward            = GetForwardVectorToOppositeCourt(character.SetPlayerSlot);

        Quaternion rotation                 = Quaternion.LookRotation(animationForward, Vector3.up);

        Vector3 localPosition               = rotation * animationManager.returnHitPoint(animationType);
        Vector3 localForward                = Vector3.forward;

        if(animationType == AnimationsType.NETBLOCK_LEFT)
        {
            // Side blocks centre the rectangle at 0.55 of the rotated hit x and 0.85 of its
            // height, with a width of 1.2 × that x and full character height.
            finalPos                        = character.transform.position + new Vector3(localPosition.x * 0.55f, localPosition.y * 0.85f, localPosition.z);
            handsWidth                      = localPosition.x * 1.2f;
            handsHeight                     = CHARACTER_HEIGHT;
        }
        else if(animationType == AnimationsType.NETBLOCK_RIGHT)
        {
            finalPos                        = character.transform.position + new Vector3(localPosition.x * 0.55f, localPosition.y * 0.85f, localPosition.z);
            handsWidth                      = localPosition.x * 1.2f;
            handsHeight                     = CHARACTER_HEIGHT;
        }
        else
        {
            // The back block centres the rectangle 0.25 unit in front of the blocker, 0.75 unit
            // wide, and reverses the local forward.
            finalPos                        = character.transform.position + new Vector3(0f, localPosition.y * 0.85f, GetForwardVectorToOppositeCourt(character.SetPlayerSlot).z * (CHARACTER_WIDTH_SQR * 0.25f));
            handsWidth                      = (CHARACTER_WIDTH_SQR * 0.75f);
            handsHeight                     = CHARACTER_HEIGHT;
            
            localForward                    *= -1f;
        }

        return new CollisionData(character, localForward, finalPos, handsWidth, handsHeight);
    }

    protected bool WillCollide(int trajectoryID, CollisionData collisionData, out float time)
    {
        bool willCollide                                = false;
        time                                            = 0f;

        Vector3 startPoint                              = ballController.GetStartPoint(trajectoryID);
        Vector3 endPoint                                = ballController.GetEndPoint(trajectoryID);
        
        Vector3 startPointFlat                          = new Vector3(startPoint.x, 0f, startPoint.z);
        Vector3 centerFlat                              = new Vector3(collisionData.center.x, 0f, collisionData.center.z);

        // Works in the flat xz plane: A is the ball start, B the block centre, and the ball
        // crosses the block plane after blockDisplacement.
        Vector3 courtSide                               = endPoint - startPoint;
            courtSide.y                                 = 0f;
        Vector3 blockSide                               = centerFlat - startPointFlat;
        Vector3 oppositeSide                            = blockSide * -1f;

        float lengthAB                                  = blockSide.magnitude;

        Vector3 angleDir                                = Vector3.Cross(new Vector3(0f, 0f, courtSide.z), Vector3.up).normalized;

        if(IsLeft(courtSide, blockSide))
        {
            angleDir *= -1f;
        }

        // Law of sines on that triangle. For a ball flying along +z with the block 3 ahead, A = 0
        // and S = 90°, so the displacement is sin 90° × 3 / sin 90° = 3.
        float angleA                                    = Vector3.Angle(courtSide, blockSide) / 180f * Mathf.PI;
        float angleS                                    = Vector3.Angle(oppositeSide, angleDir)/ 180f * Mathf.PI;    
        
        float blockDisplacement                         = Mathf.Sin(angleS) * (lengthAB / Mathf.Sin(Mathf.PI - angleA - angleS));
        float blockTime                                 = ballController.GetTimeAtDisplacement(trajectoryID, blockDisplacement);

        // A crossing before take-off or after landing means no block.
        if (blockTime < 0 || blockTime > ballController.GetTimeOfFlight(trajectoryID))
        {
            return willCollide;
        }

        time                                            = blockTime;

        // Check if this path will lead to a blockage
        Vector3 ultimateTargetPoint                     = ballController.GetPositionAtTime(trajectoryID, blockTime, true);
        
        // The ball's position at that time must lie between the left and right edges and between
        // the top and bottom edges. Both tests use the corner order set in CollisionData.
        willCollide                                     = IsPointWithinLines(collisionData.corners[0], collisionData.corners[3], collisionData.corners[1], collisionData.corners[2], ultimateTargetPoint);
        willCollide                                     &= IsPointWithinLines(collisionData.corners[0], collisionData.corners[1], collisionData.corners[3], collisionData.corners[2], ultimateTargetPoint);
        
        Debug.DrawLine(collisionData.corners[0], collisionData.corners[1], Color.cyan, ballController.GetTimeOfFlight(trajectoryID));
        Debug.DrawLine(collisionData.corners[1], collisionData.corners[2], Color.cyan, ballController.GetTimeOfFlight(trajectoryID));
        Debug.DrawLine(collisionData.corners[2], collisionData.corners[3], Color.cyan, ballController.GetTimeOfFlight(trajectoryID));
        Debug.DrawLine(collisionData.corners[3], collisionData.corners[0], Color.cyan, ballController.GetTimeOfFlight(trajectoryID));
    
        return willCollide;
    }

    protected bool IsPointWithinLines(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1, Vector3 p)
    {
        // The point lies between the two lines when its cross products with them point in opposite
        // directions, which gives a negative dot product.
        var ap = (Vector3.Cross(p - a0, a1 - a0));
        var bd = (Vector3.Cross(p - b0, b1 - b0));
        return Vector3.Dot(ap, bd) < 0;
    }

    protected float GetDistanceToNet(Vector3 position)
    {
        // Reduces to the horizontal z distance to the grid's position.
        Vector3 netPoint = grid.Position;
        netPoint.x = position.x;

        return (Vector3.ProjectOnPlane(netPoint - position, Vector3.up).magnitude);
    }
    
    protected float ClosestDistance(Vector3 source, Vector3 dir, Vector3 point)
    {
        Vector2 start = new Vector2(source.x, source.z);
        Vector2 end = new Vector2(point.x, point.z);
        Vector2 trajection = new Vector2(dir.x, dir.z);

        Vector2 toPoint = end - start;

        // The projection of the point onto the ray is clamped at 0, so points behind the source
        // are measured to the source itself.
        float closestDistance = Mathf.Max(0, (toPoint.x * trajection.x + toPoint.y * trajection.y) / trajection.magnitude);

        Vector2 closest = start + closestDistance / trajection.magnitude * trajection;

        return (closest - end).magnitude;
    }
    
    protected void ComputeTeamAssistAI(PlayerSlot player)
    {
        CharacterController mainCharacter                  = characterManager.GetMainCharacter(player);

        // Runs only during a rally when the ball has just come over and is still untouched (count
        // 0).
        if(IsGameInService() || currentContactCount > 0)
        {
            return;
        }
        
        Log($"compute team assist AI!");
        
        var controllers = characterManager.getCharacterControllerList;
        
        float closestDist = float.MaxValue;
        CharacterController characterController = null;
        for(int i = 0; i < controllers.Count; ++i)
        {
            CharacterController character = controllers[i];

            if(character == mainCharacter || character.SetPlayerSlot != player || IsCharacterBusy(character))
            {
                continue;
            }

            // Finds the non-busy teammate, other than the main, nearest the ball's end point.
            float dist = (ballController.EndPoint - character.transform.position).magnitude;
            if(characterController == null || dist < closestDist)
            {
                characterController = character;
            }

            closestDist = Mathf.Min(closestDist, dist);
        }

        if(characterController == null)
        {
            return;
        }

        float mainDist = (ballController.EndPoint - mainCharacter.transform.position).magnitude;
        float distanceRatio = closestDist/mainDist;

        // The assistant moves at once if it is at most 0.7 of the main's distance, for example 2
        // against 4. Otherwise it stays put when the main is within 30% of the inner width or when
        // both approach from similar directions (dot ≥ 0.5, within 60°).
        if(distanceRatio > 0.7f)
        {
            var dir1 = (ballController.EndPoint - mainCharacter.transform.position).normalized;
            var dir2 = (ballController.EndPoint - characterController.transform.position).normalized;
            var dot = Vector3.Dot(dir1, dir2);

            if(mainDist <= 0.3f * grid.InnerWidth)
            {
                return;    
            }
            
            if(dot > 0f && dot >= 0.5f)
            {
                return;
            }
        }

        // Among reachable weak actions, the one with the latest impact time is chosen.
        var list = ComputeCharacterActionList(characterController, false).OrderByDescending(o => o.impactTime).Where(o => o.isReachable).ToList();
        if(list.Count > 0)
        {
            ActionData action = list[0];
            float totalTime                         = action.impactTime - ballController.TimeSinceTakeOff;
            float timeToRetrieve                    = totalTime;
            float stopTime                          = totalTime + animationManager.returnTotalTimeByType(action.animationType);
            
            // The run time is capped so the hit frame still arrives before impact.
            float movementTime                      = Mathf.Min(closestDist/characterController.OriginalMovementSpeed, totalTime - animationManager.returnHitTimeByType(action.animationType));
            float lateral                           = movementTime;

            ballController.SetProgressCap(action.impactTime);
            characterManager.SetPlayerActionPosition(characterController, action.standingPosition, action.animationForward, true, movementTime, lateral);
            characterManager.SetPlayerActionAnimation(action.animationType, characterController, timeToRetrieve, charSlot: characterController.SetPlayerSlot);
            
            controlPointQueue.Add(new ControlPointData(controlPointTally, characterController, action.actionRating, action.curveType, action.impactPoint, action.isStrongAttack, totalTime));
            LockCharacter(characterController, stopTime);

            ResetCurrentEndPoint(characterController, action.impactPoint, action.isStrongAttack);
        }
    }

    protected List<GameCommand> ComputeNextAICommands()
    {
        // Player 2's main becomes the non-busy character closest to where the ball will land.
        ReassignMainToClosestPlayer(ballController.EndPoint, PlayerSlot.PLAYER_2);
        
        CharacterController mainCharacter               = characterManager.GetMainCharacter(PlayerSlot.PLAYER_2);
        TeamManager tm0 = characterManager.getTeamManagerList[0];
        TeamManager tm1 = characterManager.getTeamManagerList[1];
        // Both teams' TEKONG, FEEDER and STRIKER transforms are passed in that order, along with
        // both mains' roles.
        Transform[] teammates0                          = new Transform[] { tm0.GetCharacter(CharacterRole.TEKONG).transform, tm0.GetCharacter(CharacterRole.FEEDER).transform, tm0.GetCharacter(CharacterRole.STRIKER).transform };
        Transform[] teammates1                          = new Transform[] { tm1.GetCharacter(CharacterRole.TEKONG).transform, tm1.GetCharacter(CharacterRole.FEEDER).transform, tm1.GetCharacter(CharacterRole.STRIKER).transform };
        bool isStrongAttack                             = teamOpponentAI.GetIsStrongAttack(currentGameState[turnOwner], currentContactCount, (int)tm1.GetMainCharacter.Role);

        // Populate possible actions of AI
        PopulateCharacterActionList(mainCharacter, isStrongAttack);
        
        var actionList = pendingCharacterActionTable[mainCharacter.SetPlayerSlot];
        List<GameCommand> gameCommandQueue              = new List<GameCommand>();
        gameCommandQueue = teamOpponentAI.ComputeBallDecision(currentGameState[turnOwner], teammates0, teammates1, currentEndPoint, (int)tm1.GetMainCharacter.Role, (int)tm0.GetMainCharacter.Role, currentContactCount, actionList);
        // Candidates are handed to the AI and then cleared; the chosen commands return as STRONG
        // or WEAK commands with ActionData.
        actionList.Clear();

        return gameCommandQueue;
    }

    protected void ComputeAI()
    {
        // The commands join the buffered queue that ProcessCharacterActionAndMovement reads.
        gameCommandQueue.AddRange(ComputeNextAICommands());
    }

    protected void ResetCurrentEndPoint(CharacterController character, Vector3 impactPoint, bool isStrongAttack)
    {
        // The default target with no stick input, measured from the impact point.
        currentEndPoint = GetBallDestination(character, GetForwardVectorToOppositeCourt(character.SetPlayerSlot), impactPoint, Vector2.zero, isStrongAttack);
    }

    #endregion
    
    protected void TriggerSlowMotion(float timeScale)
    {
        // The zoom sound plays only when time is not already slowed to 0.3 or below.
        if(Time.timeScale > 0.3f)
        {
            GameAudio.Instance.Play(SFX.CameraZoomIn);
        }
        
        Time.timeScale = timeScale;
    }
    
    protected void TriggerNormalMotion()
    {
        Time.timeScale = 1f;
    }
    
    private IEnumerator DelayedExecution(System.Action method, float delay)
    {
        // WaitForSeconds uses scaled time, so slow motion lengthens the delay.
        yield return new WaitForSeconds(delay);
        
        method.Invoke();
    }

    /// <summary>
    /// Blocking rectangle in the vertical plane z = zDepth. Corners run top-left, top-right,
    /// bottom-right, bottom-left by x and y, and WillCollide depends on that order.
    /// </summary>
    protected class CollisionData
    {
        public readonly CharacterController owner;
        public readonly Vector3 animationForward;
        public readonly float xMin, xMax;
        public readonly float yMin, yMax;
        public readonly float zDepth;
        public readonly Vector3 center;
        public readonly List<Vector3> corners;

        public CollisionData(CharacterController owner, Vector3 animationForward, Vector3 centerPoint, float width, float height)
        {
            this.owner          = owner;
            this.animationForward     = animationForward;

            center              = centerPoint;
            xMin                = centerPoint.x - width * 0.5f;
            xMax                = centerPoint.x + width * 0.5f;
            yMin                = centerPoint.y - height * 0.5f;
            yMax                = centerPoint.y + height * 0.5f;
            zDepth              = centerPoint.z;

            Vector3 p0          = new Vector3(xMin, yMax, zDepth);
            Vector3 p1          = new Vector3(xMax, yMax, zDepth);
            Vector3 p2          = new Vector3(xMax, yMin, zDepth);
            Vector3 p3          = new Vector3(xMin, yMin, zDepth);

            corners             = new List<Vector3>();
            corners.Add(p0);
            corners.Add(p1);
            corners.Add(p2);
            corners.Add(p3);
        }

        /// <summary>
        /// Builds the same rectangle from explicit bounds instead of a centre and size.
        /// </summary>
        public CollisionData(CharacterController owner, Vector3 animationForward, float xMin, float xMax, float yMin, float yMax, float zDepth)
        {
            this.owner  = owner;
            
            this.animationForward     = animationForward;

            this.xMin   = xMin;
            this.xMax   = xMax;
            this.yMin   = yMin;
            this.yMax   = yMax;

            this.zDepth = zDepth;

            Vector3 p0  = new Vector3(xMin, yMax, zDepth);
            Vector3 p1  = new Vector3(xMax, yMax, zDepth);
            Vector3 p2  = new Vector3(xMax, yMin, zDepth);
            Vector3 p3  = new Vector3(xMin, yMin, zDepth);

            corners     = new List<Vector3>();
            corners.Add(p0);
            corners.Add(p1);
            corners.Add(p2);
            corners.Add(p3);
        }
    }

    /// <summary>
    /// A contact scheduled for a future time, identified by the tally value it must match when it
    /// resolves.
    /// </summary>
    protected class ControlPointData
    {
        public readonly CharacterController Owner;
        public readonly ActionRating Rating;
        public readonly CurveType CurveType;
        public readonly Vector3 ContactPoint;

        public readonly bool IsDeflection;
        public readonly CollisionData CollisionData;
        public readonly int ID;
        private readonly float executionTime;
        private bool _isSwitchTurn;

        public ControlPointData(int id, CharacterController owner, ActionRating rating, CurveType curveType, Vector3 contactPoint, bool isSwitchTurn, float delay, CollisionData collisionData = null, bool isDeflection = false)
        {
            this.ID = id;
            this.Owner = owner;
            this.Rating = rating;
            this.CurveType = curveType;
            this.ContactPoint = contactPoint;
            this.IsDeflection = isDeflection;
            this.CollisionData = collisionData;
            // Uses scaled Time.time, so slow motion also stretches the wait before the contact.
            this.executionTime = Time.time + delay;
            this._isSwitchTurn = isSwitchTurn;
        }

        public bool IsTimeToExecute()
        {
            return Time.time >= executionTime;
        }

        /// <summary>
        /// The only mutable part, which lets a strong press turn a queued contact into a
        /// switch-turn shot.
        /// </summary>
        public bool IsSwitchTurn
        {
            get
            {
                return _isSwitchTurn;
            }
            set
            {
                _isSwitchTurn = value;
            }
        }

        public override string ToString()
        {
            return $"[ControlPointData: Side={Owner.SetPlayerSlot}, Role={Owner.Role}, ContactPoint={ContactPoint}, IsSwitchTurn={IsSwitchTurn}]";
        }
    }

    private void Log(string message)
    {
        // Logging happens only with verboseMode set.
        if(!verboseMode) return;
        
        Debug.Log($"[StandardRuntime] {message}");
    }
}
