using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Instance is set in Awake, so the last TimingLabel to wake is the one exposed.
/// </summary>
public class TimingLabel : MonoBehaviour {

	[SerializeField] private float lifetime = 3f;
	
	[SerializeField] private float animationDuration = 0.1f;

	[SerializeField] private List<TimingLabelData> data;
	[SerializeField] private List<PositionData> positionData;
	[SerializeField] private Grid grid;
	[SerializeField] private Canvas canvas;
	
	[Serializable]
	private class TimingLabelData {
		public GameObject label;
		public ActionRating rating = ActionRating.Perfect;
	}

	[Serializable]
	private class PositionData {
		public Vector2 offset = Vector2.zero;
		public Vector2 randomOffset = Vector2.zero;
	}

	public static TimingLabel Instance { get; private set; } 

	// Delayed hide for rating labels
	private IEnumerator delayedHideRoutine;

	// Rating labels
	private Dictionary<ActionRating, GameObject> table;

	// Draw handles for position data tweaking
	private void OnDrawGizmosSelected(){
		
		// Bail out if forgot to fill out position data
		if (positionData == null) {
			return;
		}

		// Line size for gizmos
		Gizmos.color = Color.white;
		var horizontalLine = Vector2.right;
		var verticalLine = Vector2.up;

		// Loop through position data and draw a gizmo point and handles 
		for (int i = 0; i < positionData.Count; i++) {
			var positionDatum = positionData[i];
			var canvasRectTransform = (RectTransform)canvas.transform;
			var canvasScaleX = canvasRectTransform.localScale.x;
			var canvasScaleY = canvasRectTransform.localScale.y;
			// Gizmo center is the offset scaled into world units, measured from the canvas
			// position raised by half the canvas height.
			Vector2 center = canvas.transform.position + new Vector3(positionDatum.offset.x * canvasScaleX, (positionDatum.offset.y + .5f * canvasRectTransform.rect.height) * canvasScaleY);
			Gizmos.DrawLine(center - horizontalLine, center + horizontalLine); 
			Gizmos.DrawLine(center - verticalLine, center + verticalLine); 
			// Abs keeps the drawn box matching that symmetric jitter range even for negative
			// offsets.
			Vector2 halfHorizontalLine = Vector2.right * Mathf.Abs(positionDatum.randomOffset.x * canvasScaleX);
			Vector2 halfVerticalLine = Vector2.up * Mathf.Abs(positionDatum.randomOffset.y * canvasScaleY);
			Gizmos.DrawLine(center - halfHorizontalLine + halfVerticalLine, center - halfHorizontalLine - halfVerticalLine); 
			Gizmos.DrawLine(center + halfHorizontalLine + halfVerticalLine, center + halfHorizontalLine - halfVerticalLine); 
			Gizmos.DrawLine(center - halfHorizontalLine + halfVerticalLine, center + halfHorizontalLine + halfVerticalLine); 
			Gizmos.DrawLine(center - halfHorizontalLine - halfVerticalLine, center + halfHorizontalLine - halfVerticalLine); 
		}
	}

	private void Awake() {

		// Setup instance
		Instance = this;

		// Setup dict for rating labels
		table = new Dictionary<ActionRating, GameObject>();

		// Loop through all rating labels and populate dict
		for (int i = 0; i < data.Count; i++) {
			// When two entries share a rating, the later label replaces the earlier one in the
			// table.
			table[data[i].rating] = data[i].label;
			data[i].label.SetActive(false);
		}

		// Get screen position to trigger script to setup resources
		GetScreenPos(new Vector3(3,0,-3));
	}

	// Delayed hide
	// Used to hide rating labels after being shown
	private IEnumerator DelayedHide(GameObject gameObject, float delay) {
		yield return new WaitForSeconds(delay);
		gameObject.SetActive(false);
	}

	// Takes worldPosition horizontal position coordinate and maps it to screen position
	private Vector2 GetScreenPos(Vector3 worldPosition){

		// Use worldPosition to use proper position screen data
		var boardWidth = grid.FullMovementWidth;
		var tileWidth = boardWidth / positionData.Count;
		// Maps x from [-boardWidth/2, boardWidth/2] onto positionData slots, clamped to the ends,
		// so positionData must not be empty. With boardWidth 6 and 3 entries, tileWidth is 2, and
		// x = 3 gives floor(6/2) = 3, which is clamped to slot 2.
		int index = Mathf.Max(0, Mathf.Min(positionData.Count - 1, Mathf.FloorToInt((worldPosition.x + boardWidth / 2f) / tileWidth)));
		var canvasRectTransform = (RectTransform)canvas.transform;
		var data = positionData[index];
		Vector2 center = data.offset;
		// Abs makes the jitter range symmetric whatever sign randomOffset has. A zero offset gives
		// no jitter.
		center.x += UnityEngine.Random.Range(-1f * Mathf.Abs(data.randomOffset.x), Mathf.Abs(data.randomOffset.x));
		center.y += UnityEngine.Random.Range(-1f * Mathf.Abs(data.randomOffset.y), Mathf.Abs(data.randomOffset.y));
		return center;
	}

	// Clear out rating table labels, show corresponding rating label, start timer to hide rating label after some delay
	public void Show(bool isGoodShot, bool isSpike, Vector3 worldPosition){

		// Determine rating based on good/bad shot and spike or not
		var rating = isGoodShot ? (isSpike ? ActionRating.Godly : ActionRating.Perfect) : ActionRating.Bad;

		// Bail out if no corresponding rating label
		if (!table.ContainsKey(rating)) return;

		// Clear out existing rating labels
		HideAll();

		// Look up rating label to show
		var label = table[rating]; 

		// Position rating labels
		var screenPos = GetScreenPos(worldPosition);
		var labelTransform = (RectTransform)label.transform;
		labelTransform.anchoredPosition = screenPos;
		// Scale is reset so a pulse cut short by a new Show cannot leave the label at 0.9.
		labelTransform.localScale = Vector3.one;

		// Setup pulsing action
		LeanTween.scale(labelTransform, Vector3.one * .9f, animationDuration).setEase(LeanTweenType.easeOutQuad).setLoopPingPong(1);

		// Activate rating label
		label.SetActive(true);

		// Stop existing delayedHideRoutine so it doesn't hide newly activated rating label
		if (delayedHideRoutine != null) StopCoroutine(delayedHideRoutine);

		// The routine is stored before it starts so the next Show can stop it and it cannot hide
		// the newer label early.
		StartCoroutine(delayedHideRoutine = DelayedHide(label, lifetime));
	}

	// Clear out rating table
	public void HideAll(){
		foreach (var rating in table.Keys) {
			table[rating].SetActive(false);
		}
	}
}
