/*
 * Stores one character's identity, appearance choices, material names and three stat values, and
 * turns the appearance data into Unity assets on demand. The body prefab path is built from the
 * body enum member's name and reloaded from Resources on every access. Each material is loaded on
 * its first successful access and then kept in a field. All values arrive through
 * SetCharacterData, which the constructor calls; no individual field has a setter.
 */
using UnityEngine;

public class CharacterData {

	/// <summary>
	/// Member names double as prefab asset names under Prefabs/Characters/, so renaming a member
	/// breaks CharacterBodyPrefab's load for it.
	/// </summary>
	public enum BodyType
	{
		cha_body_base_1,
		cha_body_base_2,
		cha_body_base_3
	}

	/// <summary>
	/// Reaches callers only as its name string through CharacterHeadType; the head material is
	/// chosen separately by headMaterial.
	/// </summary>
	public enum HeadType
	{
		cha_head_1,
		cha_head_2,
		cha_head_3,
		cha_head_4,
		cha_head_5,
		cha_head_6,
		cha_head_7,
		cha_head_8,
	}

	/// <summary>
	/// Exposed only as its name string via CharacterHairType; the hair material loaded is chosen
	/// separately by hairMaterial.
	/// </summary>
	public enum HairType
	{
		cha_hair_1_T1,
		cha_hair_1_T2,
		cha_hair_1_T3,
		cha_hair_1_T4,
		cha_hair_1_T5,
		cha_hair_2_T1,
		cha_hair_2_T2,
		cha_hair_2_T3,
		cha_hair_2_T4,
		cha_hair_3_T1,
		cha_hair_3_T2,
		cha_hair_3_T3,
		cha_hair_3_T4,
		cha_hair_4_T1,
		cha_hair_4_T2,
		cha_hair_4_T3,
		cha_hair_4_T4,
		cha_hair_5_T1,
		cha_hair_5_T2,
		cha_hair_5_T3,
		cha_hair_5_T4,
		cha_hair_6_T1,
		cha_hair_6_T2,
		cha_hair_6_T3,
		cha_hair_6_T4,
		cha_hair_7_T1,
		cha_hair_7_T2,
		cha_hair_7_T3,
		cha_hair_7_T4,
		cha_hair_8_T1,
		cha_hair_8_T2,
		cha_hair_8_T3,
		cha_hair_8_T4,
		cha_hair_8_T6,
	}

	/// <summary>
	/// These are Resources-relative folders. Each getter appends a subfolder and the stored name,
	/// e.g. Materials/Characters/ + Head/ + mat_head_1_S2.
	/// </summary>
	private const string characterBodyPath = "Prefabs/Characters/";
	private const string characterMaterialPath = "Materials/Characters/";
	private const string equipmentMaterialPath = "Materials/Equipments/";

	//CharacterData variables
	private string characterID;
	private string characterName;
	private BodyType bodyType;
	private HeadType headType;
	private HairType hairType;
	private string headMaterial;
	private string hairMaterial;
	private string bodyMaterial;
	private string jerseyMaterial;
	private string shoeMaterial;
	private int strength;
	private int agility;
	private int intelligent;
	private string remark;	//country name

	/// <summary>
	/// Caches for the material getters. Null means the material is not loaded yet or the last load
	/// failed, so a failed load is retried and logged again on every access.
	/// </summary>
	private Material headMat;
	private Material hairMat;
	private Material bodyMat;
	private Material jerseyMat;
	private Material shoeMat;

	public CharacterData(string characterID, string characterName, BodyType bodyType, HeadType headType, HairType hairType, string bodyMaterial, string headMaterial,
		string hairMaterial, string jerseyMaterial, string shoeMaterial, int strength, int agility, int intelligent, string remark)
	{
		SetCharacterData(characterID, characterName, bodyType, headType, hairType, bodyMaterial, headMaterial, hairMaterial, jerseyMaterial, shoeMaterial, strength, agility, intelligent, remark);
	}

