/// <summary>
/// Contract for a database that loads its data in one parameterless call.
/// </summary>
public interface IDatabase
{
	void LoadDatabase();
}
