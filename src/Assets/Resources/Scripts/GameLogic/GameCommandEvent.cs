/// <summary>
/// Command kinds and issuers; the AI sends BALL, then STRONG or WEAK.
/// </summary>
public enum GameCommandEvent
{
	MOVE,
	BALL,
	STRONG,
	WEAK
}

public enum PlayerType
{
	HUMAN,
	AI
}
