/*
 * Holds a fixed table of flag records, each pairing a short ID with a name, and loads each flag's
 * sprite from Resources the first time it is asked for. FlagDatabase fills its list and dictionary
 * in Awake, so lookups work once the component has been added. GetFlagData returns the record for
 * an ID, or logs an error and returns null when the ID is unknown.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlagData {
	private string flagID;
	private string flagName;
	private Sprite flagImage;

	/// <summary>
	/// Resource folder prefix; for the name Japan the load path becomes UI/Flags/Japan.
	/// </summary>
	private const string flagPath = "UI/Flags/";

	public FlagData(string flagID, string flagName)
	{
		SetFlagData(flagID, flagName);
	}

	public string FlagID
	{
		get{return flagID;}
	}

	public string FlagName
	{
		get{return flagName;}
	}

	public Sprite FlagImage
	{
		get
		{
			// The sprite is fetched on first read and kept, so later reads skip Resources.Load.
			if(flagImage == null)
			{
				SpriteHolder spriteHolder = Resources.Load<SpriteHolder>(flagPath + flagName);
				flagImage = spriteHolder.sprite;
			}
			if(flagImage == null)
			{
				Debug.LogError("Flag Data: Failed to load Flag Sprite: " + flagName);
			}
			return flagImage;
		}
	}

	public void SetFlagData(string flagID, string flagName)
	{
		this.flagID = flagID;
		this.flagName = flagName;
	}
}

public class FlagDatabase : MonoBehaviour, IDatabase {

	private List<string> flagIDList;
	private Dictionary<string, FlagData> flagList;

	void Awake()
	{
		LoadDatabase();
	}

	/// <summary>
	/// Rebuilds both collections from scratch on each call, dropping anything held before;
	/// Dictionary.Add throws if the same key is added twice.
	/// </summary>
	public void LoadDatabase()
	{
		flagIDList = new List<string>();
		flagIDList.Add("F1");
		flagIDList.Add("F2");
		flagIDList.Add("F3");
		flagIDList.Add("F4");
		flagIDList.Add("F5");
		flagIDList.Add("F6");
		flagIDList.Add("F7");
		flagIDList.Add("F8");

		flagList = new Dictionary<string, FlagData>();
		flagList.Add("F1", new FlagData("F1", "Philippines"));
		flagList.Add("F2", new FlagData("F2", "Indonesia"));
		flagList.Add("F3", new FlagData("F3", "Malaysia"));
		flagList.Add("F4", new FlagData("F4", "Thailand"));
		flagList.Add("F5", new FlagData("F5", "South Korea"));
		flagList.Add("F6", new FlagData("F6", "Vietnam"));
		flagList.Add("F7", new FlagData("F7", "Japan"));
		flagList.Add("F8", new FlagData("F8", "Myanmar"));
		flagList.Add("F9", new FlagData("F9", "Singapore"));
		flagList.Add("F10", new FlagData("F10", "Australia"));
	}

	public List<string> GetFlagIDList()
	{
		return flagIDList;
	}

	public FlagData GetFlagData(string flagID)
	{
		FlagData data = null;
		if(!flagList.ContainsKey(flagID))
		{
			Debug.LogError("FlagDatabase: " + flagID + " id not found in the database");
			return data;
		}
		
		data = flagList[flagID];
		return data;
	}
}
