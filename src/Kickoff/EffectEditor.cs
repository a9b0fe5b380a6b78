/*
 * Inspector-driven editor for the effect package list stored in an XML file under Resources.
 * Ticking one of the public button booleans makes Update run the matching handler once, because
 * each handler clears its own flag first. Add, edit and remove each reload the whole container
 * from Resources, change it in memory, write it back to the same path under Assets/Resources, and
 * then clear the form. LoadPackageData fills the form from an existing package so that it can be
 * edited, and every outcome briefly tints Panel green or red.
 */
using UnityEngine;
using System.Collections;  
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine.UI;

/// <summary>
/// Effect editor.
/// </summary>
public class EffectEditor : MonoBehaviour {
	/// <summary>
	/// Path relative to Resources, without an extension, for reading; SaveFile builds the full disk
	/// path from the same value, so a saved file is what the next LoadFile reads back.
	/// </summary>
	private const string dataPath = "Data/Effect/EffectData";
	/// <summary>
	/// Folder prefix inside Resources where LoadPackageData looks up a SpriteHolder by the
	/// package's preview name.
	/// </summary>
	private const string EffectPreviewPath = "UI/Effects/";
	public Image Panel;
	#region package
	[Header (" ")]
	private EffectPackages Package;
	[SerializeField]
	private string PackageID;
	[SerializeField]
	private string PackageName;
	#endregion

	#region HitEffect
	[Header (" ")]
	[SerializeField]
	private GameObject HitEffect;
	private string HitEffectName;
	[SerializeField]
	private EffectType HitType;
	#endregion
	#region  BallEffect
	[SerializeField]
	private GameObject BallTravelEffect;
	private string BallEffectName;
	[SerializeField]
	private EffectType BallTravelType;
	#endregion
	#region GroundImpactEffect
	[SerializeField]
	private GameObject GroundImpactEffect;
	private string GroundImpactName;
	[SerializeField]
	private EffectType GroundImpactType;
	#endregion
	#region OverlayEffect
	[Header (" ")]
	[SerializeField]
	private Sprite OverlaySprite;
	[SerializeField]
	private string OverlayName;
	#endregion
	#region PreviewEffect
	[SerializeField]
	[Header (" ")]
	private Sprite PreviewSprite;
	[SerializeField]
	private string PreviewName;
	#endregion

	[SerializeField]
	[Header (" ")]
	private float Probability;

    [SerializeField]
    [Header(" ")]
    private bool UnlockDefault;

	[SerializeField]
	private bool Available;

	#region button for work

	/// <summary>
	/// These booleans work as inspector buttons. Each is polled every frame and reset by its
	/// handler, so one tick triggers exactly one operation.
	/// </summary>
	[Header (" ")]
	public bool AddPackage;
	public bool EditPackage;
	public bool Clear;

	[Header ("!---Warning---!")]
	public bool RemovePackage;

	#endregion

    /// <summary>
    /// Start this instance.
    /// </summary>
	private void Start () {
	}

    /// <summary>
    /// Update this instance.
    /// </summary>
	void Update () {
		// The checks are independent, so several ticked flags in the same frame run in this order:
		// add, edit, remove, clear.
		if (AddPackage) {
			AddNewPackageData ();
		}

		if (EditPackage) {
			EditPackageData ();
		}

		if (RemovePackage) {
			RemovePackageData ();
		}

		if (Clear) {
			ClearSetting ();
		}
	}

	EffectContainer LoadFile () {
		return XMLController.LoadByResources<EffectContainer> (dataPath);
	}

	void SaveFile (EffectContainer effectContainer) {
        // Saves to an absolute path inside the project's Assets/Resources folder, which matches
        // the location LoadFile reads from.
        XMLController.SaveXML<EffectContainer> (Application.dataPath + "/Resources/" + dataPath + ".xml", effectContainer);
	}

	void ClearSetting () {
		// Clears the button flag and resets every form field to empty, null, NONE, zero or false.
		// Each successful add, edit or remove ends by calling this method.
		Clear = false;

		PackageID = string.Empty;
		PackageName = string.Empty;

		HitEffect = null;
		HitEffectName = string.Empty;
		HitType = EffectType.NONE;

		BallTravelEffect = null;
		BallEffectName = string.Empty;
		BallTravelType = EffectType.NONE;

		GroundImpactEffect = null;
		GroundImpactName = string.Empty;
		GroundImpactType = EffectType.NONE;

		OverlaySprite = null;
		OverlayName = string.Empty;

		PreviewSprite = null;
		PreviewName = string.Empty;

		Probability = 0.0f;
        UnlockDefault = false;
		Available = false;
	}

