// The inventory's team tab; team previews are drawn at 0.625.
public class TeamGallery : EffectGallery {
	protected override ItemType Type { get { return ItemType.TeamItem; } }

	protected override float PreviewScale { get { return 0.625f; } }
}
