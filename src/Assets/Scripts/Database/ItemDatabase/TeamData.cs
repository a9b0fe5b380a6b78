/*
 * Describes one team: its IDs, names, flag ID, three character IDs, package effect ID,
 * default-unlock flag and probability. CharactersData and TeamFlag are not set by the constructor.
 * TeamDatabase.GetTeamData fills them through SetCharactersData and SetTeamFlagData, so both are
 * null until a team has been fetched through the database. The preview sprite is loaded from
 * "UI/Team/" by team name on first read and then kept.
 */
using System;
using UnityEngine;

public class TeamData {
	private string teamPreviewPath = "UI/Team/";
	private string teamOverlayPath = "UI/Overlay/";

	#region Query Data Shortcut
	private string teamID;
	private string teamName;
	private string teamShortName;
	private string teamFlagID;
	/// <summary>
	/// The positions in this array are read by (int) CharacterType in TeamDatabase.GetTeamData, so
	/// the order of the entries matters.
	/// </summary>
	private string[] charactersID;
	private bool isUnlockDefault;
	private float probability;

	/// <summary> Reference to package effect ID</summary>
	private string effectID;

	#endregion

	private CharacterData[] charactersData;
	private FlagData teamFlag;
	private Sprite teamPreview;
	private Sprite teamOverlay;
	private int unlockLevel;

	public TeamData(string teamID, string teamName, string teamShortName, string teamFlagID, string[] charactersID, string effectID, bool unlockDefault, float probability) {
		// The constructor delegates to SetTeamData, so both paths set the same fields.
		SetTeamData(teamID, teamName, teamShortName, teamFlagID, charactersID, effectID, unlockDefault, probability);
	}

	public string TeamID {
		get {
			return teamID;
		}
	}

	public string TeamName {
		get {
			return teamName;
		}
	}

	public string TeamShortName {
		get {
			return teamShortName;
		}
	}

	public string TeamFlagID {
		get {
			return teamFlagID;
		}
	}

	public FlagData TeamFlag {
		get {
			return teamFlag;
		}
	}

	public string[] CharactersID {
		get {
			return charactersID;
		}
	}

	/// <summary>
	/// A null array is logged, but null is still returned.
	/// </summary>
	public CharacterData[] CharactersData {
		get {
			if (charactersData == null) {
				Debug.LogError("TeamData: Character's data is null");
			}

			return charactersData;
		}
	}

	/// <summary>
	/// Precondition: SetCharactersData must have run. If the array is null, indexing it throws
	/// before the log line runs. The same holds for Feeder and Striker.
	/// </summary>
	public CharacterData Tekong {
		get {
			if (charactersData[(int) CharacterType.Tekong] == null) {
				Debug.LogError("TeamData: Tekong data is null");
			}

			return charactersData[(int) CharacterType.Tekong];
		}
	}

	public CharacterData Feeder {
		get {
			if (charactersData[(int) CharacterType.Feeder] == null) {
				Debug.LogError("TeamData: Feeder data is null");
			}

			return charactersData[(int) CharacterType.Feeder];
		}
	}

	public CharacterData Striker {
		get {
			if (charactersData[(int) CharacterType.Striker] == null) {
				Debug.LogError("TeamData: Striker data is null");
			}

			return charactersData[(int) CharacterType.Striker];
		}
	}

	public string EffectID {
		get {
			return effectID;
		}
	}

	public bool UnlockDefault {
		get {
			return isUnlockDefault;
		}
	}

	public float Probability {
		get {
			return probability;
		}
	}

	public Sprite TeamPreview {
		get {
			if (teamPreview == null) {
				// A failed load leaves the field null, so each later read tries the load again.
				teamPreview = Resources.Load<Sprite>(teamPreviewPath + teamName);
			}
			
			if (teamPreview == null) {
				if (unlockLevel > 0) {
					Debug.LogWarning("Team Data: Currently there no available preview yet: " + teamName);
				} else {
					Debug.LogError("Team Data: Failed to load TeamPreview Sprite: " + teamName);
				}
			}

			return teamPreview;
		}
	}

	#pragma warning disable 0618
	[Obsolete("Not use anymore, Will remove at v1.0 release build)")]
	public int UnlockLevel {
		get {
			return unlockLevel;
		}
	}
	#pragma warning restore 0618

	#pragma warning disable 0618
	[Obsolete("Not use anymore, Will remove at v1.0 release build)")]
	public Sprite TeamOverlay {
		get {
			if (teamOverlay == null) {
				// Always loads the "default" overlay whatever the team. The team name appears only
				// in the error message.
				teamOverlay = Resources.Load<Sprite>(teamOverlayPath + "default");
			}

			if (teamOverlay == null) {
				Debug.LogError("Team Data: Failed to load TeamOverlay Sprite: " + teamName);
			}

			return teamOverlay;
		}
	}
	#pragma warning restore 0618

	/// <summary>
	/// Replaces only the descriptive fields. The character data, flag and cached sprites stay as
	/// they were.
	/// </summary>
	public void SetTeamData(string teamID, string teamName, string teamShortName, string teamFlagID, string[] charactersID, string effectID, bool unlockDefault, float probability) {
		this.teamID = teamID;
		this.teamName = teamName;
		this.teamShortName = teamShortName;
		this.teamFlagID = teamFlagID;
		this.charactersID = charactersID;
		this.effectID = effectID;
		this.isUnlockDefault = unlockDefault;
		this.probability = probability;
	}

	public void SetCharactersData(CharacterData[] charactersData) {
		this.charactersData = charactersData;
	}

	public void SetTeamFlagData(FlagData flag) {
		teamFlag = flag;
	}
}
