// A normal match is started as INGAME and rewarded as GRAND: one mode.
public enum GamePlayMode
{
	SINGLE_PLAY,
	TUTORIAL,
	INGAME,
	GRAND = INGAME
}
