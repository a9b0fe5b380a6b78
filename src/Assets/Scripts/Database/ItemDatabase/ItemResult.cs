// What a draw or a bought piece did to an item (ItemData.Result, set by UnlockSystem).
public enum ItemResult
{
	InProgress,
	Completed,
	Failed
}
