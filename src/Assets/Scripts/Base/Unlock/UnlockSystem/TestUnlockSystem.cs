/*
 * Drives the unlock system from single key presses and logs the results for manual checking. Start
 * adds and loads an item database at runtime and passes it to the unlock system, so keys only work
 * after Start. Some keys run batches of lucky draws and tally their outcomes in counters. Others
 * unlock fixed items, read or reset the saved game progress, or round-trip a dictionary through
 * PlayerPrefs. The E key builds a text report of the saved per-item bit flags and the draw
 * tallies, logs it and appends it to a file.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Galretix.Framework.Data;
using Galretix.Framework.Util;

public class TestUnlockSystem : MonoBehaviour 
{
    public UnlockSystem unlockSystem;
    
    private DatabaseManager dbManager;
    private ItemData        progressData;
    /// <summary>
    /// Tallies are never reset, so each report covers every draw since Start.
    /// </summary>
    private int             countCoinType1      = 0;
    private int             countCoinType2      = 0;
    private int             countCoinType3      = 0;
    private int             countFailedTeam     = 0;
    private int             countFailedStadium  = 0;
    private int             countFailedEffect   = 0;

    /// <summary>
    /// Used only by the O and P keys to check that a dictionary survives serialization through
    /// PlayerPrefs.
    /// </summary>
    private Dictionary<string, int> testDict    = new Dictionary<string, int>();

    private bool                    isWriteReport = true;

    void Start()
    {
        // The database has to be loaded before unlockSystem.Init receives it.
        dbManager = gameObject.AddComponent<DatabaseManager>();
        dbManager.LoadDatabase(DatabaseType.ItemDatabase);
        unlockSystem.Init(dbManager.ItemDatabase);
        progressData = new ItemData("Test", "Test", 464, ItemType.TeamItem, false, 0, null);
    }

    //UPDATE
    //=====================================================================
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.A))
        {
            // Each press of A adds 500 draws. Coin results are counted by item name, and failed
            // results are counted by item type.
            for (int i = 0; i < 500; i++)
            {
                ItemData data = unlockSystem.LuckyDraw();

                if (data.ItemName == "coin-type1") { countCoinType1++; }
                if (data.ItemName == "coin-type2") { countCoinType2++; }
                if (data.ItemName == "coin-type3") { countCoinType3++; }

                if (data.Result == ItemResult.Failed)
                {
                    if (data.Type == ItemType.TeamItem) { countFailedTeam++; }
                    if (data.Type == ItemType.StadiumItem) { countFailedStadium++; }
                    if (data.Type == ItemType.EffectItem) { countFailedEffect++; }
                }
            }
        }

        if (Input.GetKeyUp(KeyCode.S))
        {
            // This reads an ItemDatabase component on this object, which is separate from the one
            // held by dbManager.
            var script = GetComponent<ItemDatabase>();
            var list = script.GetItemIDList(ItemType.TeamItem);
            for (int i = 0; i < list.Count; i++)
            {
                var data = script.GetItem(ItemType.TeamItem, list[i]);
                Debug.Log(i + ", Data:" + data.ItemID + ", " + data.ItemName + ", " + data.ItemProgress + ", " + data.Unlock);
                for (int j = 0; j < data.PiecesProgress.Count; j++)
                {
                    Debug.Log(data.PiecesProgress[j]);
                }
            }
        }

        if (Input.GetKeyUp(KeyCode.D))
        {
            var list = dbManager.ItemDatabase.GetItemIDList(ItemType.CoinItem);
            for (int i = 0; i < list.Count; i++)
            {
                var data = dbManager.ItemDatabase.GetItem(ItemType.CoinItem, list[i]);
                Debug.Log(list[i] + ", " + data.ItemName + ", " + data.ItemProgress);
            }
        }

        if (Input.GetKeyUp(KeyCode.Z))
        {
            PlayerPrefs.DeleteAll();
            Debug.Log("Clear player pref");
        }
        
        if (Input.GetKeyUp(KeyCode.Q))
        {
            unlockSystem.UnlockItem(ItemType.TeamItem, "T1", 0);
            unlockSystem.UnlockItem(ItemType.StadiumItem, "S2", 1);
            unlockSystem.UnlockItem(ItemType.StadiumItem, "S1", 1);
            unlockSystem.UnlockItem(ItemType.TeamItem, "T2");
            unlockSystem.UnlockItem(ItemType.EffectItem, "E2", 5);

            var gameProgress = Singleton<GameDataManager>.Instance.GameProgress;
            // The stored progress value for E3 is written directly, before the unlock call runs
            // against it.
            gameProgress.ItemProgress[(int)ItemType.EffectItem]["E3"] = 127;
            unlockSystem.UnlockItem(ItemType.EffectItem, "E3", 7);
        }

        if (Input.GetKeyUp(KeyCode.W))
        {
            unlockSystem.UnlockItem(ItemType.TeamItem, "T4", 6);
        }

        if(Input.GetKeyUp(KeyCode.E))
        {
            GameProgress gameProgress   = Singleton<GameDataManager>.Instance.GameProgress;
            List<ItemProgressData> listItem  = gameProgress.ItemProgress;
            StringBuilder sb            = new StringBuilder();

            // The list index is cast to ItemType, so the progress list must be ordered by enum
            // value.
            for (int i = 0; i < listItem.Count; i++)
            {
                ItemProgressData item = listItem[i];
                sb.AppendLine("=========Type: " + (ItemType)i);
                sb.AppendLine("Dict: " + item.Count);
                foreach (string key in item.Keys)
                {
                    // The int is split into bytes, and BitArray index 0 is the lowest bit of the
                    // first byte. For example, the value 5 prints as 1, 0, 1, 0, 0, 0, 0, 0, 0.
                    BitArray bitArray = new BitArray(BitConverter.GetBytes(item[key]));
                    // Truncating to MaxPieces means the nine indices read below require MaxPieces
                    // to be at least 9; otherwise the BitArray indexer throws.
                    bitArray.Length = ItemData.MaxPieces;

                    sb.AppendLine(key + ", " + item[key] + "; Pieces: " +
                                  ShowBitNumber(bitArray[0]) + ", " +
                                  ShowBitNumber(bitArray[1]) + ", " +
                                  ShowBitNumber(bitArray[2]) + ", " +
                                  ShowBitNumber(bitArray[3]) + ", " +
                                  ShowBitNumber(bitArray[4]) + ", " +
                                  ShowBitNumber(bitArray[5]) + ", " +
                                  ShowBitNumber(bitArray[6]) + ", " +
                                  ShowBitNumber(bitArray[7]) + ", " +
                                  ShowBitNumber(bitArray[8]));
                }
            }

            sb.AppendLine("=========Type: CoinItem");
            sb.AppendLine("CoinType 1: " + countCoinType1);
            sb.AppendLine("CoinType 2: " + countCoinType2);
            sb.AppendLine("CoinType 3: " + countCoinType3);

            sb.AppendLine("=========Type: Failed Result");
            sb.AppendLine("Team: " + countFailedTeam);
            sb.AppendLine("Stadium: " + countFailedStadium);
            sb.AppendLine("Effect: " + countFailedEffect);

            Debug.Log(sb.ToString());

            if (isWriteReport)
            {
                string basePath = Application.streamingAssetsPath + "//";
                string fileName = "DrawReportSummary.txt";
                if (!Directory.Exists(basePath))
                {
                    Directory.CreateDirectory(basePath);
                }
                // AppendText creates the file if it is absent, so repeated reports accumulate in
                // one file.
                using (StreamWriter sw = File.AppendText(basePath + fileName))
                {
                    sw.WriteLine(sb.ToString());
                }
            }
        }

        if (Input.GetKeyUp(KeyCode.O))
        {
            testDict["TEST"] = 255;

            string test = Serializer.SerializeToString(testDict);

            PlayerPrefs.SetString("SAVE_DICT", test);
            PlayerPrefs.Save();
        }

        if (Input.GetKeyUp(KeyCode.P))
        {
            // If nothing has been saved, GetString returns an empty string, which is what gets
            // deserialized.
            var test    = PlayerPrefs.GetString("SAVE_DICT");
            var dict    = Serializer.DeserializeFromString<Dictionary<string, int>>(test);

            Debug.Log(dict.Count);
            foreach (string item in dict.Keys)
            {
                Debug.Log(item + ", " + dict[item]);                
            }
        }

        if (Input.GetKeyUp(KeyCode.F))
        {
            GameProgress gameProgress   = Singleton<GameDataManager>.Instance.GameProgress;

            Debug.Log("VersionCode: " + gameProgress.VersionCode);

            Debug.Log("======Item======");

            Debug.Log("Team: " + gameProgress.UnlockItemsCount[(int)ItemType.TeamItem] + "/" + gameProgress.TotalItemsCount[(int)ItemType.TeamItem]);
            Debug.Log("Stadium: " + gameProgress.UnlockItemsCount[(int)ItemType.StadiumItem] + "/" + gameProgress.TotalItemsCount[(int)ItemType.StadiumItem]);
            Debug.Log("Effect: " + gameProgress.UnlockItemsCount[(int)ItemType.EffectItem] + "/" + gameProgress.TotalItemsCount[(int)ItemType.EffectItem]);

            Debug.Log("======Pieces======");

            // The piece total is derived as item count times MaxPieces. For example, 10 team items
            // with 9 pieces each give 90.
            Debug.Log("Team: " + gameProgress.UnlockPiecesCount[(int)ItemType.TeamItem] + "/" + gameProgress.TotalItemsCount[(int)ItemType.TeamItem] * ItemData.MaxPieces);
            Debug.Log("Stadium: " + gameProgress.UnlockPiecesCount[(int)ItemType.StadiumItem] + "/" + gameProgress.TotalItemsCount[(int)ItemType.StadiumItem] * ItemData.MaxPieces);
            Debug.Log("Effect: " + gameProgress.UnlockPiecesCount[(int)ItemType.EffectItem] + "/" + gameProgress.TotalItemsCount[(int)ItemType.EffectItem] * ItemData.MaxPieces);

            Debug.Log("======Total======");
            
            Debug.Log("Items: " + gameProgress.TotalUnlockItems + "/" + gameProgress.TotalItems);
            Debug.Log("Pieces: " + gameProgress.TotalUnlockPieces + "/" + gameProgress.TotalPieces);
        }

        if (Input.GetKeyUp(KeyCode.G))
        {
            var gameProgress = Singleton<GameDataManager>.Instance.GameProgress;
            // Resets the stored version and the in-memory progress together and then saves, so
            // both agree at zero.
            PlayerPrefs.SetInt("GameProgressVersion", 0);
            PlayerPrefs.Save();

            gameProgress.VersionCode                = 0;
            // The fresh arrays hold zeros. Their length of three must cover the (int)ItemType
            // indices that the F key reads for the team, stadium and effect types.
            gameProgress.TotalItemsCount            = new int[3];
            gameProgress.UnlockItemsCount           = new int[3];
            gameProgress.UnlockPiecesCount          = new int[3];

            Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
        }
    }

    /// <summary>
    /// Turns each bit into 1 or 0 for the report line.
    /// </summary>
    private int ShowBitNumber(bool bit)
    {
        return (bit == true) ? 1 : 0;
    }
}
