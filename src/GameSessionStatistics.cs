/*
 * Times a game session, its matches and its rounds against its own clock. That clock advances by
 * Time.deltaTime only when Update is called, so durations count those frames rather than wall
 * time. Each End method runs once per start, guarded by its ended flag, and first closes any
 * still-open inner level with the same winner. Each logs a duration and a victory or defeat result
 * to StatisticsManager. Per-action counters keyed by name are kept as well.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSessionStatistics
{
	// A reminder, this is called by GameRuntime.cs

	private float sessionStartTime, sessionCurrentTime, sessionEndTime;
	private float matchStartTime, matchEndTime;
	private float roundStartTime, roundEndTime;

	private bool hasSessionStarted, hasSessionEnded;
	private bool hasMatchStarted, hasMatchEnded;
	private bool hasRoundStarted, hasRoundEnded;

	/// <summary>
	/// Remains PLAYER_1 until EndSession(winner) sets it. The abort overload leaves it unchanged.
	/// </summary>
	private PlayerSlot sessionWinner = PlayerSlot.PLAYER_1;

	private Dictionary<string, int> actionsCounter = new Dictionary<string, int> ();

	public GameSessionStatistics()
	{

	}

	/// <summary>
	/// Before the session ends, this returns the running clock. Afterwards it returns end minus
	/// start.
	/// </summary>
	public float SessionEndTime
	{
		get 
		{ 
			if (!hasSessionEnded)
				return SessionCurrentTime;
			return sessionEndTime - sessionStartTime; 
		}
	}

	public float SessionCurrentTime
	{
		get { return sessionCurrentTime; }
	}

    public PlayerSlot SessionWinner
    {
        get { return sessionWinner; }
    }

    public bool HasSessionEnded
    {
        get { return hasSessionEnded; }
    }

	public void StartSession()
	{
		hasSessionStarted = true;
		hasSessionEnded = false;
		sessionStartTime = sessionCurrentTime;
	}

	public void EndSession(PlayerSlot winner)
	{
		if (hasSessionEnded)
			return;

		// Ending the session can cascade: an open match ends, and through EndMatch an open round
		// ends, each logging its own events.
		if (hasMatchStarted && !hasMatchEnded)
			EndMatch (winner);

		hasSessionEnded = true;
		sessionEndTime = sessionCurrentTime;
		sessionWinner = winner;

		StatisticsManager.Instance.LogInGameEvent (AnalyticsGameFlowEvent.Game, (sessionEndTime - sessionStartTime));
		StatisticsManager.Instance.LogInGameEvent (AnalyticsGameFlowEvent.Game, winner == PlayerSlot.PLAYER_1 ? AnalyticsGameResult.Victory : AnalyticsGameResult.Defeat);
	}

	/// <summary>
	/// Abort path: logs the duration and an Abort result without closing the match or round or
	/// setting a winner.
	/// </summary>
	public void EndSession()
	{
		if (hasSessionEnded)
			return;

		hasSessionEnded = true;
		sessionEndTime = sessionCurrentTime;

		StatisticsManager.Instance.LogInGameEvent (AnalyticsGameFlowEvent.Game, (sessionEndTime - sessionStartTime));
		StatisticsManager.Instance.LogInGameEvent (AnalyticsGameFlowEvent.Game, AnalyticsGameResult.Abort);
	}

	public void StartRound()
	{
		hasRoundStarted = true;
		hasRoundEnded = false;
		roundStartTime = sessionCurrentTime;
	}

	public void EndRound(PlayerSlot winner)
	{
		if (hasRoundEnded)
			return;

		hasRoundEnded = true;
		roundEndTime = sessionCurrentTime;

		StatisticsManager.Instance.LogInGameEvent (AnalyticsGameFlowEvent.Round, (roundEndTime - roundStartTime));
		StatisticsManager.Instance.LogInGameEvent (AnalyticsGameFlowEvent.Round, winner == PlayerSlot.PLAYER_1 ? AnalyticsGameResult.Victory : AnalyticsGameResult.Defeat);
	}

	public void StartMatch()
	{
		hasMatchStarted = true;
		hasMatchEnded = false;
		matchStartTime = sessionCurrentTime;
	}

	public void EndMatch(PlayerSlot winner)
	{
		if (hasMatchEnded)
			return;

		if (hasRoundStarted && !hasRoundEnded)
			EndRound (winner);
		
		hasMatchEnded = true;
		matchEndTime = sessionCurrentTime;

		StatisticsManager.Instance.LogInGameEvent (AnalyticsGameFlowEvent.Match, (matchEndTime - matchStartTime));
		StatisticsManager.Instance.LogInGameEvent (AnalyticsGameFlowEvent.Match, winner == PlayerSlot.PLAYER_1 ? AnalyticsGameResult.Victory : AnalyticsGameResult.Defeat);
	}

	public int GetActionCount(string actionName)
	{
		// Reading an unknown action also registers it with a count of zero.
		if (!actionsCounter.ContainsKey (actionName))
			actionsCounter.Add (actionName, 0);
		return actionsCounter [actionName];
	}

	public void IncrementActionCount(string actionName)
	{
		if (!actionsCounter.ContainsKey (actionName))
			actionsCounter.Add (actionName, 0);
		actionsCounter [actionName]++;
	}

	public void Update()
	{
		// Accumulates scaled delta time and is driven by GameRuntime.Process.
		sessionCurrentTime += Time.deltaTime;
	}
}
