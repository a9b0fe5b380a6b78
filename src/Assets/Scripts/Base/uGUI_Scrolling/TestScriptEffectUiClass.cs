/*
 * Fills a UiScrolling list with effect packages from an EffectDatabase and loads the clicked
 * package into an EffectEditor. Awake subscribes the handlers and copies the package lists, and
 * Start then loads the scroller with the package count, so the created-item labels are set during
 * that load. ReloadPackageData re-reads the database and resets the scroller to the new count. The
 * arrow keys step the list one way or the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestScriptEffectUiClass : MonoBehaviour
{
    public UiScrolling uiScrolling;
    public GameObject SlotTemplate;
    public GameObject UiTemplate;
    public int StartingSlotIndex = 3;
    public EffectDatabase EffectDataBaseScript;
    public DrawInputRect InputRect;
    public int StartingDataIndex = 0;
    public EffectEditor EffectEditor;

    private List<string> EffectPackageIDList    = new List<string>();
    private List<string> EffectPackageNameList  = new List<string>();
    private Hashtable EffectPackageHash         = new Hashtable();

    private void Awake()
    {
        // These handlers must be attached before Start calls Load, so that OnCreated runs for the
        // initial items.
        uiScrolling.OnSingleClick += OnSingleClick;
        uiScrolling.OnUiCreated += OnCreated;
        if (EffectDataBaseScript == null)
        {
            EffectDataBaseScript = gameObject.GetComponent<EffectDatabase>();
        }
        Init();
    }

    public void Init()
    {
        EffectDataBaseScript.Init();
        // The ID list and the name list are read by the same index, so they have to stay parallel.
        EffectPackageIDList     = EffectDataBaseScript.GetPackageIDList;
        EffectPackageNameList   = EffectDataBaseScript.GetPackageNameList;
        EffectPackageHash       = EffectDataBaseScript.GetEffectPackageHash;
    }

    public void SetAgain()
    {
        // The length is updated before Reset so that the scroller rebuilds for the new package
        // count.
        uiScrolling.UiDataLength = EffectPackageIDList.Count;
        uiScrolling.Reset();
    }

    // Use this for initialization
    void Start()
    {
        uiScrolling.Load(EffectPackageIDList.Count, SlotTemplate, UiTemplate, StartingSlotIndex, StartingDataIndex,
            "Ui Scrolling: " + gameObject.name);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            uiScrolling.KeyTriggerInput(1,1);
        }
        else if(Input.GetKeyUp(KeyCode.RightArrow))
        {
            uiScrolling.KeyTriggerInput(-1, 1);
        }
    }

    //Single Click
    void OnSingleClick(UiScrollEvent ui, int index)
    {
        // The scroller index is mapped to a package ID, and that ID is used to fetch the package.
        EffectPackages pack = EffectDataBaseScript.GetPackage(EffectPackageIDList[index]);
        EffectEditor.LoadPackageData(pack);
    }

    //Double Click
    void OnDoubleClick(UiScrollEvent ui, int index)
    {
    }

    //OnSelectedCurrent
    void OnSelectedCurrent(UiScrollEvent ui, int index)
    {
    }

    void OnSelectedPervious(UiScrollEvent ui, int index)
    {
    }
    void OnCreated(UiScrollEvent ui, int index)
    {
        Text label = ui.transform.GetChild(0).GetComponent<Text>();
        // The label on the first child shows name and ID. For example, a package named Fire with
        // ID E01 reads "Fire (E01)".
        label.text = EffectPackageNameList[index] + " (" + EffectPackageIDList[index] + ")";
    }

    public void ReloadPackageData()
    {
        Init();
        SetAgain();
    }
}
