/*
 * Builds game data tables on demand and keeps one instance of each, exposing them through
 * properties that log an error while still unloaded. Most tables are components added to this
 * manager's own GameObject, while the tutorial and character action tables are plain objects.
 * Loading resolves dependencies first: the team table needs the character and flag tables, the
 * stadium table needs the flag table, and the item table loads team, stadium and effect before it
 * is built. Clearing destroys components, and the shared flag table is destroyed only once neither
 * the team nor the stadium table remains.
 */
using UnityEngine;

/// <summary>
/// Lists only the tables callers can request; the flag and character tables are loaded as
/// dependencies, not by type.
/// </summary>
public enum DatabaseType {TeamDatabase, StadiumDatabase, EffectDatabase, TutorialDatabase, CharacterActionDatabase, ItemDatabase};

public class DatabaseManager : MonoBehaviour {

	private FlagDatabase flagDatabase;

	private CharacterDatabase characterDatabase;
	private TeamDatabase teamDatabase;

	private StadiumDatabase stadiumDatabase;

	private EffectDatabase effectDatabase;

	private TutorialDataCollection tutorialDatabase;
	
	private CharacterActionDataCollection characterActionDatabase;

	private ItemDatabase itemDatabase;

	/// <summary>
	/// Each getter still returns the field after logging, so a caller reading before loading gets
	/// null.
	/// </summary>
	public FlagDatabase FlagDatabase 
	{
		get
		{
			if(flagDatabase == null)
			{
				Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
			}
			return flagDatabase;
		}
	}

	public CharacterDatabase CharacterDatabase
	{
		get
		{
			if(characterDatabase == null)
			{
				Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
			}
			return characterDatabase;
		}
	}

	public TeamDatabase TeamDatabase 
	{
		get
		{
			if(teamDatabase == null)
			{
				Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
			}
			return teamDatabase;
		}
	}

	public StadiumDatabase StadiumDatabase
	{
		get
		{
			if(stadiumDatabase == null)
			{
				Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
			}
			return stadiumDatabase;
		}
	}

	public EffectDatabase EffectDatabase
	{
		get
		{
			if(effectDatabase == null)
			{
				Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
			}
			return effectDatabase;
		}
	}

	public TutorialDataCollection TutorialDatabase
	{
		get
		{
			if(tutorialDatabase == null)
			{
				Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
			}
			return tutorialDatabase;
		}
	}
	
	public CharacterActionDataCollection CharacterActionDatabase
	{
		get
		{
			if(characterActionDatabase == null)
			{
				Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
			}
			return characterActionDatabase;
		}
	}

	public ItemDatabase ItemDatabase
	{
		get
		{
			if(itemDatabase == null)
			{
				Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
			}
			return itemDatabase;
		}
	}

	/* Load flag database when required */
	private void LoadFlagDatabase()
	{
		// Adding the component to an active GameObject runs its Awake, which fills the flag table,
		// so no Init call follows.
		if(flagDatabase == null)
		{
			flagDatabase = gameObject.AddComponent<FlagDatabase>();
		}
	}

	/* Load character and team database */
	private void LoadTeamDatabase()
	{
		LoadFlagDatabase();

		if(characterDatabase == null)
		{
			characterDatabase = gameObject.AddComponent<CharacterDatabase>();
		}

		// Init receives the character and flag tables loaded just above; a second load keeps the
		// existing instance and only warns in development builds.
		if(teamDatabase == null)
		{
			teamDatabase = gameObject.AddComponent<TeamDatabase>();
			teamDatabase.Init(characterDatabase, flagDatabase);
		}
		else
		{
			if(Debug.isDebugBuild)
			{
				Debug.LogWarning("DatabaseManager: TeamDatabase was loaded");
			}
		}
	}

	private void LoadStadiumDatabase()
	{
		LoadFlagDatabase();

		if(stadiumDatabase == null)
		{
			stadiumDatabase = gameObject.AddComponent<StadiumDatabase>();
			stadiumDatabase.Init(flagDatabase);
		}
		else
		{
			if(Debug.isDebugBuild)
			{
				Debug.LogWarning("DatabaseManager: StadiumDatabase was loaded");
			}
		}
	}

