/// <summary>
/// Play modes; GRAND is an alias that shares INGAME's value.
/// </summary>
public enum GamePlayMode
{
	SINGLE_PLAY,
	TUTORIAL,
	INGAME,
	GRAND = INGAME
}
