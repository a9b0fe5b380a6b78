/*
 * Describes one stadium: its ID, names, flag ID, default-unlock flag and probability.
 * StadiumPrefab loads the prefab from "Prefabs/Stadiums/" on every read and does not cache it.
 * StadiumPreview loads the sprite from "UI/Location/" by stadium name and keeps it. The FlagData
 * reference stays null until SetFlagData is called, which StadiumDatabase.GetStadiumData does on
 * each lookup.
 */
using System;
using UnityEngine;

public class StadiumData {
	private const string stadiumPath = "Prefabs/Stadiums/";
	private const string stadiumPreviewPath = "UI/Location/";

	#region Query Data Shortcut
	private string stadiumID;
	private string stadiumName;
	private string stadiumFileName;
	private string stadiumFlagID;
	private bool isUnlockDefault;
	private float probability;
  #endregion

	private FlagData stadiumFlag;
	private Sprite stadiumPreview;
	private int unlockLevel;
	
	public StadiumData(string stadiumID, string stadiumName, string stadiumFileName, string stadiumFlagID, bool unlockDefault, float probability) {
		this.stadiumID = stadiumID;
		this.stadiumName = stadiumName;
		this.stadiumFileName = stadiumFileName;
		this.stadiumFlagID = stadiumFlagID;
		this.isUnlockDefault = unlockDefault;
		this.probability = probability;
	}

	public string StadiumID {
	  get {
	  	return stadiumID;
	  }
	}

	public string StadiumName {
	  get {
	  	return stadiumName;
	  }
	}

	public string StadiumFlagID {
	  get {
	  	return stadiumFlagID;
	  }
	}

	public FlagData StadiumFlag {
	  get {
	  	return stadiumFlag;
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

	public GameObject StadiumPrefab {
		get {
			// A missing prefab is only logged, and null is returned, so callers must check the
			// result.
			GameObject stadiumGameObject = Resources.Load<GameObject>(stadiumPath + stadiumFileName);

			if (stadiumGameObject == null) {
				Debug.Log("StadiumData: Failed to load stadium prefab: " + stadiumFileName);
			}

			return stadiumGameObject;
		}
	}

	public Sprite StadiumPreview {
		get {
			if (stadiumPreview == null) {
				// A failed load leaves the field null, so each later read tries the load again.
				stadiumPreview = Resources.Load<Sprite>(stadiumPreviewPath + stadiumName);
			}

			if (stadiumPreview == null) {
				if (unlockLevel > 0) {
					Debug.LogWarning("Team Data: Currently there no preview available yet: " + stadiumName);
				} else {
					Debug.LogError("Team Data: Failed to load Stadium Preview Sprite: " + stadiumName);
				}
			}
			
			return stadiumPreview;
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

	/// <summary>
	/// Overwrites the same six fields as the constructor. A preview that is already cached and the
	/// flag reference are left as they were.
	/// </summary>
	public void SetStadiumData(string stadiumID, string stadiumName, string stadiumFileName, string stadiumFlagID, bool unlockDefault, float probability){
		this.stadiumID = stadiumID;
		this.stadiumName = stadiumName;
		this.stadiumFileName = stadiumFileName;
		this.stadiumFlagID = stadiumFlagID;
		this.isUnlockDefault = unlockDefault;
		this.probability = probability;
	}

	/// <summary>
	/// StadiumDatabase calls this on every GetStadiumData call, so the flag always reflects the
	/// latest lookup.
	/// </summary>
	public void SetFlagData(FlagData flag) {
		stadiumFlag = flag;
	}
}