	public string CharacterID
	{
		get { return characterID; }
	}

	public string CharacterName
	{
		get { return characterName; }
	}

	public string CharacterHeadType
	{
		get { return headType.ToString(); }
	}

	public string CharacterHairType
	{
		get { return hairType.ToString(); }
	}

	public GameObject CharacterBodyPrefab
	{
		get 
		{
			// This is not cached, so each read calls Resources.Load again. For example,
			// cha_body_base_2 loads Prefabs/Characters/cha_body_base_2. A null result is logged
			// and still returned.
			GameObject gObj = Resources.Load<GameObject>(characterBodyPath + bodyType.ToString());
			if(gObj == null)
				Debug.LogError("CharacterData: Failed to load character body base: " + bodyType.ToString());
			return gObj;
		}
	}

	public Material HeadMaterial
	{
		get 
		{
			// Head, hair and body use sibling subfolders of the character material folder; jersey
			// and shoe use the equipment folder instead.
			if(headMat == null)
				headMat = Resources.Load<Material>(characterMaterialPath + "Head/" + headMaterial);
			if(headMat == null)
				Debug.LogError("CharacterData: Failed to load Head Texture: " + headMaterial);
			return headMat;
		}
	}

	public Material HairMaterial
	{
		get 
		{
			if(hairMat == null)
				hairMat = Resources.Load<Material>(characterMaterialPath + "Hair/" + hairMaterial);
			if(hairMat == null)
				Debug.LogError("CharacterData: Failed to load Hair Texture: " + hairMaterial);
			return hairMat;
		}
	}

	public Material BodyMaterial
	{
		get 
		{
			if(bodyMat == null)
				bodyMat = Resources.Load<Material>(characterMaterialPath + "Body/" + bodyMaterial);
			if(bodyMat == null)
				Debug.LogError("CharacterData: Failed to load Body Texture: " + bodyMaterial);
			return bodyMat;
		}
	}

	public Material JerseyMaterial
	{
		get 
		{
			if(jerseyMat == null)
				jerseyMat = Resources.Load<Material>(equipmentMaterialPath + "Jersey/" + jerseyMaterial);
			if(jerseyMat == null)
				Debug.LogError("CharacterData: Failed to load Jersey Texture: " + jerseyMaterial);
			return jerseyMat;
		}
	}

	public Material ShoeMaterial
	{
		get 
		{
			if(shoeMat == null)
				shoeMat = Resources.Load<Material>(equipmentMaterialPath + "Shoe/" + shoeMaterial);
			if(shoeMat == null)
				Debug.LogError("CharacterData: Failed to load Shoe Texture: " + shoeMaterial);
			return shoeMat;
		}
	}

	public int Strength
	{
		get { return strength; }
	}

	public int Agility
	{
		get { return agility; }
	}

	public int Intelligent
	{
		get { return intelligent; }
	}

	/// <summary>
	/// Overwrites every field in one call. The parameter order is the ID and name, then the body,
	/// head and hair enums, then the material names in body, head, hair, jersey, shoe order,
	/// followed by strength, agility, intelligent and remark.
	/// </summary>
	public void SetCharacterData(string characterID, string characterName, BodyType bodyType, HeadType headType, HairType hairType, string bodyMaterial, string headMaterial,
		string hairMaterial, string jerseyMaterial, string shoeMaterial, int strength, int agility, int intelligent, string remark)
	{
		this.characterID = characterID;
		this.characterName = characterName;
		this.bodyType = bodyType;
		this.headType = headType;
		this.hairType = hairType;
		this.bodyMaterial = bodyMaterial;
		this.headMaterial = headMaterial;
		this.hairMaterial = hairMaterial;
		this.jerseyMaterial = jerseyMaterial;
		this.shoeMaterial = shoeMaterial;
		this.strength = strength;
		this.agility = agility;
		this.intelligent = intelligent;
		this.remark = remark;
	}
}
