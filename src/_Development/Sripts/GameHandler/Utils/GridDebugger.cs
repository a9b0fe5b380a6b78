/*
 * Keeps a static list of Grid components and draws each one as debug lines. Grid adds itself on
 * enable and removes itself on disable. The first registration, or switching debugging on, creates
 * a GameObject named "_GridDebugger" to host this component. Its Update draws every registered
 * grid each frame, but only while the shared debug flag is set, and the same flag silences both
 * Log overloads. Destroying the host clears the instance and the list, so the next Init builds a
 * fresh host.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridDebugger : MonoBehaviour
{

	private static GridDebugger instance;
	private static GameObject container;
	
	//---
	
	private static string name = "GridDebugger";
	private static bool isDebugEnabled = false;

	private static List<Grid> grids = new List<Grid>();
	
	#region General
	
	public static void Log(string message)
	{
		if (!isDebugEnabled)
		{
			return;
		}
		
		Debug.Log("[" + name + "] " + message);
	}

	public static void Log(string className, string message)
	{
		if (!isDebugEnabled)
		{
			return;
		}

		Debug.Log("[" + className + "] " + message);
	}

	#endregion

	#region VisualDebug

	public static void RegisterForVisualDebug(Grid grid)
	{
		// Init runs before the duplicate check, so a host with an Update loop exists as soon as
		// any grid registers, even while debugging is off.
		Init();

		// The duplicate check keeps each grid in the list once, so it is drawn once per frame
		// however often it is enabled.
		if (grids.Contains(grid))
		{
			return;
		}

		grids.Add(grid);
	}

	public static void DeRegisterForVisualDebug(Grid grid)
	{
		grids.Remove(grid);
	}

	#endregion
	
	#region Properties

	public static bool IsDebugEnabled { get { return isDebugEnabled; } set { 
		isDebugEnabled = value;

		if (isDebugEnabled)
		{
			// Only enabling creates the host. Disabling leaves it alive, and its Update then
			// returns early.
			Init(); 
		}
		 } }

	#endregion

	#region Create instance

	static void Init()
	{
		if (instance == null)
		{
			container = new GameObject("_GridDebugger");
			instance = container.AddComponent<GridDebugger>();
		}
	}

	#endregion

	#region Visual debugger

	static void InvalidateVisualDebug()
	{
		Grid grid;
		Vector3 vectorFrom = Vector3.zero;
		Vector3 vectorTo = Vector3.zero;

		for (int i = 0; i < grids.Count; i++)
		{
			grid = grids [i];
			Vector3 origin = new Vector3(grid.transform.position.x, 0f, grid.transform.position.z);

			//--- Draw full grid cells with subdivision -----

			int resX = (grid.InnerResolutionHorizontal + (grid.OuterPaddingHorizontal * 2)) * grid.SubDivisionResolutionHorizontal;
			// Both sides' rows and padding are doubled before subdividing. With the defaults, (3 +
			// 2) * 2 * 3 gives 30 sub-rows, and resX is (3 + 2 * 2) * 3 = 21.
			int resZ = ((grid.InnerResolutionVerticalPerSide + grid.OuterPaddingVertical) * 2) * grid.SubDivisionResolutionVertical;

			float cellWidth = grid.CellWidth / grid.SubDivisionResolutionHorizontal;
			float cellHeight = grid.CellHeight / grid.SubDivisionResolutionVertical;

			// Lines are raised 0.01 above the grid's own height. Origin has y set to zero, so the
			// height comes only from this offset.
			vectorFrom.y = grid.transform.position.y + 0.01f;
			vectorTo.y = vectorFrom.y;

			vectorFrom.z = cellHeight * resZ * 0.5f;
			vectorTo.z = -cellHeight * resZ * 0.5f;

			// render columns
			for (int column = 0; column <= resX; column++)
			{
				// Lines are centred on the origin. With resX = 21, column 0 sits at -10.5 cell
				// widths and column 21 at +10.5, so resX + 1 lines bound resX cells.
				vectorFrom.x = cellWidth * ( column - (resX * 0.5f) );
				vectorTo.x = vectorFrom.x;
				Debug.DrawLine(origin + vectorFrom, origin + vectorTo, Color.cyan);
			}

			vectorFrom.x = cellWidth * resX * 0.5f;
			vectorTo.x = -cellWidth * resX * 0.5f;

			// render rows
			for (int row = 0; row <= resZ; row++)
			{
				vectorFrom.z = cellHeight * (row - (resZ * 0.5f) );
				vectorTo.z = vectorFrom.z;
				Debug.DrawLine(origin + vectorFrom, origin + vectorTo, Color.cyan);
			}

			//--- Draw full grid cell main cells -----

			resX = grid.InnerResolutionHorizontal + (grid.OuterPaddingHorizontal * 2);
			resZ = (grid.InnerResolutionVerticalPerSide + grid.OuterPaddingVertical) * 2;

			cellWidth = grid.CellWidth;
			cellHeight = grid.CellHeight;

			vectorFrom.z = cellHeight * resZ * 0.5f;
			vectorTo.z = -cellHeight * resZ * 0.5f;

			// render columns
			for (int column = 0; column <= resX; column++)
			{
				vectorFrom.x = cellWidth * ( column - (resX * 0.5f) );
				vectorTo.x = vectorFrom.x;
				Debug.DrawLine(origin + vectorFrom, origin + vectorTo, Color.red);
			}

			vectorFrom.x = cellWidth * resX * 0.5f;
			vectorTo.x = -cellWidth * resX * 0.5f;

			// render rows
			for (int row = 0; row <= resZ; row++)
			{
				vectorFrom.z = cellHeight * (row - (resZ * 0.5f) );
				vectorTo.z = vectorFrom.z;
				Debug.DrawLine(origin + vectorFrom, origin + vectorTo, Color.red);
			}

			//--- Draw grid bounds -----

			vectorFrom.x = -(grid.FullWidth * 0.5f + grid.MarginSize);
			// vectorFrom is the top-left corner of the rectangle widened by the margin, and
			// vectorTo is the opposite corner. Two edges drawn from each corner close the outline.
			vectorTo.x = vectorFrom.x * -1;

			vectorFrom.z = (grid.FullHeight * 0.5f + grid.MarginSize) ;
			vectorTo.z = vectorFrom.z * -1;

			Vector3 right = Vector3.right * (grid.FullWidth + (grid.MarginSize * 2));
			Vector3 up = Vector3.forward * (grid.FullHeight + (grid.MarginSize * 2));

			Debug.DrawLine(origin + vectorFrom, origin + vectorFrom + right, Color.white);
			Debug.DrawLine(origin + vectorFrom, origin + vectorFrom - up, Color.white);
			Debug.DrawLine(origin + vectorTo, origin + vectorTo - right, Color.white);
			Debug.DrawLine(origin + vectorTo, origin + vectorTo + up, Color.white);
		}
	}

	#endregion

	// Update is called once per frame
	void Update () 
	{
		if (!isDebugEnabled)
		{
			return;
		}

		InvalidateVisualDebug();
	}

	#region Destroy instance

	void OnDestroy () 
	{
		// Clearing the static fields lets a later Init build a new host. Grids registered earlier
		// are dropped and are only drawn again after they are re-enabled.
		instance = null;

		// remove global instance
		Destroy(container);
		container = null;

		grids.Clear();
	}

	#endregion

}
