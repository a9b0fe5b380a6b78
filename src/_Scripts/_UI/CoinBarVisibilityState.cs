/// <summary>
/// Static is another name for Visible, so the two compare equal; Dynamic, 0, is the default.
/// </summary>
public enum CoinBarVisibilityState
{
	Dynamic,
	Visible,
	Static = Visible
}
