/*
 * Tests of the game's startup path, driven through a scripted Game whose Do runs commands such as
 * wait, click, key and net, and returns the log they produced. Each test checks what the game does
 * through its scenes, PlayerPrefs, log lines and the Screen() text dump. Menu brings a fresh game
 * to the main menu for most tests. Some tests end one Game and start another on its Data to check
 * what survives a restart. The billing test sets a static flag and always clears it in finally.
 */
using Galretix.Framework.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 3: the game starts, with its services, persistence, loading, force update, audio settings and credits.
public class StartupTests
{
	/// <summary>
	/// The live progress of whichever Game ran last, read again at every use, so it follows a
	/// restart.
	/// </summary>
	static GameProgress Progress => GameDataManager.Instance.GameProgress;

	// Startup, then touch to play (signs in and syncs with the cloud); a new player's daily reward is dismissed.
	static Game Menu()
	{
		var g = new Game();
		g.Do("wait 1.5", "click TouchToPlay", "wait 3", "click DoneButton", "wait 1");
		return g;
	}

	/// <summary>
	/// Compares only the first occurrence of each text. If then never appears, IndexOf gives -1 and
	/// the result is false, so a missing later line fails the order check.
	/// </summary>
	static bool Before(string log, string first, string then) => log.IndexOf(first) >= 0 && log.IndexOf(first) < log.IndexOf(then);

	[Fact]
	public void StartupBringsUpTheServicesInOrderThenMainMenuAfterHalfASecond()
	{
		var g = new Game();
		g.Do("wait 0.4");
		string log = g.Log.ToString();
		Assert.True(Before(log, "version compatibility, True", "[GoogleIAB] billing service bound"));
		Assert.True(Before(log, "billing service bound", "[GoogleAnalyticsV4] session start"));
		Assert.True(Before(log, "session start", "[IAPManager] Query inventory successful!"));
		// An interstitial is already cached before the main menu loads.
		Assert.True(AdManager.Instance.HasCachedAd(AdType.Interstitial));
		Assert.NotNull(GameObject.Find("_AudioManager/Master/Group: BGM"));
		Assert.Equal("Startup", Application.loadedLevelName);
		// The menu has started before the next command: its hidden pages take no click.
		log = g.Do("wait 0.1", "click PlayButton");
		Assert.Contains("No clickable button PlayButton", log);
		Assert.DoesNotContain("Exception", log);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ConfigAndProgressAreKeptAcrossRunsAndAnOlderProgressIsUpgraded()
	{
		var g = new Game();
		g.Do("wait 1");
		GameDataManager.Instance.GameConfig.SFXOn = false;
		Progress.Coins = 4321;
		// 7 is binary 111, so three pieces are set; 511 is 2^9 - 1, so all nine are set. These
		// counts give the 3 and 9 checked after the upgrade.
		Progress.ItemProgress[0]["T2"] = 7; // 3 pieces of 9
		Progress.ItemProgress[1]["S2"] = 511; // all pieces
		GameDataManager.Instance.Save();
		// Marking the stored progress as version 0 makes the next run take the upgrade path, which
		// then stores version 1.
		PlayerPrefs.SetInt("GameProgressVersion", 0);
		PlayerPrefs.Save();

		// A second run on the first run's stored data, so only what was persisted can pass the
		// checks below.
		new Game(data: g.Data).Do("wait 0.1");
		Assert.False(GameDataManager.Instance.GameConfig.SFXOn);
		Assert.Equal(4321, Progress.Coins);
		Assert.True(Progress.FirstStartPlay);
		Assert.Equal(new[] { 3, 9, 0 }, Progress.UnlockPiecesCount);
		Assert.Equal(new[] { 0, 1, 0 }, Progress.UnlockItemsCount);
		Assert.Equal(1, PlayerPrefs.GetInt("GameProgressVersion"));
	}

	[Fact]
	public void ANewerStoredVersionShowsForceUpdateWhoseButtonsOpenTheStoreAndQuit()
	{
		var g = new Game();
		// A stored data version of 2 is newer than this build, so the next run opens ForceUpdate.
		PlayerPrefs.SetInt("GameDataVersion", 2);
		PlayerPrefs.Save();
		g = new Game(data: g.Data);
		g.Do("wait 1");
		Assert.Equal("ForceUpdate", Application.loadedLevelName);
		Assert.Contains("Title: New Updates", g.Screen());
		// No billing line shows that ForceUpdate halts startup before the services come up.
		Assert.DoesNotContain("billing service bound", g.Log.ToString());
		Assert.Contains("OpenURL market://details?id=com.syvivex.rollspike", g.Do("click GetLatestButton"));
		Assert.False(Host.QuitRequested);
		g.Do("click QuitButton");
		Assert.True(Host.QuitRequested);
		// Quitting leaves the newer stored version in place, so every later start shows
		// ForceUpdate again.
		Assert.Equal(2, PlayerPrefs.GetInt("GameDataVersion"));
	}

	[Fact]
	public void LoadLevelGoesThroughLoadingSceneHeldUntilTheFadeWithASilentCloudPush()
	{
		var g = Menu();
		// The coin bar is shown first, so its hidden state during loading is a real change.
		CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Visible);
		string log = g.Do("click SettingButton", "click CreditsButton", "wait 1.6");
		Assert.False(UnityEngine.Object.FindObjectOfType<TokenBar>().IsVisible);
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		Assert.True(Before(log, "[CloudSaveManager] saving game to cloud...", "committed saved game rollspike_save: Coins : "));
		Assert.DoesNotContain("Connecting", g.Screen());
		Transform fade = ScreenFadeManager.Instance.transform.GetChild(0);
		Assert.True(fade.gameObject.activeSelf);
		// Alpha 1 means the fade is fully opaque while the loading scene is held.
		Assert.Equal(1f, fade.GetChild(0).GetComponent<Image>().color.a);
		// CreditsScene arrives only after 1.6 + 1.2 seconds, and the fade clears 0.6 seconds after
		// that.
		g.Do("wait 1.2");
		Assert.Equal("CreditsScene", Application.loadedLevelName);
		g.Do("wait 0.6");
		Assert.False(fade.gameObject.activeSelf);
	}

