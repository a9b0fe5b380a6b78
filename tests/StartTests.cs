using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartupBringsUpTheServicesThenLoadsMainMenu()
	{
		var g = new Game();
		g.Do("wait 1");
		string log = g.Log.ToString();
		Assert.Contains("[AdManager] Initialized", log);
		Assert.Contains("session start", log);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("GameDataVersion"));
	}
}
