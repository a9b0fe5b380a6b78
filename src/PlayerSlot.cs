// The two sides of the court; the numbers matter (StandardRuntime casts 1 and 2 to PlayerSlot).
public enum PlayerSlot
{
	PLAYER_1 = 1,
	PLAYER_2 = 2
}
