/// <summary>
/// Lists four effect kinds; NONE comes first, so it is the default value, 0.
/// </summary>
public enum EffectType
{
	NONE,
	HIT,
	BALL_TRAIL,
	GROUND_IMPACT
}
