/*
 * Action kinds, ball curves (StrikeFast and StrikeSlow are strikes) and combinable Strength flags.
 */
using System;

public enum ActionType
{
	Spike,
	Sunback,
	BlockFront,
	BlockSideFar,
	BlockSideNear,
	BlockHead,
	BlockHeadJump,
	BlockNet,
	ServeToss,
	ServeKick
}

public enum CurveType
{
	LiftUp,
	Normal,
	StrikeFast,
	StrikeSlow
}

[Flags]
public enum Strength
{
	Strong = 1,
	Weak = 2
}
