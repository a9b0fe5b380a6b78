// Sound names: AudioData keys them as "<enum type>.<name>".
public enum BGM
{
	/// <summary>
	/// By the header's rule this one is keyed "BGM.MainMenu".
	/// </summary>
	MainMenu,
	InGame
}

public enum SFX
{
	/// <summary>
	/// Keyed "SFX.KickStrong"; renaming a member changes its key.
	/// </summary>
	KickStrong,
	KickWeak,
	ImpactBallGround,
	CameraZoomIn,
	WhistleOnce,
	BallThrow,
	CrowdCheerPositive,
	CrowdCheerNegative,
	CrowdCheerAmbient
}

public enum UISoundEffect
{
	BACK_BUTTON,
	GAME_ENTER,
	SOFT_BUTTON,
	STADIUM_SCELECT,
	TOUCH_PLAY,
	SLOT_MECHINE_DOWN,
	SLOT_MECHINE_UP,
	SLOTMACHINE_ROLL,
	SLOTMACHINE_FAILED,
	SLOTMACHINE_GETCOINS,
	UNLOCK_ONEPIECE,
	UNLOCK_FULLPIECES
}
