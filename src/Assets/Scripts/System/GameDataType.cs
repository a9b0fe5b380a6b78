/// <summary>
/// Selects which saved data a call handles, as in GameDataManager.Save(GAME_PROGRESS).
/// </summary>
public enum GameDataType
{
	GAME_CONFIG,
	GAME_PROGRESS
}
