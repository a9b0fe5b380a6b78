/*
 * Wraps one UiScrolling reel. It keeps its own shuffled copy of the item IDs and loads the reel
 * with one slot per ID. It forwards tile creation, together with the ID at that index, to
 * OnCreate, and forwards the current-slot event to OnCurrent.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotMechineScrolling : MonoBehaviour 
{
	public UiScrolling				uiScrolling;
	public GameObject				SlotTemplate;
	public GameObject				UiTemplate;
	public System.Action<UiScrollEvent,string,SlotMechineScrolling> OnCreate;
	public System.Action<UiScrollEvent> OnCurrent;
	public int StartingSlotIndex = 3;
	private int StartingDataIndex = 0;
	public List<string> SlotIdList = new List<string>();

	public void SetSlotIDList(List<string> slotIdList)
	{
		// Appends rather than replaces, so a second call grows the list. The Fisher–Yates shuffle
		// below then gives this reel its own order.
		foreach (string StringID in slotIdList)
		{
			SlotIdList.Add (StringID);
		}
		List<string> lines = SlotIdList;
		System.Random rnd = new System.Random();
		int n = lines.Count;
		while (n > 1) 
		{
			n--;
			int k = rnd.Next(n + 1);
			string value = lines[k];
			lines[k] = lines[n];
			lines[n] = value;
		}
	}
	public void Initialization()
	{
		uiScrolling.OnSelectedCurrent += OnSelectedCurrent;
		uiScrolling.OnSelectedPrevious += OnSelectedPervious;
		uiScrolling.OnUiCreated += OnCreated;
		GameObject ui = uiScrolling.Load (SlotIdList.Count, SlotTemplate, new GameObject("Puzzle Piece", typeof(RectTransform)), StartingSlotIndex, StartingDataIndex, "Ui Scrolling: " + this.gameObject.name);
		ui.transform.SetParent(gameObject.transform);
		ui.transform.localPosition = Vector3.zero;
		ui.transform.localScale = Vector3.one;
	}
	private void OnSelectedCurrent(UiScrollEvent ui, int index)
	{
		if (OnCurrent != null) 
		{
			OnCurrent (ui);
		}
	}
	private void OnSelectedPervious(UiScrollEvent ui, int index)
	{
	}
	private void OnCreated(UiScrollEvent ui, int index)
	{
		if (OnCreate != null) 
		{
			OnCreate (ui,SlotIdList[index],this);
		}
	}
	/// <summary>
	/// Returns the first matching position, or 0 when the ID is absent, which looks the same as a
	/// match at index 0.
	/// </summary>
	public int GetSlotIndex(string ID)
	{
		for (int i = 0; i < SlotIdList.Count; i++) 
		{
			if (ID == SlotIdList [i]) 
			{
				return i;
			}
		}
		return 0;
	}


}