	private void LoadEffectDatabase()
	{
		if(effectDatabase == null)
		{
			effectDatabase = gameObject.AddComponent<EffectDatabase>();
			effectDatabase.Init();
		}
		else
		{
			if(Debug.isDebugBuild)
			{
				Debug.LogWarning("DatabaseManager: EffectDatabase was loaded");
			}
		}
	}

	private void LoadTutorialDatabase()
	{
		if(tutorialDatabase == null)
		{
			// Created with a fixed locale string; being a plain object it is never destroyed by
			// ClearDatabase.
			tutorialDatabase = new TutorialDataCollection("en-us");
		}
		else
		{
			if(Debug.isDebugBuild)
			{
				Debug.LogWarning("DatabaseManager: TutorialDatabase was loaded");
			}
		}
	}
	
	private void LoadCharacterActionDatabase()
	{
		if(characterActionDatabase == null)
		{
			characterActionDatabase = new CharacterActionDataCollection();
		}
		else
		{
			if(Debug.isDebugBuild)
			{
				Debug.LogWarning("DatabaseManager: CharacterActionDatavase was loaded");
			}
		}
	}

	private void LoadItemDatabase()
	{
		// Dependencies are loaded before the item table so its Init gets live instances; any that
		// were already loaded only log a warning in development builds.
		LoadTeamDatabase();
		LoadStadiumDatabase();
		LoadEffectDatabase();

		if(itemDatabase == null)
		{
			itemDatabase = gameObject.AddComponent<ItemDatabase>();
			itemDatabase.Init(teamDatabase, stadiumDatabase, effectDatabase);
		}
		else
		{
			if(Debug.isDebugBuild)
			{
				Debug.LogWarning("DatabaseManager: ItemDatabase was loaded");
			}
		}
	}

	private void ClearFlagDatabase()
	{
		// Unity's overloaded == treats a destroyed component as null, so this check sees tables
		// destroyed just before the call and keeps the flag table while the other one still uses
		// it.
		if(teamDatabase == null && stadiumDatabase == null)
		{
			DestroyImmediate(flagDatabase);
		}
	}

	public void LoadDatabase(DatabaseType type)
	{
		switch(type)
		{
		case DatabaseType.TeamDatabase:
			LoadTeamDatabase ();
			break;
		case DatabaseType.StadiumDatabase:
			LoadStadiumDatabase();
			break;
		case DatabaseType.EffectDatabase:
			LoadEffectDatabase();
			break;
		case DatabaseType.TutorialDatabase:
			LoadTutorialDatabase();
			break;
		case DatabaseType.CharacterActionDatabase:
			LoadCharacterActionDatabase();
			break;
		case DatabaseType.ItemDatabase:
			LoadItemDatabase();
			break;
		default:
			Debug.LogError("DatabaseManager: Unsupported database type to be load");
			break;
		}
	}

	public void ClearDatabase(DatabaseType type)
	{
		switch(type)
		{
		case DatabaseType.TeamDatabase:
			// The fields keep the destroyed references, but these compare equal to null
			// afterwards, so a later LoadDatabase recreates the components.
			DestroyImmediate(characterDatabase);
			DestroyImmediate(teamDatabase);
			ClearFlagDatabase();
			break;
		case DatabaseType.StadiumDatabase:
			DestroyImmediate(stadiumDatabase);
			ClearFlagDatabase();
			break;
		case DatabaseType.EffectDatabase:
			DestroyImmediate(effectDatabase);
			break;
		case DatabaseType.TutorialDatabase:
			Debug.LogWarning("DatabaseManager: Currently Tutorial database doesn't need to be clear");
			break;
		case DatabaseType.CharacterActionDatabase:
			Debug.LogWarning("DatabaseManager: Currently Character Action database doesn't need to be clear");
			break;
		case DatabaseType.ItemDatabase:
			// Only the item table is destroyed; the team, stadium and effect tables it loaded stay
			// in place.
			DestroyImmediate(itemDatabase);
			break;
		default:
			Debug.LogError("DatabaseManager: Unsupported database type to be clear");
			break;
		}
	}
}
