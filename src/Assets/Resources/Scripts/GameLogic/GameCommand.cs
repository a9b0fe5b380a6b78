/*
 * Immutable record of one game command: what happened, which kind of player and slot issued it, an
 * optional payload, an optional sequence ID and a success flag.
 */
using UnityEngine;

public class GameCommand{
	public readonly int ID;
	public readonly GameCommandEvent GameCommandEvent;
	public readonly PlayerType PlayerType;
	public readonly PlayerSlot PlayerSlot;
	public readonly object Data;
	public readonly bool IsSuccess;

	/// <summary>
	/// Leaves ID at its default of 0, so use the other overload when commands of the same kind must
	/// be told apart.
	/// </summary>
	public GameCommand(GameCommandEvent gameCommandEvent, PlayerType playerType, PlayerSlot playerSlot, object data, bool isSuccess = true){
		GameCommandEvent = gameCommandEvent;
		PlayerType = playerType;
		PlayerSlot = playerSlot;
		IsSuccess = isSuccess;
		Data = data;
	}

	public GameCommand(int id, GameCommandEvent gameCommandEvent, PlayerType playerType, PlayerSlot playerSlot, object data, bool isSuccess = true){
		ID = id;
		GameCommandEvent = gameCommandEvent;
		PlayerType = playerType;
		PlayerSlot = playerSlot;
		IsSuccess = isSuccess;
		Data = data;
	}
}
