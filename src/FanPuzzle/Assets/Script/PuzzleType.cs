// Which gallery a puzzle comes from (InventorySelection tabs, GallerySelection preview scale).
public enum PuzzleType
{
	/// <summary>
	/// TEAM previews are drawn at 0.625 scale, while the other types use 1.
	/// </summary>
	TEAM,
	STADIUM,
	EFFECT
}
