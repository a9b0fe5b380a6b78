/*
 * Builds an in-memory character roster when its Unity component wakes and serves lookups from it.
 * LoadDatabase fills two structures: an ordered list of IDs grouped three per country code, and a
 * dictionary from ID to a CharacterData built from hard-coded appearance, material and stat
 * values. The list supplies a fixed order that the dictionary does not guarantee, and entries are
 * then fetched by ID, singly or as a group of three. Both structures are null until Awake has run,
 * so a lookup made earlier throws NullReferenceException.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// As a MonoBehaviour this must sit on a GameObject for Awake to build the data; creating it with
/// new skips Awake.
/// </summary>
public class CharacterDatabase : MonoBehaviour, IDatabase
{
	private List<string> characterIDList;
	private Dictionary<string, CharacterData> characterList;

	// Use this for initialization
	void Awake () {
		// Loading in Awake makes the data ready before any Start method in the scene runs.
		// Components that read it in their own Awake depend on script execution order.
		LoadDatabase();
	}

	public void LoadDatabase()
	{
		//Add ID
		characterIDList = new List<string>();
		// Each call creates a fresh list, so a repeat call leaves lists handed out earlier
		// detached and unchanged. An ID listed here without a matching dictionary entry makes
		// GetCharacterData log an error and return null.
		characterIDList.Add("MYS1");
		characterIDList.Add("MYS2");
		characterIDList.Add("MYS3");
		characterIDList.Add("IDN1");
		characterIDList.Add("IDN2");
		characterIDList.Add("IDN3");
		characterIDList.Add("PHL1");
		characterIDList.Add("PHL2");
		characterIDList.Add("PHL3");
		characterIDList.Add("KOR1");
		characterIDList.Add("KOR2");
		characterIDList.Add("KOR3");
		characterIDList.Add("THA1");
		characterIDList.Add("THA2");
		characterIDList.Add("THA3");
		characterIDList.Add("VNM1");
		characterIDList.Add("VNM2");
		characterIDList.Add("VNM3");
		characterIDList.Add("JPN1");
		characterIDList.Add("JPN2");
		characterIDList.Add("JPN3");
		characterIDList.Add("MMR1");
		characterIDList.Add("MMR2");
		characterIDList.Add("MMR3");
		characterIDList.Add("SGP1");
		characterIDList.Add("SGP2");
		characterIDList.Add("SGP3");
		characterIDList.Add("AUS1");
		characterIDList.Add("AUS2");
		characterIDList.Add("AUS3");

		//Add character data
		characterList = new Dictionary<string, CharacterData>();
		// Arguments follow CharacterData's constructor: ID, name, body, head and hair enums, the
		// five material names, then strength, agility, intelligent and the country remark; this
		// entry has 91, 67 and 91. Add throws ArgumentException on a duplicate key. The first
		// argument should match the key, because CharacterID reports that argument, not the key.
		characterList.Add("MYS1", new CharacterData("MYS1", "Firdaus", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_1, CharacterData.HairType.cha_hair_1_T1, "mat_body_1_S2", "mat_head_1_S2", "mat_hair_1_T1", "mat_jersey_Malaysia_1", "mat_shoe_Malaysia_1", 91, 67, 91, "Malaysia"));
		characterList.Add("MYS2", new CharacterData("MYS2", "Iskandar", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_7, CharacterData.HairType.cha_hair_7_T1, "mat_body_1_S2", "mat_head_7_S2", "mat_hair_7_T1", "mat_jersey_Malaysia_1", "mat_shoe_Malaysia_1", 85, 71, 90, "Malaysia"));
		characterList.Add("MYS3", new CharacterData("MYS3", "Razak", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_2, CharacterData.HairType.cha_hair_2_T1, "mat_body_1_S3", "mat_head_2_S3", "mat_hair_2_T1", "mat_jersey_Malaysia_1", "mat_shoe_Malaysia_1", 91, 65, 92, "Malaysia"));
		characterList.Add("IDN1", new CharacterData("IDN1", "Indraputra", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T2, "mat_body_1_S2", "mat_head_8_S2", "mat_hair_8_T2", "mat_jersey_Indonesia_1", "mat_shoe_Indonesia_1", 57, 63, 79, "Indonesia"));
		characterList.Add("IDN2", new CharacterData("IDN2", "Taufik", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_1, CharacterData.HairType.cha_hair_1_T2, "mat_body_1_S2", "mat_head_1_S4", "mat_hair_1_T2", "mat_jersey_Indonesia_1", "mat_shoe_Indonesia_1", 54, 67, 82, "Indonesia"));
		characterList.Add("IDN3", new CharacterData("IDN3", "Vincent", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_7, CharacterData.HairType.cha_hair_7_T2, "mat_body_1_S2", "mat_head_7_S4", "mat_hair_7_T2", "mat_jersey_Indonesia_1", "mat_shoe_Indonesia_1", 59, 63, 84, "Indonesia"));
		characterList.Add("PHL1", new CharacterData("PHL1", "Chrislann", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_3_T3, "mat_body_1_S3", "mat_head_3_S3", "mat_hair_3_T3", "mat_jersey_Philippine_1", "mat_shoe_Philippine_1", 60, 80, 82, "Philippines"));
		characterList.Add("PHL2", new CharacterData("PHL2", "Gabriel", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T4, "mat_body_1_S3", "mat_head_8_S3", "mat_hair_8_T4", "mat_jersey_Philippine_1", "mat_shoe_Philippine_1", 59, 87, 87, "Philippines"));
		characterList.Add("PHL3", new CharacterData("PHL3", "Rodrigo", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_2, CharacterData.HairType.cha_hair_2_T3, "mat_body_1_S2", "mat_head_2_S2", "mat_hair_2_T3", "mat_jersey_Philippine_1", "mat_shoe_Philippine_1", 60, 82, 87, "Philippines"));
		// Material names are only stored here and nothing is loaded until a CharacterData getter
		// is read. A misspelt name therefore surfaces later as a logged load failure and a null
		// material.
		characterList.Add("KOR1", new CharacterData("KOR1", "Kim", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_1, CharacterData.HairType.cha_hair_1_T3, "mat_body_1_S1", "mat_head_1_S1", "mat_hair_1_T3", "mat_jersey_Korea_1", "mat_shoe_Korea_1", 87, 55, 82, "South Korea"));
		characterList.Add("KOR2", new CharacterData("KOR2", "Lee", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_6, CharacterData.HairType.cha_hair_6_T2, "mat_body_1_S1", "mat_head_6_S1", "mat_hair_6_T2", "mat_jersey_Korea_1", "mat_shoe_Korea_1", 84, 57, 80, "South Korea"));
		characterList.Add("KOR3", new CharacterData("KOR3", "Park", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_5, CharacterData.HairType.cha_hair_5_T4, "mat_body_1_S1", "mat_head_5_S1", "mat_hair_5_T4", "mat_jersey_Korea_1", "mat_shoe_Korea_1", 87, 57, 85, "South Korea"));
		characterList.Add("THA1", new CharacterData("THA1", "Ditt", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_4, CharacterData.HairType.cha_hair_4_T1, "mat_body_1_S2", "mat_head_4_S2", "mat_hair_4_T1", "mat_jersey_Thailand_1", "mat_shoe_Thailand_1", 94, 68, 94, "Thailand"));
		characterList.Add("THA2", new CharacterData("THA2", "Nattapat", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_3_T1, "mat_body_1_S2", "mat_head_3_S2", "mat_hair_3_T1", "mat_jersey_Thailand_1", "mat_shoe_Thailand_1", 86, 74, 88, "Thailand"));
		characterList.Add("THA3", new CharacterData("THA3", "Suphatra", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T1, "mat_body_1_S2", "mat_head_8_S4", "mat_hair_8_T1", "mat_jersey_Thailand_1", "mat_shoe_Thailand_1", 94, 66, 94, "Thailand"));
		characterList.Add("VNM1", new CharacterData("VNM1", "Cuong", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_5, CharacterData.HairType.cha_hair_5_T2, "mat_body_1_S1", "mat_head_5_S4", "mat_hair_5_T2", "mat_jersey_Vietnam_1", "mat_shoe_Vietnam_1", 86, 55, 83, "Vietnam"));
		characterList.Add("VNM2", new CharacterData("VNM2", "Danh", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_3_T2, "mat_body_1_S1", "mat_head_3_S1", "mat_hair_3_T2", "mat_jersey_Vietnam_1", "mat_shoe_Vietnam_1", 80, 55, 83, "Vietnam"));
		characterList.Add("VNM3", new CharacterData("VNM3", "Hoang", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T3, "mat_body_1_S1", "mat_head_8_S1", "mat_hair_8_T3", "mat_jersey_Vietnam_1", "mat_shoe_Vietnam_1", 86, 55, 86, "Vietnam"));
		characterList.Add("JPN1", new CharacterData("JPN1", "Yamada", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_6, CharacterData.HairType.cha_hair_6_T3, "mat_body_1_S1", "mat_head_6_S4", "mat_hair_6_T3", "mat_jersey_Japan_1", "mat_shoe_Japan_1", 76, 53, 74, "Japan"));
		characterList.Add("JPN2", new CharacterData("JPN2", "Daisuke", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_1, CharacterData.HairType.cha_hair_1_T5, "mat_body_1_S1", "mat_head_1_S1", "mat_hair_1_T5", "mat_jersey_Japan_1", "mat_shoe_Japan_1", 74, 53, 73, "Japan"));
		characterList.Add("JPN3", new CharacterData("JPN3", "Shinji", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_1, CharacterData.HairType.cha_hair_1_T1, "mat_body_1_S1", "mat_head_1_S5", "mat_hair_1_T4", "mat_jersey_Japan_1", "mat_shoe_Japan_1", 76, 54, 75, "Japan"));
		characterList.Add("MMR1", new CharacterData("MMR1", "Aung", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_7, CharacterData.HairType.cha_hair_7_T3, "mat_body_1_S2", "mat_head_7_S5", "mat_hair_7_T3", "mat_jersey_Myanmar_1", "mat_shoe_Myanmar_1", 77, 52, 77, "Myanmar"));
		characterList.Add("MMR2", new CharacterData("MMR2", "Htay", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_2_T1, "mat_body_1_S2", "mat_head_3_S2", "mat_hair_2_T2", "mat_jersey_Myanmar_1", "mat_shoe_Myanmar_1", 70, 50, 75, "Myanmar"));
		characterList.Add("MMR3", new CharacterData("MMR3", "Khine", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_4, CharacterData.HairType.cha_hair_4_T2, "mat_body_1_S2", "mat_head_4_S2", "mat_hair_4_T2", "mat_jersey_Myanmar_1", "mat_shoe_Myanmar_1", 75, 55, 77, "Myanmar"));
		// The hair member cha_hair_8_T6 and head material mat_head_8_S6 appear in this table for
		// this entry only. The enum member must exist in CharacterData.HairType for the line to
		// compile.
		characterList.Add("SGP1", new CharacterData("SGP1", "Syafiq", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T6, "mat_body_1_S2", "mat_head_8_S6", "mat_hair_8_T6", "mat_jersey_Singapore_1", "mat_shoe_Singapore_1", 62, 60, 73, "Singapore"));
		characterList.Add("SGP2", new CharacterData("SGP2", "Faizal", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_5, CharacterData.HairType.cha_hair_3_T2, "mat_body_1_S2", "mat_head_5_S2", "mat_hair_3_T5", "mat_jersey_Singapore_1", "mat_shoe_Singapore_1", 64, 59, 72, "Singapore"));
		characterList.Add("SGP3", new CharacterData("SGP3", "Osman", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_3_T1, "mat_body_1_S2", "mat_head_3_S5", "mat_hair_3_T1", "mat_jersey_Singapore_1", "mat_shoe_Singapore_1", 64, 59, 74, "Singapore"));
		characterList.Add("AUS1", new CharacterData("AUS1", "Oliver", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_3_T3, "mat_body_1_S1", "mat_head_3_S4", "mat_hair_3_T4", "mat_jersey_Australia_1", "mat_shoe_Australia_1", 60, 54, 68, "Australia"));
		characterList.Add("AUS2", new CharacterData("AUS2", "Noah", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T1, "mat_body_1_S1", "mat_head_8_S5", "mat_hair_8_T5", "mat_jersey_Australia_1", "mat_shoe_Australia_1", 50, 50, 67, "Australia"));
		// This is the last of thirty entries, matching the thirty IDs listed above; keep both
		// collections in step when adding or removing a character.
		characterList.Add("AUS3", new CharacterData("AUS3", "Hunter", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_7, CharacterData.HairType.cha_hair_7_T2, "mat_body_1_S1", "mat_head_7_S1", "mat_hair_7_T4", "mat_jersey_Australia_1", "mat_shoe_Australia_1", 60, 57, 70, "Australia"));
	}

	public List<string> GetCharacterIDList()
	{
		// Returns the internal list itself, so a caller that adds or removes IDs changes what
		// later callers see. It is null before Awake.
		return characterIDList;
	}

	public CharacterData GetCharacterData(string characterID)
	{
		CharacterData charData = null;
		// ContainsKey throws ArgumentNullException for a null ID. An unknown ID is logged and
		// yields null, so callers must check the result.
		if(!characterList.ContainsKey(characterID))
		{
			Debug.LogError("CharacterDatabase: " + characterID + " id not found in the database");
			return charData;
		}
		charData = characterList[characterID];
		return charData;
	}

	public CharacterData[] GetCharactersData(string characterID1, string characterID2, string characterID3)
	{
		// The result always has three slots in argument order. Each unknown ID leaves null in its
		// slot and logs one error, e.g. (MYS1, XXX, THA2) gives [data, null, data].
		CharacterData[] charList = new CharacterData[3];
		charList[0] = GetCharacterData(characterID1);
		charList[1] = GetCharacterData(characterID2);
		charList[2] = GetCharacterData(characterID3);
		return charList;
	}
}