	[Fact]
	public void EscapeRunsTheTopBackHandlerAndAMessageBoxIsAnswered()
	{
		var g = Menu();
		int count = BackNavigation.Instance.EventStackCount();
		g.Do("click ShopButton", "wait 1", "net off", "click rollspike.coin6");
		Assert.Contains("Title: Purchase Failed", g.Screen());
		g.Do("click OkButton", "wait 0.1");
		Assert.DoesNotContain("Purchase Failed", g.Screen());
		// One handler above the baseline is left: the shop's own, after the message box removed
		// its handler.
		Assert.Equal(count + 1, BackNavigation.Instance.EventStackCount());
		// Escape closes the second failure box because it holds the top handler. The shop stays
		// open.
		g.Do("click rollspike.coin6", "key Escape", "wait 0.1");
		Assert.DoesNotContain("Purchase Failed", g.Screen());
		Assert.Contains("TokenShop/rollspike.coin6", g.Screen());
		g.Do("key Escape", "wait 1");
		Assert.DoesNotContain("TokenShop", g.Screen());
		Assert.Equal(count, BackNavigation.Instance.EventStackCount());
	}

	[Fact]
	public void MusicAndSoundTogglesMuteTheirGroupsAndAreSaved()
	{
		var g = Menu();
		AudioSource bgm = GameObject.Find("_AudioManager/Master/Group: BGM/Channel: InGame").GetComponent<AudioSource>();
		Assert.True(bgm.isPlaying && bgm.loop && !bgm.mute);
		Assert.Equal("MainMenu", bgm.clip.name);
		g.Do("click SettingButton", "click MusicOff", "click SoundOff");
		Assert.True(bgm.mute);
		Assert.True(GameObject.Find("_AudioManager/Master/Group: SFX/Channel: UISFX").GetComponent<AudioSource>().mute);
		// The config in PlayerPrefs is read back directly, so the toggles must be saved at once,
		// not only on quit.
		GameConfig saved = Serializer.DeserializeFromString<GameConfig>(PlayerPrefs.GetString("GameConfigSlot"));
		Assert.False(saved.BGMOn || saved.SFXOn);
		g.Do("click MusicOn");
		Assert.False(bgm.mute);
		Assert.True(GameDataManager.Instance.GameConfig.BGMOn);
	}

