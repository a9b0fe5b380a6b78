/*
 * Immutable value type that wraps one grid cell index and prints it in a readable form for
 * logging.
 */
using UnityEngine;

public struct GridCellVO
{

	#region Members
	public readonly int Index;

	#endregion

	#region Constructor

	public GridCellVO(int index)
	{
		Index = index;
	}

	#endregion

	#region override method

	public override string ToString()
	{
		return "[GridCellVO] " + "Index: " + Index;
	}

	#endregion

}
