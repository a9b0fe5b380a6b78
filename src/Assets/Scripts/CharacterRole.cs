// Order tekong, feeder, striker: the AI receives (int)Role.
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