	[Fact]
	public void CreditsShowTheirPageAndAfterTenTapsTheEasterEggThenBackToMainMenu()
	{
		var g = Menu();
		g.Do("click SettingButton", "click CreditsButton", "wait 5");
		Assert.Contains("CreditsMenu/CreditsPage: Credits", g.Screen());
		Assert.InRange(UnityEngine.Object.FindObjectOfType<AutoScrollRect>().verticalNormalizedPosition, 0.8f, 0.99f); // scrolling up by itself
		// Nine taps are one short of the easter egg. The tenth shows it.
		for (int i = 0; i < 9; i++) g.Do("click C");
		Assert.DoesNotContain("easter egg", g.Screen());
		g.Do("click C");
		Assert.Contains("easterEggPage: You found the easter egg!", g.Screen());
		g.Do("key Escape");
		Assert.DoesNotContain("easter egg", g.Screen());
		g.Do("click BackButton", "wait 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void CoinsBoughtInTheShopAreOnlyProvisionedWhenBillingPays()
	{
		var g = Menu();
		int coins = Progress.Coins;
		g.Do("click ShopButton", "wait 1");
		Assert.Contains("[IAPManager] Purchase failed", g.Do("click rollspike.coin6", "wait 1"));
		Assert.Equal(coins, Progress.Coins);
		try
		{
			// A static flag makes the stub billing answer as paid. The finally block resets it so
			// no other test sees paid purchases.
			GoogleIAB.TestAnswerPaid = true;
			Assert.Contains("Consume succeeded for rollspike.coin7", g.Do("click rollspike.coin7", "wait 1"));
		}
		finally { GoogleIAB.TestAnswerPaid = false; }
		// A paid coin7 grants 36000 coins, both in memory and in the saved progress slot.
		Assert.Equal(coins + 36000, Progress.Coins);
		Assert.Equal(coins + 36000, Serializer.DeserializeFromString<GameProgress>(PlayerPrefs.GetString("GameProgressSlot")).Coins);
	}

	[Fact]
	public void ARewardedVideoPaysBeforeItClosesAndAnInterstitialCallsBackWhenClosed()
	{
		var g = Menu();
		int coins = Progress.Coins;
		g.Do("click ShopButton", "wait 1", "net off", "click VideoButton");
		Assert.Contains("Title: Video Unavailable", g.Screen());
		g.Do("click OkButton", "net on");
		Assert.Contains("event category=IAP action=IAPAds", g.Do("click VideoButton", "wait 2"));
		Assert.Equal(coins + 800, Progress.Coins);
		Assert.Contains("TokenBar/tokenCount/text: " + (coins + 800).ToString("n0"), g.Screen()); // set on close, after the reward

		int closed = 0;
		// ShowInterstitial returns true, but its close callback has not run yet. It runs during
		// the following 0.1 second wait.
		Assert.True(AdManager.Instance.ShowInterstitial(() => closed++, 0f));
		Assert.Equal(0, closed);
		g.Do("wait 0.1");
		Assert.Equal(1, closed);
	}

	[Fact]
	public void AnalyticsLogsEachHitAndSavesTheSessionOnPauseAndSceneLoads()
	{
		var g = Menu();
		Assert.Contains("event category=Config action=TotalTimeApp", g.Do("app pause"));
		Assert.Equal(1, PlayerPrefs.GetInt("AnalyticsRowCount"));
		Assert.True(StatisticsManager.AnalyticsData.Deserialize(PlayerPrefs.GetString("AnalyticsSessionData_0")).TotalAppTime > 0);
		g.Do("app resume", "wait 1");
		// A direct LoadLevel also logs the screen hit and saves a second analytics row.
		LoadingManager.Instance.LoadLevel("MainMenu");
		Assert.Contains("[GoogleAnalyticsV4] screen MainMenu", g.Log.ToString());
		Assert.Equal(2, PlayerPrefs.GetInt("AnalyticsRowCount"));
	}
}
