/*
 * Flag values, one bit each, so states can be combined.
 */
using System;

[Flags]
public enum GameState
{
	Serve = 1,
	DefendServe = 2,
	Normal = 4,
	CounterAttack = 8,
	DefendCounterAttack = 16
}
