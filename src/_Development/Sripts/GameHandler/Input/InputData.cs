/// <summary>
/// Carries one input event with its player slot and an untyped payload.
/// </summary>
public class InputData
{

	public InputData(){
	}

	public PlayerSlot player{get;set;}
	public InputEvent inputEvent{get;set;}
	public object inputData{get;set;}
}
