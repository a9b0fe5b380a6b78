// Static (pinned, as the menus say) and Visible (as CoinUISystem tests) are one state.
public enum CoinBarVisibilityState
{
	Dynamic,
	Visible,
	Static = Visible
}
