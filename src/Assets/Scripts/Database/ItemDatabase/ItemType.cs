// Also the index into GameProgress' per-type lists. Character is PuzzleAnima's name for TeamItem.
public enum ItemType
{
	TeamItem = 0,
	StadiumItem = 1,
	EffectItem = 2,
	CoinItem = 3,
	Character = TeamItem
}
