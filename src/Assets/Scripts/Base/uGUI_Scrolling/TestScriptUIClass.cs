/*
 * Exercises UiScrolling with a fixed array of eleven strings, logging each of its events. All five
 * handlers are subscribed before Load runs in Awake, so creation callbacks already fire during
 * that call. Left and right arrows step the selection, and the created and previously selected
 * items get their labels written from the array.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TestScriptUIClass : MonoBehaviour
{
    public UiScrolling      uiScrolling;
    public GameObject       SlotTemplate;
    public GameObject       UiTemplate;
    public string[]         textArray       = { "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven"};
    public int              StartingSlotIndex = 3;
    public DrawInputRect    InputRect;
    public int              StartingDataIndex = 0;

    private void Awake()
    {
        uiScrolling.OnSelectedCurrent += OnSelectedCurrent;
        uiScrolling.OnSelectedPrevious += OnSelectedPervious;
        uiScrolling.OnSingleClick += OnSingleClick;
        uiScrolling.OnDoubleClick += OnDoubleClick;
        uiScrolling.OnUiCreated += OnCreated;

        // The array length passed to Load bounds every index the handlers later receive.
        uiScrolling.Load(textArray.Length, SlotTemplate, UiTemplate, StartingSlotIndex, StartingDataIndex, 
            "Ui Scrolling: " + gameObject.name);
    }

    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            Debug.Log("LEFT KEY");
            // Left sends +1 and right sends -1, each with a second argument of 1.
            uiScrolling.KeyTriggerInput(1,1);
        }
        else if(Input.GetKeyUp(KeyCode.RightArrow))
        {
            Debug.Log("RIGHT KEY");
            uiScrolling.KeyTriggerInput(-1, 1);
        }
    }

    //Single Click
    void OnSingleClick(UiScrollEvent ui, int index)
    {
        Debug.Log("@OnSingleClick: " + textArray[index]);
    }

    //Double Click
    void OnDoubleClick(UiScrollEvent ui, int index)
    {
        Debug.Log("@@OnDoubleClick: " + textArray[index]);
    }

    //OnSelectedCurrent
    void OnSelectedCurrent(UiScrollEvent ui, int index)
    {
        Debug.Log("index: " + index);
        Debug.Log("#SelectedCurrent: " + textArray[index]);
    }

    void OnSelectedPervious(UiScrollEvent ui, int index)
    {
        Debug.Log("##SelectedPervious: " + textArray[index]);
        // When an item is deselected, its label is rewritten from the array entry at its index.
        Text label = ui.GetComponentInChildren<Text>();
        label.text = "" + textArray[index];
    }

    void OnCreated(UiScrollEvent ui, int index)
    {
        Debug.Log("Index: " + index);
        Text label = ui.GetComponentInChildren<Text>();
        label.text = "" + textArray[index];
    }
}
