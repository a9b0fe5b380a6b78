/*
 * Fills a scrolling list from textArray. Initialization attaches handlers to the uiScrolling
 * events and then asks it to build one element per entry, starting at slot StartingSlotIndex and
 * data entry StartingDataIndex. Only the creation handler does work: it writes the matching string
 * into the element's child Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvatoryTeamSelection : MonoBehaviour
{
    public UiScrolling uiScrolling;
    public GameObject SlotTemplate;
    public GameObject UiTemplate;
    public int StartingSlotIndex = 3;
    public int StartingDataIndex = 0;

    public string[] textArray = new string[]{ "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven"};

    public void Initialization ()
    {
        uiScrolling.OnSelectedCurrent += OnSelectedCurrent;
        uiScrolling.OnSelectedPrevious += OnSelectedPervious;
        uiScrolling.OnSingleClick += OnSingleClick;
        uiScrolling.OnDoubleClick += OnDoubleClick;
        uiScrolling.OnUiCreated += OnCreated;
        
        // Handlers are attached before Load, so OnCreated is already in place if Load raises
        // OnUiCreated while it builds the elements.
        uiScrolling.Load(textArray.Length, SlotTemplate, UiTemplate, StartingSlotIndex, StartingDataIndex, "Ui Scrolling: " + gameObject.name);

    }

    void OnSingleClick(UiScrollEvent ui, int index)
    {
        
    }

    void OnDoubleClick (UiScrollEvent ui, int index)
    {
        
    }

    void OnSelectedCurrent (UiScrollEvent ui, int index)
    {
        
    }

    void OnSelectedPervious(UiScrollEvent ui, int index)
    {

    }

    void OnCreated (UiScrollEvent ui, int index)
    {
            Text dataText = ui.GetComponentInChildren<Text>();
            // index is a data index into textArray, so it stays below textArray.Length, the count
            // handed to Load.
            dataText.text = "" + textArray[index];
    }
}
