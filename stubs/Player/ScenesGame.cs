// Stand-in for the Unity scene GameScene: its root objects (see Scenes.cs).
using UnityEngine;

public static partial class Scenes
{
	static void GameScene() { }
}
