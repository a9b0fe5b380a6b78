// Stand-in for the Unity scene InventoryScene: its root objects (see Scenes.cs).
using UnityEngine;

public static partial class Scenes
{
	static void InventoryScene() { }
}
