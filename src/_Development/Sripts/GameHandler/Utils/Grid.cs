using UnityEngine;

public class Grid : MonoBehaviour
{
	#region Members

	[SerializeField]
	float cellWidth;

	[SerializeField]
	float cellHeight;

	[SerializeField]
	bool followColliderBounds;

	[SerializeField]
	int subDivisionResolutionHorizontal = 3;

	[SerializeField]
	int subDivisionResolutionVertical = 3;

	/// <summary>
	/// The inner width of the grid. This value must match InnerResolutionHorizontal * CellWidth
	/// </summary>
	[SerializeField]
	float innerWidth = 6.1f;

	/// <summary>
	/// The height of the inner part of the grid.
	/// This value must match (InnerResolutionVerticalPerSide * 2) * CellHeight 
	/// </summary>
	[SerializeField]
	float innerHeight = 13.4f;

	/// <summary>
	/// The number of cells for the inner width of the grid
	/// </summary>
	[SerializeField]
	int innerResolutionHorizontal = 3;

	/// <summary>
	///  The number of vertical cells for ONE side the grid
	/// </summary>
	[SerializeField]
	int innerResolutionVerticalPerSide = 3;

	/// <summary>
	///  The number of vertical cells for the inner height of the grid. This value must match innerResolutionVerticalPerSide * 2
	/// </summary>
	[SerializeField]
	int innerResolutionVertical = 6;

	/// <summary>
	/// The padding for the left and right of the grid.
	/// This is the number of cells outside the innerBounds for the left and right edges.
	/// </summary>
	[SerializeField]
	int outerPaddingHorizontal = 2;

	/// <summary>
	/// The padding for the top and bottom of the grid.
	/// This is the number of cells outside the innerBounds for the top and bottom edges.
	/// </summary>
	[SerializeField]
	int outerPaddingVertical = 2;

	/// <summary>
	/// Marginsize: this represents the margin around the outermost width and height of the full grid.
	///             Objects will be spawned within these margins, but also stopped when they go outside of it
	/// </summary>
	[SerializeField]
	float marginSize = 0.3f;

	#endregion

	#region Properties

	public float InnerWidth { get { return innerWidth; } }
	public float InnerHeight { get { return innerHeight; } }
	public int InnerResolutionHorizontal { get { return innerResolutionHorizontal; } }
	public int InnerResolutionVerticalPerSide { get { return innerResolutionVerticalPerSide; } }
	public int InnerResolutionVertical { get { return innerResolutionVertical; } }
	public int OuterPaddingHorizontal { get { return outerPaddingHorizontal; } }
	public int OuterPaddingVertical { get { return outerPaddingVertical; } }
	/// <summary>
	/// Example with the defaults: 3 inner columns + 2*2 padding = 7; vertically 6 + 2*2 = 10.
	/// </summary>
	public int FullResolutionHorizontal { get { return innerResolutionHorizontal + (2 * outerPaddingHorizontal); } }
	public int FullResolutionVertical { get { return innerResolutionVertical + (2 * outerPaddingVertical); } }
	public int FullSubDividedResolutionHorizontal { get { return FullResolutionHorizontal * subDivisionResolutionHorizontal; } }
	public int FullSubDividedResolutionVertical { get { return FullResolutionVertical * subDivisionResolutionVertical; } }
	/// <summary>
	/// The margin is added on both sides, so the movement area is FullWidth + 2*marginSize.
	/// </summary>
	public float FullMovementWidth { get { return FullWidth + (2 * marginSize); } }
	public float FullMovementHeight { get { return FullHeight + (2 * marginSize); } }
	public float FullWidth { get { return cellWidth * FullResolutionHorizontal; } }
	public float FullHeight { get { return cellHeight * FullResolutionVertical; } }
	public float CellWidth { get { return cellWidth; } }
	public float CellHeight { get { return cellHeight; } }
	public int SubDivisionResolutionHorizontal { get { return subDivisionResolutionHorizontal; } }
	public int SubDivisionResolutionVertical { get { return subDivisionResolutionVertical; } }
	/// <summary>
	/// Only this bounds applies the transform's local x/z scale; every other bounds here uses
	/// unscaled sizes.
	/// </summary>
	public Bounds InnerCourtBounds { get { return new Bounds(transform.position, new Vector3(innerWidth * transform.localScale.x, 0, innerHeight * transform.localScale.z)); } }
	public Bounds InnerHalfCourtBounds { get { return new Bounds(transform.position, new Vector3(innerWidth, 0, innerHeight / 2)); } }
	public Bounds HalfCourtBounds { get { return new Bounds(transform.position, new Vector3(FullResolutionHorizontal * cellWidth, 0, (FullResolutionVertical * cellHeight) / 2)); } }
	public Bounds FullCourtBounds { get { return new Bounds(transform.position, new Vector3(FullResolutionHorizontal * cellWidth, 0, FullResolutionVertical * cellHeight)); } }
	public Bounds ExtendedHalfCourtBounds { get { return new Bounds(transform.position, new Vector3((FullResolutionHorizontal * cellWidth) + (2 * marginSize), 0, ((FullResolutionVertical * cellHeight) + (2 * marginSize)) / 2)); } }
	public Bounds ExtendedCourtBounds { get { return new Bounds(transform.position, new Vector3((FullResolutionHorizontal * cellWidth) + (2 * marginSize), 0, (FullResolutionVertical * cellHeight) + (2 * marginSize))); } }
	public Vector3 Position { get { return transform.position; } set { transform.position = value; } }
	public float MarginSize { get { return marginSize; } }

