/*
 * Base class for game rules driven by GameCore. Init hands over the scene components once,
 * HandleGameCommand forwards commands to the derived class, and Process runs one step per
 * processed frame. In each step, buffered collision data takes priority over ProcessInternal, and
 * both commands and collision data are cleared afterwards. Each lifecycle entry point records a
 * GameSessionStatistics step, calls the derived hook, then raises a callback that GameCore
 * subscribes to, so StartGame leads to StartMatch and then to round start. Pause and resume
 * requests pass name as the owner key for GameCore's pause stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class GameRuntime
{
	// == GameRuntime ========================================================
	// Think of this class as a blank set of behaviours to be plugged into
	// GameCore.
	// Override HandleGameCommandInternal() to take in commands.
	//
	// Then, override ProcessInternal() and OnCollisionInternal(). When
	// collision data is present, the latter runs instead of the former.
	// One of them runs per processed frame.
	// =======================================================================

	protected abstract void InitGUI();
	protected abstract void InitInternal();
	protected abstract void ProcessInternal();

	protected abstract void HandleGameCommandInternal(GameCommand gameCommand);

	protected abstract void StartGameInternal();

	protected abstract void StartMatchInternal();

	protected abstract IEnumerable StartRoundInternal();

	protected abstract void EndRoundInternal(PlayerSlot winner);
	
	protected abstract void EndMatchInternal(PlayerSlot winner);

	protected abstract void EndGameInternal (PlayerSlot winner);

	protected abstract void OnCollisionInternal(BallCollisionEventArgs e);

	// --------------------------------------

	public string name = "GameRuntime";
	protected string ID = string.Empty;

	private PlayerCallback onEndRound;
	private PlayerCallback onEndMatch;
	private PlayerCallback onEndGame;

	private VoidCallback onStartRound;
	private VoidCallback onStartMatch;

	private StringCallback onPause;
	private StringCallback onResume;
	
	/// <summary>
	/// Guards Init against running twice.
	/// </summary>
	private bool init = false;

	// --------------------------------------

	protected GameRuntime (string ID = "")
	{
		this.ID = ID;
		gameCommandQueue = new List<GameCommand>();
		gameStatistics = new GameSessionStatistics ();
	}

	protected GameObject UIContainer;

	protected List<GameCommand> gameCommandQueue;
	/// <summary>
	/// Holds the latest collision until the next Process or StartRound clears it.
	/// </summary>
	protected BallCollisionEventArgs ballCollisionData;

	protected CharacterManager characterManager;
	protected AnimationManager animationManager;
	protected BallController ballController;

	protected Grid grid;
	protected Indicator indicator;

	protected GameCameraManager gameCameraManager;
	protected InGameUIManager inGameUIManager;
	
	protected EffectManager effectManager;
	protected TeamOpponentAI teamOpponentAI;

	protected CharacterActionDataCollection characterActionDataCollection;

	protected readonly GameSessionStatistics gameStatistics;

	/// <summary>
	/// Local flag only. GameCore keeps its own pause stack separately.
	/// </summary>
	private bool isPaused;

	public virtual void OnAnyInput()
	{
		
	}

	public virtual void PostStartRound()
	{
		
	}

	public void OnCollision(BallCollisionEventArgs e)
	{
		// Only buffers the collision. A second collision in the same frame overwrites the first,
		// and the buffered one is handled in the next Process.
		ballCollisionData = e;
	}

	protected void LogAction(string actionName)
	{
		gameStatistics.IncrementActionCount(actionName);
	}

	protected bool IsPaused
	{
		get { return isPaused; }
	}

	protected void InvokeStartRound()
	{
		if (onStartRound != null)
		{
			onStartRound ();
		}
	}

	protected void InvokeEndRound(PlayerSlot winner)
	{
		// Statistics are recorded before the callback, because GameCore's handler locks the stage
		// and schedules the next round.
		gameStatistics.EndRound (winner);
		if (onEndRound != null)
		{
			onEndRound (winner);
		}
	}

	protected void InvokeStartMatch()
	{
		if (onStartMatch != null)
		{
			onStartMatch ();
		}
	}

	protected void InvokeEndMatch(PlayerSlot winner)
	{
		gameStatistics.EndMatch (winner);
		if (onEndMatch != null)
		{
			onEndMatch (winner);
		}
	}

	protected void InvokeEndGame(PlayerSlot winner)
	{
		// Order matters: statistics close the session, the derived PostEndGame hook runs, and only
		// then does GameCore begin its end-game sequence.
		gameStatistics.EndSession (winner);
		
		PostEndGame ();

		if (onEndGame != null)
		{
			onEndGame (winner);
		}
	}

	protected void InvokePause()
	{
		isPaused = true;
		if(onPause != null)
		{
			// GameCore compares pause owners against this name, so name must stay the same between
			// a pause and its resume.
			onPause (name);
		}
	}
	
	protected void InvokeResume()
	{
		isPaused = false;
		if(onResume != null)
		{
			onResume (name);
		}
	}

	protected void DisposeGameCommands()
	{
		gameCommandQueue.Clear ();
	}

	protected void DisposeCollisionData()
	{
		ballCollisionData = null;
	}

	protected virtual void PostEndGame()
	{
		
	}

	//////////////////////////////// Callback Subscription ////////////////////////////////

	public void RegisterOnEndRoundCallback(PlayerCallback callback)
	{
		// Multicast: each registration adds one more invocation, and Deregister removes one.
		onEndRound += callback; 
	}

	public void DeregisterOnEndRoundCallback(PlayerCallback callback)
	{
		onEndRound -= callback;
	}

	public void RegisterOnEndMatchCallback(PlayerCallback callback)
	{
		onEndMatch += callback;
	}

	public void DeregisterOnEndMatchCallback(PlayerCallback callback)
	{
		onEndMatch -= callback;
	}
	
	public void RegisterOnEndGameCallback(PlayerCallback callback)
	{
		onEndGame += callback;
	}
	
	public void DeregisterOnEndGameCallback(PlayerCallback callback)
	{
		onEndGame -= callback;
	}

	public void RegisterOnStartRoundCallback(VoidCallback callback)
	{
		onStartRound += callback;
	}
	
	public void DeregisterOnStartRoundCallback(VoidCallback callback)
	{
		onStartRound -= callback;
	}
	
	public void RegisterOnStartMatchCallback(VoidCallback callback)
	{
		onStartMatch += callback;
	}
	
	public void DeregisterOnStartMatchCallback(VoidCallback callback)
	{
		onStartMatch -= callback;
	}

	public void RegisterOnPauseCallback(StringCallback callback)
	{
		onPause += callback;
	}
	
	public void DeregisterOnPauseCallback(StringCallback callback)
	{
		onPause -= callback;
	}

	public void RegisterOnResumeCallback(StringCallback callback)
	{
		onResume += callback;
	}
	
	public void DeregisterOnResumeCallback(StringCallback callback)
	{
		onResume -= callback;
	}

	#region SectionPlay

	// --------------------------------------
	// Public Methods
	// --------------------------------------

	/// <summary>
	/// It will take in all the object systems
	/// and allows the derived class to refer
	/// to those systems.
	/// </summary>
	public void Init
	(
		CharacterManager characterManager,
		AnimationManager animationManager,
		BallController ballController,

		Grid grid,
		Indicator indicator,

		GameCameraManager gameCameraManager,
		InGameUIManager inGameUIManager,

		EffectManager effectManager,
		TeamOpponentAI teamOpponentAI,
		
		CharacterActionDataCollection characterActionDataCollection
	)
	{
		// Later calls return without touching the stored references.
		if(init)
			return;

		UIContainer = new UnityEngine.GameObject ("_UIContainer");

		this.characterManager = characterManager;
		this.animationManager = animationManager;
		this.ballController = ballController;

		this.grid = grid;
		this.indicator = indicator;
		
		this.gameCameraManager = gameCameraManager;
		this.inGameUIManager = inGameUIManager;
		
		this.effectManager = effectManager;
		this.teamOpponentAI = teamOpponentAI;

		this.characterActionDataCollection = characterActionDataCollection;

		// Both hooks run after every reference above is set, with InitInternal before InitGUI.
		InitInternal();
		InitGUI ();

		init = true;
	}

	public void HandleGameCommand(GameCommand gameCommand)
	{
		HandleGameCommandInternal (gameCommand);
	}

	public void Process()
	{
		// The statistics clock advances only on frames where GameCore calls Process.
		gameStatistics.Update ();

		if (ballCollisionData != null)
		{
			OnCollisionInternal (ballCollisionData);
		}
		else
		{
			ProcessInternal ();
		}
		// Both commands and collision data live for one processed frame at most.
		ClearCache ();
	}

	public void StartGame()
	{
		gameStatistics.StartSession ();
		StartGameInternal ();

		// This reaches GameCore.StartMatch, which calls StartMatch below.
		InvokeStartMatch ();
	}

	public void StartMatch()
	{
		gameStatistics.StartMatch ();
		StartMatchInternal ();

		InvokeStartRound ();
	}

	public IEnumerator StartRound()
	{ 
		gameStatistics.StartRound ();
		// Drops commands and collisions left over from the previous round.
		ClearCache ();

		// Re-yields each value from the derived iterator, so GameCore can run it as a coroutine
		// with WaitForSeconds and similar values still working.
		foreach(object o in StartRoundInternal ())
		{
			yield return o;
		}
	}

	public void AbortGame()
	{
		// The overload with no winner logs the session as aborted.
		gameStatistics.EndSession ();
	}

	private void ClearCache()
	{
		DisposeGameCommands ();
		DisposeCollisionData ();
	}

	#endregion

	// --------------------------------------

	public static GameRuntime CreateStandardRuntime()
	{
		return new StandardRuntime ();
	}

	public void SwitchCamera(GameCameraManager gameCameraManager)
	{
		this.gameCameraManager = gameCameraManager;
	}
}
