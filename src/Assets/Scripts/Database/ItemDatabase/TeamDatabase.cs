/*
 * Holds eight teams, written directly in the code and keyed by ID. Init must run first with the
 * character and flag databases, because it builds the collections and GetTeamData uses both
 * databases. Each lookup resolves the team's three characters and its flag and stores them on the
 * shared TeamData instance before returning it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamDatabase : MonoBehaviour, IDatabase {
	private List<string> teamIDList;
	private Dictionary<string, TeamData> teamList;

	private CharacterDatabase characterDatabase;
	private FlagDatabase flagDatabase;

	public void Init(CharacterDatabase characterDatabase, FlagDatabase flagDatabase) {
		this.characterDatabase = characterDatabase;
		this.flagDatabase = flagDatabase;

		LoadDatabase();
	}

	public void LoadDatabase() {
		// This list gives the fixed order handed out by GetTeamIDList, and it matches the
		// dictionary keys below.
		teamIDList = new List<string> {
			"T1",
			"T2",
			"T3",
			"T4",
			"T5",
			"T6",
			"T7",
			"T8"
		};

		teamList = new Dictionary<string, TeamData>();

		// Each character ID array is read by CharacterType index in GetTeamData.
		teamList.Add("T1", new TeamData(
			"T1",
			"Philippines",
			"PHL",
			"F1",
			new string[] {
				"PHL1",
				"PHL2",
				"PHL3"
			},
			"E8",
			true,
			0.3f));

		teamList.Add("T2", new TeamData(
			"T2",
			"Indonesia",
			"IDN",
			"F2",
			new string[] {
				"IDN1",
				"IDN2",
				"IDN3"
			},
			"E9",
			true,
			0.3f));

		teamList.Add("T3", new TeamData(
			"T3",
			"Malaysia",
			"MYS",
			"F3",
			new string[] {
				"MYS1",
				"MYS2",
				"MYS3"
			},
			"E4",
			false,
			0.3f));

		teamList.Add("T4", new TeamData(
			"T4",
			"Thailand",
			"THA",
			"F4",
			new string[] {
				"THA1",
				"THA2",
				"THA3"
			},
			"E12",
			false,
			0.3f));

		teamList.Add("T5", new TeamData(
			"T5",
			"South Korea",
			"KOR",
			"F5",
			new string[] {
				"KOR1",
				"KOR2",
				"KOR3"
			},
			"E10",
			false,
			0.3f));

		teamList.Add("T6", new TeamData(
			"T6",
			"Vietnam",
			"VNM",
			"F6",
			new string[] {
				"VNM1",
				"VNM2",
				"VNM3"
			},
			"E5",
			false,
			0.3f));

		teamList.Add("T7", new TeamData(
			"T7",
			"Japan",
			"JPN",
			"F7",
			new string[] {
				"JPN1",
				"JPN2",
				"JPN3"
			},
			"E2",
			false,
			0.3f));

		teamList.Add("T8", new TeamData(
			"T8",
			"Myanmar",
			"MMR",
			"F8",
			new string[] {
				"MMR1",
				"MMR2",
				"MMR3"
			},
			"E11",
			false,
			0.3f));
	}

	public List<string> GetTeamIDList() {
		return teamIDList;
	}

	public TeamData GetTeamData(string teamID) {
		var teamData = (TeamData) null;
		if (teamList.ContainsKey(teamID)) {
			teamData = teamList[teamID];

			string[] charactersId = teamData.CharactersID;
			// The IDs are passed in Tekong, Feeder, Striker order. TeamData's accessors then index
			// the returned array by those same CharacterType values.
			teamData.SetCharactersData(
				characterDatabase.GetCharactersData(charactersId[(int) CharacterType.Tekong], charactersId[(int) CharacterType.Feeder], charactersId[(int) CharacterType.Striker])
			);

			// The flag is resolved again on every call and stored on the cached instance.
			teamData.SetTeamFlagData(flagDatabase.GetFlagData(teamData.TeamFlagID));

		} else {
			// An unknown ID returns null, and a null ID throws in ContainsKey.
			Debug.LogError("TeamDatabase: " + teamID + " id not found in the database");
		}

		return teamData;
	}
}