	void AddNewPackageData () {
		AddPackage = false;
		EffectContainer Loader = LoadFile ();

		// The duplicate check runs before the blank-ID check. If an existing package has an empty
		// ID and PackageID is also empty, the failure is reported as a duplicate instead of as a
		// blank ID.
		for (int i = 0; i < Loader.EffectPackageList.Count; i++) {
			if (Loader.EffectPackageList [i].ID == PackageID) {
				Debug.Log ("######### Add Package Fail #########");
				Debug.Log ("#Fail Messsage: ID Already been use");
				FailEffect ();
				return;
			}
		}

		if (PackageID != string.Empty) {
			Package = new EffectPackages ();

			Package.ID = PackageID;
			Package.PackageName = PackageName;

			// Each of the three effect slots is optional. A prefab with type NONE aborts the whole
			// add before anything is saved, and an empty slot stores an empty name. Only the
			// prefab's name is stored, not the object.
			if (HitEffect != null) {
				if (HitType != EffectType.NONE) {
					Package.hitEffect = HitEffect.name;
					Package.hitType = HitType;
				} else {
					Debug.Log ("######### Add Package Fail #########");
					Debug.Log ("#Fail Messsage: HitType is NONE");
					FailEffect ();
					return;
				}
			} else {
				Package.hitEffect = string.Empty;
			}

			if (BallTravelEffect != null) {
				if (BallTravelType != EffectType.NONE) {
					Package.BallTravelEffect = BallTravelEffect.name;
					Package.BallTravelType = BallTravelType;
				} else {
					Debug.Log ("######### Add Package Fail #########");
					Debug.Log ("#Fail Messsage: BallTravelType is NONE");
					FailEffect ();
					return;
				}
			} else {
				Package.BallTravelEffect = string.Empty;
			}

			if (GroundImpactEffect != null) {
				if (GroundImpactType != EffectType.NONE) {
					Package.GroundImpactEffect = GroundImpactEffect.name;
					Package.GroundImpactType = GroundImpactType;
				} else {
					Debug.Log ("######### Add Package Fail #########");
					Debug.Log ("#Fail Messsage: GroundImpactType is NONE");
					FailEffect ();
					return;
				}
			} else {
				Package.GroundImpactEffect = string.Empty;
			}

			// In Add, the overlay and preview are taken only from the sprites. OverlayName and
			// PreviewName are not used here, unlike in EditPackageData.
			if (OverlaySprite != null) {
				Package.OverlayEffect = OverlaySprite.name;
			}

			if (PreviewSprite != null) {
				Package.EffectPreview = PreviewSprite.name;
			}

			Package.Probability = Probability;
            Package.UnlockDefault = UnlockDefault;
			Package.Available = Available;

			Loader.EffectPackageList.Add (Package);

			// The container is saved only after every check has passed, so a failed add leaves the
			// file unchanged.
			SaveFile (Loader);
			ClearSetting ();

			Debug.Log ("******** Add Package: Success ********");
			SuccessEffect ();
		} else {
			Debug.Log ("######### Add Package Fail #########");
			Debug.Log ("#Fail Messsage: PackageID is blank");
			FailEffect ();
		}
	}
	void EditPackageData () {
		EditPackage = false;
		EffectContainer Loader = LoadFile ();

		for (int i = 0; i < Loader.EffectPackageList.Count; i++) {
			if (Loader.EffectPackageList [i].ID == PackageID) {
				// The matching entry is replaced with a new package built only from the form. Any
				// field the form leaves unset, such as a type for an empty slot, takes its default
				// value rather than the old one.
				Package = new EffectPackages ();

				Package.ID = PackageID;
				Package.PackageName = PackageName;

				if (HitEffect != null) {
					if (HitType != EffectType.NONE) {
						Package.hitEffect = HitEffect.name;
						Package.hitType = HitType;
					} else {
						Debug.Log ("######### Edit Package Fail #########");
						Debug.Log ("#Fail Messsage: HitType is NONE");
						FailEffect ();
						return;
					}
				} else {
					Package.hitEffect = string.Empty;
				}

				if (BallTravelEffect != null) {
					if (BallTravelType != EffectType.NONE) {
						Package.BallTravelEffect = BallTravelEffect.name;
						Package.BallTravelType = BallTravelType;
					} else {
						Debug.Log ("######### Edit Package Fail #########");
						Debug.Log ("#Fail Messsage: BallTravelType is NONE");
						FailEffect ();
						return;
					}
				} else {
					Package.BallTravelEffect = string.Empty;
				}

				if (GroundImpactEffect != null) {
					if (GroundImpactType != EffectType.NONE) {
						Package.GroundImpactEffect = GroundImpactEffect.name;
						Package.GroundImpactType = GroundImpactType;
					} else {
						Debug.Log ("######### Edit Package Fail #########");
						Debug.Log ("#Fail Messsage: GroundImpactType is NONE");
						FailEffect ();
						return;
					}
				} else {
					Package.GroundImpactEffect = string.Empty;
				}

				if (OverlaySprite != null) {
					Package.OverlayEffect = OverlaySprite.name;
				} else if (OverlayName != string.Empty) {
					Package.OverlayEffect = OverlayName;
				}

				if (PreviewSprite != null) {
					Package.EffectPreview = PreviewSprite.name;
				} else if (PreviewName != string.Empty) {
					Package.EffectPreview = PreviewName;
				}

				Package.Probability = Probability;
                Package.UnlockDefault = UnlockDefault;
				Package.Available = Available;

				// Replacing the entry at index i keeps the package's position in the list.
				Loader.EffectPackageList [i] = Package;

				SaveFile (Loader);
				ClearSetting ();

				Debug.Log ("******** Edit Package: Success ********");
				SuccessEffect ();
				return;
			}
		}

		Debug.Log ("######### Edit Package: Fail #########");
		Debug.Log ("#Fail Messsage: Unable to found ID provided");
		FailEffect ();
	}

