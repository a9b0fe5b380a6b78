/*
 * Reads the effect data XML from Resources and indexes every package marked Available by its ID,
 * alongside parallel ID and name lists. Init must run before lookups; each GetPackage call then
 * loads that package's three effect prefabs and preview sprite onto the stored entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectDatabase : MonoBehaviour {

	private const string EffectPath = "Prefabs/Effect/";
	private const string EffectPreviewPath = "UI/Effects/";
	private EffectContainer effectContainer;
	/// <summary>
	/// Maps package ID to its EffectPackages entry; Hashtable.Add throws on a duplicate key, so
	/// Init fails if two available packages share an ID.
	/// </summary>
	private Hashtable EffectPackageHash = new Hashtable();

	/// <summary>
	/// Index-aligned with EffectPackageNameList: both get one entry per available package, in XML
	/// order.
	/// </summary>
	private List<string> EffectPackageIDList = new List<string>();
	private List<string> EffectPackageNameList = new List<string>();
	
	public void Init()
	{	
		EffectPackageHash = new Hashtable();
		EffectPackageIDList.Clear();
		EffectPackageNameList.Clear();

		//read database
		effectContainer = XMLController.LoadByResources<EffectContainer>("Data/Effect/EffectData");
		
		for(int i=0; i<effectContainer.EffectPackageList.Count; i++)
		{
			// Packages with Available false are left out of the hash and both lists.
			if(effectContainer.EffectPackageList[i].Available)
			{
				string strKey = effectContainer.EffectPackageList[i].ID;
				string strPackageName = effectContainer.EffectPackageList[i].PackageName;

				EffectPackageIDList.Add(strKey);
				EffectPackageNameList.Add(strPackageName);

				EffectPackages package = effectContainer.EffectPackageList[i];
				EffectPackageHash.Add(strKey,package);
			}
		}
	}
	
	public EffectPackages GetPackage(string effectPackageID)
	{
		EffectPackages package = null;
		if(EffectPackageHash.Contains(effectPackageID))
		{
			package = new EffectPackages();
			package = LoadEffectPackages((EffectPackages)EffectPackageHash[effectPackageID]);
			SpriteHolder spriteHolder = Resources.Load<SpriteHolder>(EffectPreviewPath + package.EffectPreview);
			package.PreviewSprite = spriteHolder != null ? spriteHolder.sprite : null;
			// LoadEffectPackages hands back the same object it was given, so this hash entry now
			// carries the prefabs and sprite set above; an unknown ID returns null instead.
			return (EffectPackages)EffectPackageHash[effectPackageID];
		}
		
		return package;
	}
	
	private EffectPackages LoadEffectPackages(EffectPackages package)
	{
		// Only effect names that are not empty get a prefab loaded from under EffectPath.
		if(package.hitEffect != string.Empty)
		{
			package.HitEffectPrefab = LoadObjectAndCheck(EffectPath + package.hitEffect);
		}
		
		if(package.BallTravelEffect != string.Empty)
		{
			package.BallTravelPrefab = LoadObjectAndCheck(EffectPath + package.BallTravelEffect);
		}
		
		if(package.GroundImpactEffect != string.Empty)
		{
			package.GroundImpactPrefab = LoadObjectAndCheck(EffectPath + package.GroundImpactEffect);
		}
		return package;
	}
	
	private GameObject LoadObjectAndCheck(string path)
	{
		GameObject go = (GameObject)Resources.Load(path, typeof(GameObject));
		if(go == null)
		{
			Debug.LogError("(EffectManager) Fail to locate asset path: " + path);
		}
		return go;
	}
	
	public List<string> GetPackageIDList
	{
		get{return EffectPackageIDList;}
	}
	
	public List<string> GetPackageNameList
	{
		get{return EffectPackageNameList;}
	}

	public Hashtable GetEffectPackageHash
	{
		get{return EffectPackageHash;}
	}
}
