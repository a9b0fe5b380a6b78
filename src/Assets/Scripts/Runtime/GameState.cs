using System;

// Bit flags: CharacterActionDataCollection's AllStates = (GameState)(-2) holds every state but Serve (bit 0).
[Flags]
public enum GameState
{
	Serve = 1,
	DefendServe = 2,
	Normal = 4,
	CounterAttack = 8,
	DefendCounterAttack = 16
}
