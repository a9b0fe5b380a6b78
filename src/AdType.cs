/// <summary>
/// Ad kinds; RewardedVideo uses the rewarded placement, anything else the interstitial one.
/// </summary>
public enum AdType
{
	Interstitial,
	RewardedVideo
}
