/*
 * Turns batches of raw input from the input manager into game commands for player one. HandleInput
 * copies the latest batch, and the next Update maps movement, strong and weak events to MOVE,
 * STRONG and WEAK commands and sends them to OnGameCommand subscribers. Each command carries a
 * per-kind counter that rises only when a key first appears after a frame without input. Every
 * batch is then dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameCommandTranslator : MonoBehaviour {

	[SerializeField]
	private InputManager inputManager;
	
	/// <summary>
	/// Running counter per command kind, all starting at 0 from ResetIds in Awake.
	/// </summary>
	private Dictionary<GameCommandEvent, int> ids;
	/// <summary>
	/// Keys already seen since the last frame without input, per slot, used to tell a new press
	/// from a held one.
	/// </summary>
	private Dictionary<PlayerSlot, List<InputEvent>> oldInputData;
	/// <summary>
	/// Only the most recent batch is kept: a newer one replaces it before Update runs, and Update
	/// sets it back to null.
	/// </summary>
	private Hashtable inputData;

	public bool InputEnabled{
		set{
			inputManager.TurnOnInput = value;
		}
	}

	public Action<GameCommand> OnGameCommand;

	private void Awake(){
		ids = new Dictionary<GameCommandEvent, int>();
		oldInputData = new Dictionary<PlayerSlot, List<InputEvent>>();
		oldInputData[PlayerSlot.PLAYER_1] = new List<InputEvent>();
		oldInputData[PlayerSlot.PLAYER_2] = new List<InputEvent>();
		ResetIds();
	}

	private void Start(){
		inputManager.OnCommandList += HandleInput;
	}

	private void Update(){
		// data goes to inputData -> some logic to input data -> dispatch game command
		if(inputData != null){
			foreach(InputEvent key in inputData.Keys){
				List<InputData> list = (List<InputData>) inputData[key];
				for(int i = 0; i < list.Count; i ++){
					InputData data = list[i];
					// only increment the id once per held command for user input
					if(data.player == PlayerSlot.PLAYER_1){
						GameCommandEvent command = GameCommandEvent.MOVE;
						bool isSendData = true;
						switch(key){
						case InputEvent.MOVEMENT:
							command = GameCommandEvent.MOVE;
							break;
						case InputEvent.STRONG_BUTTON_DOWN:
							command = GameCommandEvent.STRONG;
							break;
						case InputEvent.WEAK_BUTTON_DOWN:
							command = GameCommandEvent.WEAK;
							break;
						default:
							isSendData = false;
							break;
						}
						if(isSendData){
							if(!oldInputData[data.player].Contains(key)){
								// Example: the first STRONG_BUTTON_DOWN frame raises ids[STRONG]
								// from 0 to 1; while batches keep arriving with that key, later
								// commands reuse 1; after an empty frame the next press gets 2.
								ids[command] ++;
							}
							oldInputData[data.player].Add(key);
							DispatchGameCommand(new GameCommand(ids[command], command, PlayerType.HUMAN, data.player, data.inputData));
						}
					}
				}
			}
		}
		// True only when no batch came in since the previous Update, which resets held-key
		// tracking.
		if(inputData == null){
			// clear old input data
			oldInputData[PlayerSlot.PLAYER_1].Clear();
			oldInputData[PlayerSlot.PLAYER_2].Clear();
		}
		inputData = null;
	}
	
	public void Init(){
		inputManager.Init();
	}

	private void ResetIds(){
		ids[GameCommandEvent.MOVE] = 0;
		ids[GameCommandEvent.BALL] = 0;
		ids[GameCommandEvent.STRONG] = 0;
		ids[GameCommandEvent.WEAK] = 0;
	}
	
	/// <summary>
	/// Each list is copied, so later changes the input manager makes to its own lists do not reach
	/// the buffered batch.
	/// </summary>
	private void HandleInput(Hashtable inputData){
		if(this.inputData != null) this.inputData.Clear();
		this.inputData = null;
		this.inputData = new Hashtable();
		foreach(InputEvent key in inputData.Keys){
			List<InputData> list = (List<InputData>) inputData[key];
			this.inputData.Add(key, new List<InputData>(list));
		}
	}

	private void DispatchGameCommand(GameCommand command){
		if(OnGameCommand != null){
			OnGameCommand(command);
		}
	}
}
