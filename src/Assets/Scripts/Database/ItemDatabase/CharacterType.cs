// Index of each character in a team's character list.
public enum CharacterType
{
	Tekong,
	Feeder,
	Striker
}
