// The two sides of the court.
public enum PlayerSlot
{
	PLAYER_1 = 1,
	PLAYER_2 = 2
}
