/*
 * Singleton that keeps the game config and progress in PlayerPrefs as serialized strings, each
 * with its own stored version key. Awake adds a GameData component and loads both. Load
 * deserializes each one, upgrades data older than its class Version and saves it back, or falls
 * back to defaults. CheckCompatibility compares a separate overall data version against
 * GameDataManager.Version.
 */
using UnityEngine;

using Galretix.Framework.Util;
using Galretix.Framework.Data;

public class GameDataManager : Singleton<GameDataManager> {

	private const string gameConfigPrefKey = "GameConfigSlot";
	private const string gameProgressPrefKey = "GameProgressSlot";
	
	private const string gameDataVersionPrefKey = "GameDataVersion";
	private const string gameConfigVersionPrefKey = "GameConfigVersion";
	private const string gameProgressVersionPrefKey = "GameProgressVersion";
	
	public static int Version = 1;
	
	private GameData gameData;
	private GameConfig gameConfig;
	private GameProgress gameProgress;
	
	public new void Awake ()
	{
		base.Awake();
		
		gameData = gameObject.AddComponent<GameData>();
		
		Load();
	}
	
	public GameData GameData{
		get{return gameData;}
	}
	
	public GameConfig GameConfig{
		get{return gameConfig;}
	}
	
	public GameProgress GameProgress{
		get{return gameProgress;}
	}
	
	#region Loader / Setter
	public static bool CheckCompatibility()
	{
		bool isCompatible = false;
		
		// First run: with no stored version, the current one is written and the data counts as
		// compatible.
		if(!PlayerPrefs.HasKey(gameDataVersionPrefKey))
		{
			PlayerPrefs.SetInt(gameDataVersionPrefKey, Version);
			isCompatible = true;
			
			if(Debug.isDebugBuild)
				Debug.Log("GameDataManager: Create version when no available");
		}
		else if(PlayerPrefs.GetInt(gameDataVersionPrefKey) > Version)
		{
			// Data from a newer version (e.g. stored 2 while Version is 1) is reported
			// incompatible, and the stored version is left as is.
			isCompatible = false;
			
			if(Debug.isDebugBuild)
				Debug.Log("GameDataManager: Verifying not pass");
		}
		else
		{
			// An equal or older stored version passes and is raised to the current Version.
			PlayerPrefs.SetInt(gameDataVersionPrefKey, Version);
			isCompatible = true;
			
			if(Debug.isDebugBuild)
				Debug.Log("GameDataManager: Verifying passed");
		}
		
		PlayerPrefs.Save();
		
		if(Debug.isDebugBuild)
			Debug.Log("GameDataManager: Verifying on version compatibility, "+isCompatible);
		
		return isCompatible;
	}
	
