// The inventory's stadium tab.
public class StadiumGallery : ItemGallery {
	protected override ItemType Type { get { return ItemType.StadiumItem; } }
}