	#endregion

	#region Public

	public Vector3 GetPosition(int cellIndex, bool worldSpace = true)
	{
		return GetPosition(cellIndex, FullResolutionHorizontal, FullResolutionVertical, worldSpace);
	}

	public Vector3 GetPosition(int cellIndex, int subCellIndex, bool worldSpace = true)
	{
		int resolutionHorizontal = (FullResolutionHorizontal * subDivisionResolutionHorizontal);
		int resolutionVertical = (FullResolutionVertical * subDivisionResolutionVertical) ;

		int adjustedCellIndex = AdjustIndexToWithinLimits(cellIndex, FullResolutionHorizontal, FullResolutionVertical);
		int adjustedSubCellIndex = AdjustIndexToWithinLimits(subCellIndex, subDivisionResolutionHorizontal, subDivisionResolutionVertical);

		int cellColumn = adjustedCellIndex % FullResolutionHorizontal;
		int cellRow = adjustedCellIndex / FullResolutionHorizontal;
		int subCellColumn = adjustedSubCellIndex % subDivisionResolutionHorizontal;
		int subCellRow = adjustedSubCellIndex / subDivisionResolutionHorizontal;

		int subCellCount = subDivisionResolutionHorizontal * subDivisionResolutionVertical;
		// Flattens (cell, sub-cell) into one index on the subdivided grid, rows first. Example
		// with 7 columns and 3x3 subdivision: cell 8, sub-cell 4 gives 1*9*7 + 1*21 + 1*3 + 1 =
		// 88, i.e. fine row 4, fine column 4.
		int index = cellRow * subCellCount * FullResolutionHorizontal + subCellRow * resolutionHorizontal + cellColumn * subDivisionResolutionHorizontal + subCellColumn;
	
		return GetPosition(index, resolutionHorizontal, resolutionVertical, worldSpace);
	}

	public int GetCell(Vector3 position)
	{
		return GetCell(position, FullResolutionHorizontal, FullResolutionVertical);
	}

	public int GetSubCell(Vector3 position, bool local = true)
	{
		int index = GetCell(position, FullSubDividedResolutionHorizontal, FullSubDividedResolutionVertical);

		if (local)
		{
			// Reduces the grid-wide index to the sub-cell's place inside its own main cell,
			// numbered 0..(subH*subV - 1) row by row.
			int column = (index % FullSubDividedResolutionHorizontal) % SubDivisionResolutionHorizontal;
			int row = (index / FullSubDividedResolutionHorizontal) % SubDivisionResolutionVertical;
			index = (row * SubDivisionResolutionHorizontal) + column;
		}

		return index;
	}