	public void Load()
	{
		Load (GameDataType.GAME_CONFIG);
		Load (GameDataType.GAME_PROGRESS);
	}
	public void Load(GameDataType type)
	{
		switch(type)
		{
		case GameDataType.GAME_CONFIG:
			if(PlayerPrefs.HasKey(gameConfigPrefKey))
			{
				string content = PlayerPrefs.GetString(gameConfigPrefKey);
				
				gameConfig = Serializer.DeserializeFromString<GameConfig>(content);
				
				// A config saved without a version key is treated as version 0, so it goes through
				// every upgrade step.
				if(!PlayerPrefs.HasKey(gameConfigVersionPrefKey))
				{
					PlayerPrefs.SetInt(gameConfigVersionPrefKey, 0);
					PlayerPrefs.Save();
				}
				// Upgrade, then save the upgraded config, then record the new version so the
				// upgrade is not repeated on the next load.
				if(PlayerPrefs.GetInt(gameConfigVersionPrefKey) < GameConfig.Version)
				{
					gameConfig.UpgradeData(PlayerPrefs.GetInt(gameConfigVersionPrefKey), GameConfig.Version);
					Save(GameDataType.GAME_CONFIG);
					
					PlayerPrefs.SetInt(gameConfigVersionPrefKey, GameConfig.Version);
					PlayerPrefs.Save();
					
					if(Debug.isDebugBuild)
						Debug.Log("GameDatamanager: Game Config upgraded");
				}
				Debug.Log("GameDatamanager: Game configs loaded");
			}
			// Reached when no config key exists or deserialization gives null; defaults are saved
			// with the current version, so the next load skips upgrading.
			if(gameConfig == null)
			{
				gameConfig = new GameConfig();
				
				PlayerPrefs.SetInt(gameConfigVersionPrefKey, GameConfig.Version);
				PlayerPrefs.Save();
				
				Save(GameDataType.GAME_CONFIG);
				
				Debug.Log("GameDatamanager: Load game configs failed, reset game configs to default");
			}
			
			break;
		case GameDataType.GAME_PROGRESS:
			if(PlayerPrefs.HasKey(gameProgressPrefKey))
			{
				string content = PlayerPrefs.GetString(gameProgressPrefKey);
				
				gameProgress = Serializer.DeserializeFromString<GameProgress>(content);
				
				// As with the config, a missing version key means version 0.
				if(!PlayerPrefs.HasKey(gameProgressVersionPrefKey))
				{
					PlayerPrefs.SetInt(gameProgressVersionPrefKey, 0);
					PlayerPrefs.Save();
				}
				if(PlayerPrefs.GetInt(gameProgressVersionPrefKey) < GameProgress.Version)
				{
					gameProgress.UpgradeData(PlayerPrefs.GetInt(gameProgressVersionPrefKey), GameProgress.Version);
					Save(GameDataType.GAME_PROGRESS);
					
					PlayerPrefs.SetInt(gameProgressVersionPrefKey, GameProgress.Version);
					PlayerPrefs.Save();
					
					if(Debug.isDebugBuild)
						Debug.Log("GameDatamanager: Game Progress upgraded");
				}
				Debug.Log("GameDatamanager: Game Progress loaded");
			}
			// Same fallback as the config: fresh progress, current version recorded, then saved.
			if(gameProgress == null)
			{
				gameProgress = new GameProgress();
				
				PlayerPrefs.SetInt(gameProgressVersionPrefKey, GameProgress.Version);
				PlayerPrefs.Save();
				
				Save(GameDataType.GAME_PROGRESS);
				
				Debug.Log("GameDataManager: Load game progress failed, reset game progress to default");
			}
			
			break;
		default:
			Debug.LogError("GameDataManager: Invalid GameDataType supported");
			break;
		}
	}
	
	public void Save()
	{
		Save (GameDataType.GAME_CONFIG);
		Save (GameDataType.GAME_PROGRESS);
	}
	public void Save(GameDataType type)
	{
		switch(type)
		{
		case GameDataType.GAME_CONFIG:
			
			// A null config is skipped without any log.
			if(gameConfig != null)
			{
				string content = Serializer.SerializeToString(gameConfig);
	
				PlayerPrefs.SetString(gameConfigPrefKey, content);
				PlayerPrefs.Save();
				
				if(Debug.isDebugBuild)
					Debug.Log("GameDatamanager: Save game configs succesful");
			}
			
			break;
		case GameDataType.GAME_PROGRESS:
			
			if(gameProgress != null)
			{
				// Every progress save, including the one after an upgrade in Load, stamps the
				// current UTC time first.
				gameProgress.LastModifiedTimestamp = System.DateTime.UtcNow.ToString(GameProgress.TIME_FORMAT); 
				string content = Serializer.SerializeToString(gameProgress);
	
				PlayerPrefs.SetString(gameProgressPrefKey, content);				
				PlayerPrefs.Save();
				
				if(Debug.isDebugBuild)
					Debug.Log("GameDatamanager: Save game progress succesful");
			}
			
			break;
		// Only the two known types are handled; anything else logs an error and saves nothing.
		default:
			Debug.LogError("GameDataManager: Invalid GameDataType supported");
			break;
		}
	}
	#endregion	
}
