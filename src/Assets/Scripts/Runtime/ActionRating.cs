/// <summary>
/// BallController scatters Good, Fair and Bad; Perfect and Godly aim true.
/// </summary>
public enum ActionRating
{
	Perfect,
	Good,
	Fair,
	Bad,
	Godly
}