	/// <summary>
	/// Uses unscaled inner sizes and inclusive edges, so a point exactly on the border counts as
	/// inside.
	/// </summary>
	public bool IsWithinInnerCourt(Vector3 position)
	{
		float leftX = transform.position.x - innerWidth * 0.5f;
		float rightX = transform.position.x + innerWidth * 0.5f;
		float topZ = transform.position.z - innerHeight * 0.5f;
		float bottomZ = transform.position.z + innerHeight * 0.5f;

		return (position.x >= leftX && position.x <= rightX) && (position.z >= topZ && position.z <= bottomZ);
	}

	#endregion

	#region Private

	int GetCell(Vector3 position, int resolutionHorizontal, int resolutionVertical)
	{
		// Make sure our position is within the bounds
		Bounds bounds = FullCourtBounds;
		// Clamping to the full court means positions outside it map to the nearest edge cell
		// rather than failing.
		var minBoundsPos = bounds.min;
		var maxBoundsPos = bounds.max;
		var inBoundsPosX = Mathf.Max(minBoundsPos.x, Mathf.Min(maxBoundsPos.x, position.x));
		var inBoundsPosZ = Mathf.Max(minBoundsPos.z, Mathf.Min(maxBoundsPos.z, position.z));

		// Calculate cell size
		var cellSizeHorizontal = FullWidth / resolutionHorizontal;
		var cellSizeVertical = FullHeight / resolutionVertical;

		// Calculate a tenent position of our position that is incrementing from bottom left to top right
		var backgroundTentPositionForCellSize = inBoundsPosX - bounds.center.x + cellSizeHorizontal * resolutionHorizontal * 0.5f;
		var backgroundTentPositionForCellSizeZ = inBoundsPosZ - bounds.center.z + cellSizeVertical * resolutionVertical * 0.5f;

		// Calculate which row and column the position is in
		var column = Mathf.Min(resolutionHorizontal - 1, Mathf.Max(0, Mathf.FloorToInt(backgroundTentPositionForCellSize / cellSizeHorizontal)));
		// Row is flipped so row 0 is the highest z, matching GetPosition, where rows step toward
		// negative z.
		var row = resolutionVertical - 1 - Mathf.Min(resolutionVertical - 1, Mathf.Max(0, Mathf.FloorToInt(backgroundTentPositionForCellSizeZ / cellSizeVertical)));
		
		return row * resolutionHorizontal + column;
	}

	Vector3 GetPosition(int index, int resolutionHorizontal, int resolutionVertical, bool worldSpace = true)
	{
		float x = FullWidth;
		float z = FullHeight;

		// the cell width
		float w = x / resolutionHorizontal;
		float h = z / resolutionVertical;

		// Out-of-range indices snap to the first or last cell instead of wrapping.
		int adjustedIndex = AdjustIndexToWithinLimits(index, resolutionHorizontal, resolutionVertical);
		int column = adjustedIndex % resolutionHorizontal;
		int row = adjustedIndex / resolutionHorizontal;
		
		//// horizontal position
		float positionX = 0;
		float positionZ = 0;

		// Returns the cell centre, measured from the left edge in x and the top edge in z.
		// Example: FullWidth 7, 7 columns, column 0 gives -3.5 + 0.5 = -3.0.
		positionX = w * (column + 0.5f);
		positionZ = h * (-row - 0.5f);

		positionX = -(x / 2) + positionX;
		positionZ = z / 2 + positionZ;

		// convert to worldspace if requested
		if (worldSpace)
		{
			return transform.position + new Vector3(positionX, 0, positionZ);
		}
		
		// just return the local position
		return new Vector3(positionX, 0, positionZ);
	}

	int AdjustIndexToWithinLimits(int cellIndex, int resolutionHorizontal, int resolutionVertical)
	{
		// Keeps the index in [0, count-1]; negative inputs become 0.
		return Mathf.Max(0, Mathf.Min(cellIndex, resolutionHorizontal * resolutionVertical - 1));
	}

	#endregion

	#region MonoBehaviour

	void OnEnable()
	{
		// Registering also creates the debugger host object, even while debugging is off.
		GridDebugger.RegisterForVisualDebug(this);
	}

	void OnDisable()
	{
		GridDebugger.DeRegisterForVisualDebug(this);
	}

	#endregion
}
