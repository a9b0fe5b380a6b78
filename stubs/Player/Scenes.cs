// Stand-in for the game's Unity scenes: for each scene name the code loads, a builder of the roots it holds (see README.md).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// In build order (OnLevelWasLoaded gets the index). Each builder makes its roots with Host.Root and sets values with Host.Set.
	public static readonly Dictionary<string, Action> Table = new Dictionary<string, Action>
	{
		["Startup"] = () => Host.Root("GameFramework", typeof(GameFramework)),
		["ForceUpdate"] = ForceUpdate,
		["MainMenu"] = MainMenu,
		["LoadingScene"] = LoadingScene,
		["GameScene"] = GameScene,
		["InventoryScene"] = InventoryScene,
		["CreditsScene"] = CreditsScene,
		["LocalAnalyticsScene"] = LocalAnalyticsScene,
	};
}
