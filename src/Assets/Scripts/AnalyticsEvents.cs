// Event names that StatisticsManager logs (their names are printed).
public enum AnalyticsGameFlowEvent
{
	Game,
	Match,
	Round
}

public enum AnalyticsGameResult
{
	/// <summary>
	/// Session data keeps aborted games apart from wins and losses, as TotalGameAbortCount.
	/// </summary>
	Win,
	Lose,
	Abort,
	/// <summary>
	/// Victory and Defeat are aliases with the same values as Win and Lose, so each pair compares
	/// equal.
	/// </summary>
	Victory = Win,
	Defeat = Lose
}

public enum AnalyticsGameplayEvent
{
	Serve,
	FirstRetrieve,
	Pass,
	NetBlock,
	Shoot
}

public enum AnalyticsSpikeEvent
{
	RollSpike,
	Sunback,
	SunbackHigh,
	RoundHouse,
	ReverseKick,
	SpinReverse,
	FrontFlip
}

public enum AnalyticsMenuEvent
{
	CharacterSelection,
	StadiumSelection,
	BallEffectSelection,
	GameRoundModeSelection,
	LuckyDraw,
	InventorySelection,
	InventorySelectedItem
}

public enum AnalyticsConfigEvent
{
	BGM,
	SFX
}

public enum AnalyticsInventoryPurchaseEvent
{
	Piece,
	Remaining,
	All
}
