public enum AnimationStateType
{
	NORMAL_STATE,
	INIT_STATE,
	START_STATE,
	HIT_STATE,
	END_STATE
}

/// <summary>
/// Ordered from best to worst, so a lower value means a better stance.
/// </summary>
public enum StandPositionType
{
	BEST_POSITION,
	NORMAL_POSITION,
	BAD_POSITION
}

// Kind of an Animator parameter (GeneralAnimation).
public enum ValueType
{
	NO_VALUE,
	FLOAT,
	INTEGER,
	BOOLEAN
}
