/*
 * Player settings saved as a serialized string and versioned by VersionCode; Overwrite copies
 * every field from another config.
 */
using UnityEngine;

[System.Serializable]
public class GameConfig{
	public int VersionCode = Version;
	
	public bool BGMOn = true;
	public bool SFXOn = true;
	public bool ShowCharacterInfo = true;
	public bool FirstPlayPrompt = true;
	public int RatingPrompt = (int)RatingResponse.Later;
	
	public static int Version = 0;

	public void Overwrite(GameConfig config)
	{
		VersionCode = config.VersionCode;
		
		BGMOn = config.BGMOn;
		SFXOn = config.SFXOn;
		ShowCharacterInfo = config.ShowCharacterInfo;
		FirstPlayPrompt = config.FirstPlayPrompt; 
		RatingPrompt = config.RatingPrompt;
	}

	public void UpgradeData(int fromVersion, int toVersion)
	{
		VersionCode = Version;
		// Steps one version at a time, so going from 0 to 2 visits case 1 and then case 2.
		for(int i=fromVersion; i<toVersion; i++)
		{
			int to = i+1;
			switch(to){
			case 1:
				break;
			}
		}
	}
}
