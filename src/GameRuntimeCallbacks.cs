// Callbacks GameRuntime invokes on GameCore.
public delegate void PlayerCallback(PlayerSlot winner);
/// <summary>
/// Used where GameRuntime has nothing to pass back to GameCore.
/// </summary>
public delegate void VoidCallback();
public delegate void StringCallback(string caller);
