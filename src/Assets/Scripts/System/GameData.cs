/*
 * Keeps match settings chosen between screens: two team selections, a stadium, two effect
 * packages, the win count, menu page, round count and play mode. Next to them sit constants for
 * the version string, feature switches and audio group and channel names. The team and package
 * slots live in two-element arrays that Init allocates, so those properties work only after Awake
 * or Init has run.
 */
using UnityEngine;

public class GameData : MonoBehaviour {

	private const string version = "v.1.1.1";
	private const int versionCode = 0;
	
	private const bool noAds = false;
	private const bool noGPGS = false;
	private const bool noFacebook = false;

	private TeamData[] teamData;
	private StadiumData stadiumData;
	private EffectPackages[] effectPackage;

	private int gameWinCounts = 0;
	
	private MenuPage currentMenuPage = MenuPage.FIRST_PAGE;
	
	/// <summary>
	/// Round count used until something assigns GameRoundMode; DefaultGameRoundMode exposes the
	/// same value.
	/// </summary>
	private const int defaultGameRoundMode = 3;
	private int gameRoundMode = defaultGameRoundMode;
	
	private GamePlayMode gamePlayMode = GamePlayMode.SINGLE_PLAY;
	
////////////////////////
///     Properties     //
////////////////////////
	public string Version{
		get{return version;}
	}
	
	public int VersionCode{
		get{return versionCode;}
	}
	
	public bool NoAds {
		get{return noAds;}
	}
	
	public bool NoGPGS {
		get{return noGPGS;}
	}
	
	public bool NoFacebook {
		get {return noFacebook;}
	}
	
	public TeamData Team1 {
		get{
			// Logs when the slot is empty but still returns null, so callers must check it; index
			// 0 backs Team1 and index 1 backs Team2.
			if(teamData[0] == null)
			{
				Debug.LogError("GameDataManager: No Team1 data was selected");
			}
			return teamData[0];
		}
		set{teamData[0] = value;}
	}
	
	public TeamData Team2 {
		get{
			if(teamData[1] == null)
			{
				Debug.LogError("GameDataManager: No Team2 data was selected");
			}
			return teamData[1];
		}
		set{teamData[1] = value;}
	}

	public StadiumData Stadium{
		get{
			if(stadiumData == null)
			{
				Debug.LogError("GameDataManager: No stadium data was selected");
			}
			return stadiumData;
		}
		set{stadiumData = value;}
	}

	public EffectPackages EffectPackage1{
		get{
			// Same pattern as the team slots: index 0 backs EffectPackage1 and index 1 backs
			// EffectPackage2.
			if(effectPackage[0] == null)
			{
				Debug.LogError("GameDataManager: No effect package 1 data was selected");
			}
			return effectPackage[0];
		}
		set{effectPackage[0] = value;}
	}
	
	public EffectPackages EffectPackage2{
		get{
			if(effectPackage[1] == null)
			{
				Debug.LogError("GameDataManager: No effect package 2 data was selected");
			}
			return effectPackage[1];
		}
		set{effectPackage[1] = value;}
	}
	
	public int GameWinCounts{
		get{return gameWinCounts;}
		set{gameWinCounts = value;}
	}
	
	public MenuPage CurrentMenuPage{
		get{return currentMenuPage;}
		set{currentMenuPage = value;}
	}
	
	public int GameRoundMode{
		get{return gameRoundMode;}
		set{gameRoundMode = value;}
	}
	
	public int DefaultGameRoundMode{
		get{return defaultGameRoundMode;}
	}
	
	public GamePlayMode GamePlayMode{
		get{return gamePlayMode;}
		set{gamePlayMode = value;}
	}

	public string AudioGroupBGM{
		get{return audioGroupBGM;}
	}

	public string AudioGroupSFX{
		get{return audioGroupSFX;}
	}

	public string AudioChannelInGame{
		get{return audioChannelInGame;}
	}
	
	public string AudioChannelAmbient{
		get{return audioChannelAmbient;}
	}

	public string AudioChannelUISFX{
		get{return audioChannelUISFX;}
	}

	private const string audioGroupBGM = "BGM";
	private const string audioGroupSFX = "SFX";
	private const string audioChannelInGame = "InGame";
	private const string audioChannelAmbient = "Ambient";
	private const string audioChannelUISFX = "UISFX";

	public void Awake()
	{
		Init();
	}

	/// <summary>
	/// Replaces both arrays, so calling it again clears any teams and effect packages already
	/// chosen; the stadium and the other fields keep their values.
	/// </summary>
	public void Init()
	{
		teamData = new TeamData[2];
		effectPackage = new EffectPackages[2];
	}
}
