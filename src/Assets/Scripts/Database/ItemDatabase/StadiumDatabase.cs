/*
 * Holds three stadiums, written directly in the code and keyed by ID. Init must run first: it
 * stores the FlagDatabase and builds both collections. Each GetStadiumData call then attaches the
 * matching flag to the shared StadiumData instance it returns.
 */
using System.Collections.Generic;
using UnityEngine;

public class StadiumDatabase : MonoBehaviour, IDatabase {
	private List<string> stadiumIDList;
	private Dictionary<string, StadiumData> stadiumList;
	private FlagDatabase flagDatabase;

	public void Init(FlagDatabase flagDatabase) {
		this.flagDatabase = flagDatabase;

		LoadDatabase();
	}

	public void LoadDatabase() {
		// This list gives the fixed order of IDs handed out by GetStadiumIDList, and it matches
		// the dictionary keys.
		stadiumIDList = new List<string> {
			"S1",
			"S2",
			"S3"
		};

		stadiumList = new Dictionary<string, StadiumData>();

		stadiumList.Add("S1", new StadiumData(
			"S1",
			"Malaysia",
			"env_stadium_Malaysia",
			"F3",
			true,
			0.2f));

		stadiumList.Add("S2", new StadiumData(
			"S2",
			"Thailand",
			"env_stadium_Thailand",
			"F4",
			false,
			0.2f));

		stadiumList.Add("S3", new StadiumData(
			"S3",
			"South Korea",
			"env_stadium_Korea",
			"F5",
			false,
			0.2f));
	}

	public List<string> GetStadiumIDList() {
		return stadiumIDList;
	}

	public StadiumData GetStadiumData(string stadiumID) {
		var stadiumData = (StadiumData) null;
		if (stadiumList.ContainsKey(stadiumID)) {
			stadiumData = stadiumList[stadiumID];
			// The flag is resolved again on every call and stored on the cached instance, so every
			// caller shares that object.
			stadiumData.SetFlagData(flagDatabase.GetFlagData(stadiumData.StadiumFlagID));

		} else {
			// An unknown ID returns null, and a null ID throws in ContainsKey.
			Debug.LogError("StadiumDatabase: " + stadiumID + " id not found in the database");
		}

		return stadiumData;
	}
}
