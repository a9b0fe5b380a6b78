// Stand-in for UnityEngine.KeyCode (Unity engine): the keys the game and the Player name, with Unity's names.
namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Escape,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Keypad1, Keypad2,
		A, D, E, F, G, H, J, O, P, Q, S, W, Z
	}
}
