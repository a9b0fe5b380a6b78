/*
 * Runs one in-game scene. On Start it loads the databases, builds the stadium, characters and
 * effects, then hands those components to a GameRuntime and subscribes to the runtime's start, end
 * and pause callbacks. Game, match and round flow passes back and forth between the two: the
 * runtime raises a callback, GameCore locks the stage and waits, then calls the runtime for the
 * next phase. The runtime is processed each frame only while the stage is unlocked and the pause
 * stack is empty. After the game ends, the ad, coin reward and result board steps are queued in
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Galretix.Framework.Util;

public class GameCore : MonoBehaviour
{
	/// <summary>
	/// Scene loads between interstitials. After an ad shows, adCounter resets to this value and
	/// each Start decrements it, so the next ad becomes eligible on the third later load (3 → 2 → 1
	/// → 0).
	/// </summary>
	private const int AD_SHOW_COUNT = 3;
	private const int BASE_COINS_PER_MATCH = 500;
	private const int ADDITIONAL_COINS_PER_MATCH = 500;
	private const int VIEW_VIDEO_REWARD_MULTIPLIER = 2;

	/// <summary>
	/// Pause-stack key for pauses raised here (the pause menu). It differs from runtime.name, so
	/// the two owners stay distinct entries.
	/// </summary>
	static string name = "GameCore";

	private void Log(string message)
	{
		if (!isVerbose) return;
		Debug.Log ("[GameCore] " + message);
	}

	#region SectionPlay

	// --------------------------------------
	// Serialize Private Fields
	// --------------------------------------

	// == Main Components ===================

	[SerializeField]
	private CharacterManager characterManager;
	[SerializeField]
	private AnimationManager animationManager;
	[SerializeField]
	private BallController ballController;
	[SerializeField]
	private GameCommandTranslator gameCommandTranslator;

	[SerializeField]
	private Grid grid;
	[SerializeField]
	private Indicator indicator;
	
	[SerializeField]
	private GameCameraManager gameCameraManager;
	[SerializeField]
	private InGameUIManager inGameUIManager;
	
	[SerializeField]
	private EffectManager effectManager;
	[SerializeField]
	private TeamOpponentAI teampOpponentAI;

	[SerializeField]
	private MatchRewardManager matchRewardManager;

	// --------------------------------------
	// Private Fields
	// --------------------------------------

	private GameRuntime runtime;
	/// <summary>
	/// Owner names in push order. Only the last entry may resume or receive input while paused, and
	/// the game is paused whenever the list is non-empty.
	/// </summary>
	private List<string> pauseStack;

	private bool isVerbose = false;
	/// <summary>
	/// Starts locked, so Update and commands do nothing until the first round's intro finishes.
	/// </summary>
	private bool isStageLocked = true;
	/// <summary>
	/// OnApplicationPause state from the previous call, used to detect a return from suspension.
	/// </summary>
	private bool isInSuspension;
    /// <summary>
    /// Pause owner at the moment the current mouse press began.
    /// </summary>
    private string lastInputPauseOwner; 
	private bool hasGameEnded;

	/// <summary>
	/// The first round skips the black-screen fade; each new match plays the logo animation.
	/// </summary>
	private bool isFirstRound = true;
	private bool isNewMatch = true;

	// --------------------------------------
	// Monobehaviours
	// --------------------------------------

	private static int adCounter = AD_SHOW_COUNT - 1;

	private void Awake()
	{
		pauseStack = new List<string>();
	}

	private void Start()
	{
		// The static counter survives scene reloads. The first game goes from 2 to 1, so no
		// interstitial is eligible after it.
		adCounter--;
		
		GridDebugger.IsDebugEnabled = false;
		TrajectoryDebugger.IsDebugEnabled = false;
		AudioManager.IsDebugEnabled = false;

		CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Dynamic);
		InitGame ();
		// StartGame waits until the end of this frame, after this frame's other Start calls have
		// run.
		ExecuteMethodAfterNextFrame (StartGame);
	}

	private void Update ()
	{
		// While paused, a click reaches the runtime only if the runtime was the top owner both at
		// press and at release. A click that closed another owner's pause does not leak into
		// gameplay.
		if(IsGamePaused)
		{
			if(Input.GetMouseButtonDown(0))
			{
				lastInputPauseOwner = PauseOwner;
			}
			if (Input.GetMouseButtonUp (0) && 
				IsPauseOwner (runtime.name) &&
				lastInputPauseOwner == runtime.name) 
			{
				runtime.OnAnyInput ();
			}
		}

		// Skipping Process also freezes GameSessionStatistics' clock, which advances only inside
		// Process.
		if(isStageLocked || IsGamePaused)
			return;
		
		runtime.Process ();
	}

	private void OnDestroy()
	{
		// Time.timeScale is global and persists across scene loads, so a pause left active when
		// the scene exits must not carry over.
		Time.timeScale = 1f;
	}

	// --------------------------------------
	// Private Methods
	// --------------------------------------

	/// <summary>
	/// Configures the Game Core according to
	/// with the global data.
	/// </summary>
	private void InitGame()
	{
		hasGameEnded = false;
		LockStage ();

		// Temporary component. Its data is read by the setup below, then cleared and the component
		// destroyed at the end of this method.
		DatabaseManager databaseManager = gameObject.AddComponent<DatabaseManager> ();
		databaseManager.LoadDatabase (DatabaseType.CharacterActionDatabase);
		databaseManager.LoadDatabase (DatabaseType.TeamDatabase);
		databaseManager.LoadDatabase (DatabaseType.StadiumDatabase);
		databaseManager.LoadDatabase (DatabaseType.EffectDatabase);

		// Tutorial mode overwrites the global game data with fixed teams, stadium and effect
		// packages before anything is built from it.
		if(GameDataManager.Instance.GameData.GamePlayMode == GamePlayMode.TUTORIAL) // set global to tutorial state.
		{
			StatisticsManager.Instance.LogTutorialEvent (true);

			GameDataManager.Instance.GameData.Team1 = databaseManager.TeamDatabase.GetTeamData ("T1");
			GameDataManager.Instance.GameData.Team2 = databaseManager.TeamDatabase.GetTeamData ("T2");
			GameDataManager.Instance.GameData.Stadium = databaseManager.StadiumDatabase.GetStadiumData ("S1");
			GameDataManager.Instance.GameData.EffectPackage1 = databaseManager.EffectDatabase.GetPackage ("E1");
			GameDataManager.Instance.GameData.EffectPackage2 = databaseManager.EffectDatabase.GetPackage (GameDataManager.Instance.GameData.Team2.EffectID);

			GameDataManager.Instance.GameData.GameRoundMode = GameDataManager.Instance.GameData.DefaultGameRoundMode;
		}
		// == Create The Arena ==========

		StaticBatchingUtility.Combine (Instantiate (GameDataManager.Instance.GameData.Stadium.StadiumPrefab));

		// == Create Characters =========

		characterManager.CreateGame
		(
			grid,
			ballController.Ball,
			GameDataManager.Instance.GameData.Team1,
			GameDataManager.Instance.GameData.Team2
		);
		
		effectManager.LoadEffectPackages
		(
			GameDataManager.Instance.GameData.EffectPackage1,
			ballController.Ball.transform,
			PlayerSlot.PLAYER_1
		);
		
		effectManager.LoadEffectPackages
		(
			GameDataManager.Instance.GameData.EffectPackage2,
			ballController.Ball.transform,
			PlayerSlot.PLAYER_2
		);

		// ==============================

		GameAudio.Instance.LoadResources();

		// == Main Logic ================

		runtime = GameRuntime.CreateStandardRuntime();

		// runtime.Init receives the CharacterActionDatabase here, before the ClearDatabase calls
		// below.
		runtime.Init
		(
			characterManager,
			animationManager,
			ballController,
			grid,
			indicator,
			gameCameraManager,
			inGameUIManager,
			effectManager,
			teampOpponentAI,
			databaseManager.CharacterActionDatabase
		);

		// These form the flow chain: runtime.StartGame raises the start-match callback, StartMatch
		// raises the start-round callback, and so on.
		runtime.RegisterOnStartMatchCallback(StartMatch);
		runtime.RegisterOnStartRoundCallback(StartRound);
		runtime.RegisterOnEndRoundCallback(EndRound);
		runtime.RegisterOnEndMatchCallback(EndMatch);
		runtime.RegisterOnEndGameCallback(EndGame);

		runtime.RegisterOnPauseCallback(Pause);
		runtime.RegisterOnResumeCallback(Resume);

		gameCommandTranslator.Init();
		gameCommandTranslator.OnGameCommand += HandleGameCommand;
		ballController.OnCollision += OnCollision;

		// ==============================

		databaseManager.ClearDatabase (DatabaseType.CharacterActionDatabase);
		databaseManager.ClearDatabase (DatabaseType.EffectDatabase);
		databaseManager.ClearDatabase (DatabaseType.TeamDatabase);
		databaseManager.ClearDatabase (DatabaseType.StadiumDatabase);

		// Removes the temporary component after its databases have been cleared.
		Destroy (databaseManager);
		
		// ==============================
		BackNavigation.Instance.RegisterEvent (OnTapPause); 
	}

	private void StartGame()
	{
		Log ("GAME STARTED!");
		runtime.StartGame ();
	}

	private void StartMatch()
	{
		Log ("MATCH STARTED!");
		// Makes the next round intro play the logo animation.
		isNewMatch = true;
		runtime.StartMatch ();
	}

	private void StartRound()
	{
		StartCoroutine(StartRoundSequence());
	}

	private IEnumerator StartRoundSequence()
	{
		// From the second round on, the screen fades to black, the runtime sets up the round
		// unseen, then the screen fades back in.
		float fadeDuration = 0.5f;
		if (!isFirstRound)
		{
			gameCameraManager.BlackScreenFadeIn (fadeDuration);
			yield return new WaitForSeconds (fadeDuration);

			// Runs while the screen is black, so any hitch is hidden.
			GC.Collect ();
		}

		// Waits for the runtime's whole round setup, including anything it yields.
		yield return StartCoroutine (runtime.StartRound ());

		if (!isFirstRound)
		{
			gameCameraManager.BlackScreenFadeOut (fadeDuration);
			yield return new WaitForSeconds (fadeDuration);
		}

		if(isNewMatch)
		{
			gameCameraManager.PlayLogoAnimation ();
			yield return new WaitForSeconds (1.5f);
		}

		GameAudio.Instance.Play (SFX.WhistleOnce, 0f, "InGame");

		Log ("ROUND STARTED!");
		// Only now do Update and commands reach the runtime, and the stage stays unlocked until
		// the next end callback.
		UnlockStage ();
        isNewMatch = false;
		isFirstRound = false;

		runtime.PostStartRound ();
	}

	private void HandleGameCommand(GameCommand command)
	{
		// Commands are dropped while locked. While paused, they reach the runtime only if the
		// runtime itself is the top pause owner. IsGamePaused guarantees the stack is non-empty
		// for the index below.
		if(isStageLocked)
			return;
		
		if(IsGamePaused)
		{
			int lastPauseStackId = pauseStack.Count - 1;
			if(pauseStack [lastPauseStackId].Equals (runtime.name))
			{
				runtime.HandleGameCommand (command);
			}
			return;
		}
		
		runtime.HandleGameCommand (command);
	}

	private void EndRound(PlayerSlot winner)
	{
		Log ("ROUND ENDED! Winner: " + winner);
		
		// Locking first stops processing and input during the 2-second gap before the next round.
		// The delay is scaled time, so it stalls while paused.
		LockStage ();
		
		ExecuteMethodAfterDelay(() =>
		                        {
									StartRound();
								}, 2f);
	}

	private void EndMatch(PlayerSlot winner)
	{
		Log ("MATCH ENDED! Winner: " + winner);
		
		LockStage ();
		
		ExecuteMethodAfterDelay(() =>
		                        {
									StartMatch();
								}, 2f);
	}

	private void EndGame(PlayerSlot winner)
	{
		Log ("GAME ENDED! Winner: " + winner);
		
		LockStage ();

		// PostEndGame waits 2.5 seconds of scaled time so the last round can finish visually.
		ExecuteMethodAfterDelay(() => PostEndGame(winner), 2.5f);
	}

	private void PostEndGame(PlayerSlot winner)
	{
		hasGameEnded = true;
		ResultBoard resultBoard = inGameUIManager.GetResultBoard ();
		// The board stays non-interactive until the last queued step turns it back on.
		resultBoard.SetInteractable (false);
		resultBoard.Show (winner == PlayerSlot.PLAYER_1);

		if(AdManager.Instance.HasCachedAd(AdType.Interstitial))
		{
			// EventQueueSystem.End is passed as the dismiss callback, so the queue moves on
			// whether or not the ad actually shows.
			EventQueueSystem.Instance.Enqueue (() => ShowAd(AdType.Interstitial, EventQueueSystem.Instance.End));
		}

		if(GameDataManager.Instance.GameData.GamePlayMode == GamePlayMode.GRAND)
		{
			bool isWin = winner == PlayerSlot.PLAYER_1;
			if(isWin) GameDataManager.Instance.GameData.GameWinCounts++;

			// GameRoundMode is passed as the match count for the reward formula.
			int rewardQuantity = ComputeRewardCoinCount(isWin, GameDataManager.Instance.GameData.GameRoundMode);
			matchRewardManager.ProvisionMatchReward(rewardQuantity);
			EventQueueSystem.Instance.Enqueue (() => 
			{ 
				// The rewarded-video option is offered only on a win and only when such an ad is
				// cached.
				matchRewardManager.Show
				(
					rewardQuantity, 
					isWin && AdManager.Instance.HasCachedAd(AdType.RewardedVideo),
					EventQueueSystem.Instance.End
				);
			});
			// Refreshes the coin bar after the reward panel has been handled.
			EventQueueSystem.Instance.Enqueue (() => CoinUISystem.Instance.SetCoinValue (RewardSystem.Instance.RealCoinsCount), true);
		}

		EventQueueSystem.Instance.Enqueue (resultBoard.DoFBIconBounce, true);
		EventQueueSystem.Instance.Enqueue (() => resultBoard.SetInteractable (true), true);
	}

	private void LockStage()
	{
		isStageLocked = true;
		gameCommandTranslator.InputEnabled = false;
	}

	private void UnlockStage()
	{
		isStageLocked = false;
		gameCommandTranslator.InputEnabled = true;
	}

	/// <summary>
	/// Substring match on the top entry. Returns false when nothing is paused.
	/// </summary>
	private bool IsPauseOwner(string name)
	{
		if(pauseStack.Count > 0)
			return pauseStack [pauseStack.Count - 1].Contains(name);
		return false;
	}

	private string PauseOwner
	{
		get
		{
			if(pauseStack.Count > 0)
				return pauseStack [pauseStack.Count - 1];
			return string.Empty;
		}
	}

	/// <summary>
	/// A caller already in the stack is not pushed again. Input stays enabled for runtime-owned
	/// pauses, because HandleGameCommand still forwards commands to the runtime when it owns the
	/// top of the stack.
	/// </summary>
	private void Pause(string callerName)
	{
		if(!pauseStack.Contains(callerName))
		{
			pauseStack.Add (callerName);
		}

		if(pauseStack.Count > 0)
		{
			Time.timeScale = 0f;
			gameCameraManager.IsTimeStop = true;

			if(callerName != runtime.name)
			{
				gameCommandTranslator.InputEnabled = false;
			}
		}
	}
	
	/// <summary>
	/// Only the top owner is popped. With stack [GameRuntime, GameCore], calling
	/// Resume("GameRuntime") leaves both entries in place. Time and input return only once the
	/// stack is empty.
	/// </summary>
	private void Resume(string callerName)
	{
		if (pauseStack.Count == 0)
			return;

		int lastPauseStackId = pauseStack.Count - 1;
		if(pauseStack [lastPauseStackId].Equals (callerName))
		{
			pauseStack.RemoveAt (lastPauseStackId);
		}

		if (pauseStack.Count == 0) 
		{
			Time.timeScale = 1f;
			gameCameraManager.IsTimeStop = false;
			
			gameCommandTranslator.InputEnabled = true;
		}
	}
	private void PauseInternal()
	{
		Pause (name);
	}

	private void ResumeInternal()
	{
		Resume (name);
	}

	private bool IsGamePaused
	{
		get
		{
			if (pauseStack.Count > 0)
				return true;
			return false;
		}
	}
	private void OnCollision(object sender, BallCollisionEventArgs e)
	{
		if(isStageLocked || IsGamePaused)
			return;

		runtime.OnCollision (e);
	}

	#endregion

	#region SectionBackend

	// --------------------------------------
	// Private Methods
	// --------------------------------------

	// == Timing Primitives =================

	private void ExecuteMethodAfterDelay(Action method, float delay)
	{
		StartCoroutine (DoExecuteMethodAfterDelay (method, delay));
	}

	private void ExecuteMethodAfterNextFrame(Action method)
	{
		StartCoroutine(DoExecuteMethodAfterNextFrame(method));
	}

	/// <summary>
	/// Polls Time.time, which follows Time.timeScale. The delay does not advance while the game is
	/// paused at timeScale 0.
	/// </summary>
	private IEnumerator DoExecuteMethodAfterDelay(Action method, float delay)
	{
		float t = Time.time;
		while (Time.time - t < delay) 
		{
			yield return null;
		}
		method ();
	}

	private IEnumerator DoExecuteMethodAfterNextFrame(Action method)
	{
		yield return new WaitForEndOfFrame();
		method ();
	}

	/// <summary>
	/// onDismissCallback runs exactly once on every path: either AdManager receives it when an
	/// interstitial is shown, or it is invoked directly.
	/// </summary>
	private void ShowAd(AdType type, Action onDismissCallback, float delay = 0)
	{
		if(adCounter <= 0)
		{
			if (AdManager.Instance.ShowInterstitial (onDismissCallback, delay))
			{
				adCounter = AD_SHOW_COUNT;
			}
			else
			{
				if(onDismissCallback != null)
				{
					onDismissCallback.Invoke ();
				}
			}
		}
		else
		{
			if(onDismissCallback != null)
			{
				onDismissCallback.Invoke ();
			}
		}
	}

	/// <summary>
	/// Example: a count of 3 gives 500 + 2 × 500 = 1500.
	/// </summary>
	private int ComputeRewardCoinCount(int matchCount)
	{
		return BASE_COINS_PER_MATCH + ((matchCount - 1) * ADDITIONAL_COINS_PER_MATCH);
	}

	public void SwitchCamera(GameCameraManager gameCameraManager)
	{
		// Updates this class's field as well, so later pauses set IsTimeStop on the same camera
		// manager the runtime uses.
		runtime.SwitchCamera (this.gameCameraManager = gameCameraManager);
	}

	public void OnTapPause()
	{
		// If GameCore already sat lower in the stack, nothing is pushed and it is not the top
		// owner, so no menu opens.
		PauseInternal ();

		if(IsPauseOwner(name)) 
		{
			BackNavigation.Instance.RemoveEvent ();
			// The back button now resumes instead of pausing again.
			BackNavigation.Instance.RegisterEvent (OnTapResume); 

			inGameUIManager.GetPauseMenu ().TransitionIn (OnTapResume,	OnTapGoToMainMenu);
		}
	}

	public void OnTapResume()
	{
		// Ignores taps when nothing is paused.
		if (!IsGamePaused)
			return;

		BackNavigation.Instance.RemoveEvent ();
		BackNavigation.Instance.RegisterEvent (OnTapPause); 
		
		inGameUIManager.GetPauseMenu ().TransitionOut ();

		// Pops only if GameCore is the top owner.
		ResumeInternal ();
	}

	public void OnTapGoToMainMenu()
	{
		MessageEvent messageEvent = MessageBox.ShowMessageYesNo
		(
			inGameUIManager.Canvas, "Confirm Quit", "Are you sure you want to quit the game?", 
			OnTapConfirmAbort,OnTapCancelAbort);
		// The back button cancels the quit prompt. OnTapCancelAbort removes this handler again.
		BackNavigation.Instance.RegisterEvent (() => OnTapCancelAbort (messageEvent)); 
	}

	private void OnTapConfirmAbort(MessageEvent e)
	{
		// Records the session as aborted before the main menu loads.
		runtime.AbortGame ();


		BackNavigation.Instance.RemoveEvent ();

		GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.TOUCH_TO_PLAY;
		LoadingManager.Instance.LoadLevel ("MainMenu");
	}

	private void OnTapCancelAbort(MessageEvent e)
	{
		MessageBox.Close (e);
		
		BackNavigation.Instance.RemoveEvent ();
	}

	/// <summary>
	/// Win example: a count of 3 gives 500 + 2 × 250 = 1000. Loss example: a count of 3 gives 100 +
	/// 2 × 25 = 150. A count of 1 gives 500 or 100.
	/// </summary>
	private int ComputeRewardCoinCount(bool isWin, int matchCount)
	{
		if(isWin)
		{
			return BASE_COINS_PER_MATCH + ((matchCount - 1) * (ADDITIONAL_COINS_PER_MATCH / 2));
		}
		else
		{
			return (BASE_COINS_PER_MATCH / 5) + ((matchCount - 1) * 5 * 5);
		}
    }

	/// <summary>
	/// When the app returns from suspension during an unfinished game, the pause menu opens
	/// automatically.
	/// </summary>
	private void OnApplicationPause(bool state)
	{
		if(!state)
		{
			if(isInSuspension && !hasGameEnded)
			{
				OnTapPause ();
			}
		}
		isInSuspension = state;
	}

	#endregion
}