	void RemovePackageData () {
		RemovePackage = false;
		EffectContainer Loader = LoadFile ();

		for (int i = 0; i < Loader.EffectPackageList.Count; i++) {
			if (Loader.EffectPackageList [i].ID == PackageID) {
				Debug.Log ("######### Remove: Success #########");
				// Only the first entry with a matching ID is removed, because the method returns
				// straight after saving.
				Loader.EffectPackageList.Remove (Loader.EffectPackageList [i]);

				SaveFile (Loader);
				ClearSetting ();
				return;
			}
		}

		Debug.Log ("######### Remove: Fail #########");
		Debug.Log ("#Fail Messsage: Unable to found ID provided");
		FailEffect ();
	}

	/// <summary>
	/// Public entry point for filling the form from an existing package before editing. It clears
	/// the form first, so fields the package lacks end up empty.
	/// </summary>
	public void LoadPackageData (EffectPackages package) {
		ClearSetting ();
		Package = new EffectPackages ();
		Package = package;

		PackageID = package.ID;
		PackageName = package.PackageName;

		HitEffect = package.HitEffectPrefab;
		HitEffectName = package.hitEffect;
		HitType = package.hitType;

		BallTravelEffect = package.BallTravelPrefab;
		BallEffectName = package.BallTravelEffect;
		BallTravelType = package.BallTravelType;

		GroundImpactEffect = package.GroundImpactPrefab;
		GroundImpactName = package.GroundImpactEffect;
		GroundImpactType = package.GroundImpactType;

        // Overlay sprites are loaded from a separate UI/Overlay/ folder, while previews come from
        // a SpriteHolder asset. A missing asset leaves the sprite null, but the stored name is
        // still copied.
        OverlaySprite = Resources.Load<UnityEngine.Sprite>("UI/Overlay/" + package.OverlayEffect);
        OverlayName = package.OverlayEffect;

        SpriteHolder _sprite = Resources.Load<SpriteHolder> (EffectPreviewPath + package.EffectPreview);
        package.PreviewSprite = _sprite != null ? _sprite.sprite : null;
        PreviewSprite = package.PreviewSprite;
        PreviewName = package.EffectPreview;
        Debug.Log ("package.EffectPreview: " + package.EffectPreview);

        Probability = package.Probability;
        UnlockDefault = package.UnlockDefault;
        Available = package.Available;
    }

    /// <summary>
    /// Tints Panel red, and waiting sets it back to white after 0.33 seconds of scaled time.
    /// </summary>
    void FailEffect () {
		Panel.color = Color.red;
		StartCoroutine (waiting (0.33f));
	}

	void SuccessEffect () {
		Panel.color = Color.green;
		StartCoroutine (waiting (0.33f));
	}

	IEnumerator waiting (float time) {
		yield return new WaitForSeconds (time);
		Panel.color = Color.white;
	}
}
