/// <summary>
/// Role values index each team's transforms in tekong, feeder, striker order.
/// </summary>
public enum CharacterRole
{
	TEKONG,
	FEEDER,
	STRIKER
}

public enum MovementType
{
	NONE,
	FORWARD,
	FACING,
	SIDE_STEP
}
