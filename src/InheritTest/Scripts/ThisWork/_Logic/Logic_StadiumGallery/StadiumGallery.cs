// The inventory's stadium tab.
public class StadiumGallery : EffectGallery {
	protected override ItemType Type { get { return ItemType.StadiumItem; } }
}
