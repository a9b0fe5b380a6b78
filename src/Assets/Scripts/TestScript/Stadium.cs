// The stadium prefabs StadiumSwitcher loads: Prefabs/Stadiums/env_stadium_<name> (names as in StadiumDatabase).
public enum Stadium
{
	/// <summary>
	/// These names are part of the prefab path, so renaming a value changes which prefab is loaded.
	/// </summary>
	Malaysia,
	Thailand,
	Korea
}
