// Also the index into GameProgress' per-type lists.
public enum ItemType
{
	TeamItem = 0,
	StadiumItem = 1,
	EffectItem = 2,
	CoinItem = 3,
	Character = TeamItem
}
