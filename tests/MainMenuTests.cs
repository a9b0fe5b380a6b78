/*
 * Drives the main menu through the Game harness: each test starts an engine on Startup, sends
 * waits, clicks, keys, touches and method calls, then checks the printed screen, the log and the
 * GameData, GameProgress and GameConfig that result. Menu brings a new player past touch-to-play
 * and the daily reward, Stadiums goes on to the stadium page, and RateUs zeroes the managers'
 * statics by reflection before starting. Several tests start a second Game on the same data
 * folder, which resets the host and reloads, to check what the first run saved.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// Issue 4: the main menu, from Startup through the MainMenu scene's pages.
public class MainMenuTests
{
	/// <summary>
	/// Both read through the singleton on every use, so asserts after a second Game see whatever
	/// instance is current then.
	/// </summary>
	static GameData Data => GameDataManager.Instance.GameData;
	static GameProgress Progress => GameDataManager.Instance.GameProgress;

	// Startup, then touch to play; a new player's daily reward is dismissed.
	static Game Menu(string data = null)
	{
		// The named argument keeps the Startup scene; a null data folder gives a new temporary
		// one, so each call is a new player unless a folder is passed.
		var g = new Game(data: data);
		g.Do("wait 1.5", "click TouchToPlay", "wait 3", "click DoneButton", "wait 1");
		return g;
	}

	// Statics of the menu's managers outlive a run; a new process starts them at zero.
	static void FreshStatics()
	{
		// Static fields are set with a null target; tests run one at a time, so values left by an
		// earlier test would otherwise change when the rate question and announcement appear.
		foreach (var (type, name) in new[] { (typeof(RateUsManager), "lastShownWinCount"), (typeof(RateUsManager), "ratingShowCount"), (typeof(MainMenuDialogManager), "occurenceCount") })
			type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
	}

	[Fact]
	public void TouchToPlayPullsTheCloudThenShowsTheMainPage()
	{
		var g = new Game();
		g.Do("wait 2");
		Assert.Contains("TouchToPlayText: TOUCH TO PLAY", g.Screen());
		// The log of the touch alone is searched, so the cloud load must happen within those three
		// seconds.
		Assert.Contains("successfully loaded saved game", g.Do("click TouchToPlay", "wait 3"));
		Assert.Contains("MainMenuPage/PlayButton: PLAY", g.Screen());
		Assert.DoesNotContain("TOUCH TO PLAY", g.Screen());
		Assert.Equal(MenuPage.MAIN, Data.CurrentMenuPage);
	}

	[Fact]
	public void BothPlayersChooseATeamButNotALockedOne()
	{
		var g = Menu();
		// Slot 5 holds Malaysia, locked for a new player, so the Next press finds no clickable
		// button and the page stays on player 1.
		g.Do("click PlayButton", "wait 2", "click Slots/5/UiTemplate(Clone)", "click Slots/5/UiTemplate(Clone)", "wait 1");
		Assert.Contains("CountryTextBox: Malaysia", g.Screen());
		Assert.Contains("No clickable button", g.Do("click NextButton", "wait 2"));
		Assert.Contains("Title1: PLAYER 1", g.Screen());
		g.Do("click Slots/2/UiTemplate(Clone)", "click Slots/2/UiTemplate(Clone)", "wait 1", "click NextButton", "wait 2");
		Assert.Contains("Title2: PLAYER 2", g.Screen());
		Assert.Contains("CountryTextBox: Philippines", g.Screen());
		// Back returns to player 1's page; the asserts fix which team that page then shows.
		g.Do("click BackButton", "wait 2");
		Assert.Contains("Title1: PLAYER 1", g.Screen());
		Assert.Contains("CountryTextBox: Indonesia", g.Screen());
		Host.Mobile = true; // a finger drags the list on, also after its middle cell was asked to the middle
		// The two calls move the list before the finger drags it 30 pixels right, and Myanmar must
		// still end up in the middle.
		g.Do("call UiScrolling.MoveUiSlotToMain 3 false", "call UiScrolling.MoveUiIndexToMain 1 false", "touch 400 300 down", "touch 430 300 down", "touch 430 300 up", "wait 2");
		Assert.Contains("CountryTextBox: Myanmar", g.Screen());
		g.Do("click StateOff");
		// The second run reads the saved config, so clicking StateOff must have saved
		// ShowCharacterInfo as false.
		new Game(data: g.Data);
		Assert.False(GameDataManager.Instance.GameConfig.ShowCharacterInfo);
	}

	// To the stadium page: player 1 and player 2 take the first team.
	static Game Stadiums()
	{
		var g = Menu();
		// The two Next presses accept the first team for each player unchanged.
		g.Do("click PlayButton", "wait 2", "click NextButton", "wait 2", "click NextButton", "wait 2");
		return g;
	}

	[Fact]
	public void TheStadiumIsChosenAmongTheUnlockedOnes()
	{
		var g = Stadiums();
		Assert.Contains("StadiumName: Malaysia", g.Screen());
		g.Do("click Slots/4/UiTemplate(Clone)", "click Slots/4/UiTemplate(Clone)", "wait 1");
		Assert.Contains("StadiumName: Thailand", g.Screen());
		Assert.Contains("StadiumPage/Lock: LOCKED", g.Screen());
		// A locked stadium blocks Next; picking slot 2 brings back Malaysia and its Next button.
		Assert.Contains("No clickable button", g.Do("click NextButton"));
		g.Do("click Slots/2/UiTemplate(Clone)", "click Slots/2/UiTemplate(Clone)", "wait 1");
		Assert.Contains("StadiumPage/NextButton: NEXT", g.Screen());
		Assert.Contains("StadiumName: Malaysia", g.Screen());
		g.Do("click BackButton", "wait 2");
		Assert.Contains("Title2: PLAYER 2", g.Screen());
		g.Do("click NextButton", "wait 2");
		// Going back to player 2 and forward again keeps the stadium chosen before.
		Assert.Contains("StadiumName: Malaysia", g.Screen());
		g.Do("click NextButton", "wait 2");
		Assert.Contains("EffectName: Classic", g.Screen());
	}

	[Fact]
	public void TheBallEffectIsPreviewedAndChosen()
	{
		var g = Stadiums();
		g.Do("click NextButton", "wait 2");
		Assert.Contains("EffectName: Classic", g.Screen());
		// The effect preview is switched on while the effect page shows.
		Assert.True(UnityEngine.Object.FindObjectOfType<ShowCaseEffectManager>().isOn);
		g.Do("click Slots/4/UiTemplate(Clone)", "click Slots/4/UiTemplate(Clone)", "wait 1");
		Assert.Contains("EffectName: Sakura", g.Screen());
		Assert.Contains("EffectPage/Lock: LOCKED", g.Screen());
		Assert.Contains("No clickable button", g.Do("click NextButton"));
		g.Do("click Slots/2/UiTemplate(Clone)", "click Slots/2/UiTemplate(Clone)", "wait 1");
		Assert.Contains("EffectPage/NextButton: NEXT", g.Screen());
		Assert.Contains("EffectName: Classic", g.Screen());
		g.Do("click BackButton", "wait 2");
		Assert.Contains("StadiumName: Malaysia", g.Screen());
		g.Do("click NextButton", "wait 2", "click NextButton", "wait 2");
		Assert.Contains("GameRoundPage/NextButton: START", g.Screen());
	}

	[Fact]
	public void TheChoicesGoIntoGameDataAndTheMatchLoads()
	{
		var g = Menu();
		// Player 1 takes slot 4, which the asserts show is T2; player 2, the stadium and the
		// effect keep the first entries, and Round5 sets five rounds.
		g.Do("click PlayButton", "wait 2", "click Slots/4/UiTemplate(Clone)", "click Slots/4/UiTemplate(Clone)", "wait 1", "click NextButton", "wait 2",
			"click NextButton", "wait 2", "click NextButton", "wait 2", "click NextButton", "wait 2", "click Round5");
		// The load is logged by the click itself; the scene is only in place after the later wait.
		string log = g.Do("click NextButton");
		Assert.Contains("screen GameScene", log);
		Assert.Equal("T2", Data.Team1.TeamID);
		Assert.Equal("T1", Data.Team2.TeamID);
		Assert.Equal("S1", Data.Stadium.StadiumID);
		Assert.Equal("E1", Data.EffectPackage1.ID);
		Assert.Equal(Data.Team2.EffectID, Data.EffectPackage2.ID);
		Assert.Equal(5, Data.GameRoundMode);
		Assert.Equal(GamePlayMode.INGAME, Data.GamePlayMode);
		g.Do("wait 5");
		Assert.Equal("GameScene", Application.loadedLevelName);
	}

	[Fact]
	public void TheTutorialButtonStartsTheTutorialMatch()
	{
		var g = Menu();
		// The volume is set in the menu, and the assert reads the InGame channel's source after
		// GameScene has loaded.
		g.Do("call AudioManager.SetVolume 0.5 BGM InGame", "click TutorialButton", "wait 5");
		Assert.Equal(GamePlayMode.TUTORIAL, Data.GamePlayMode);
		Assert.Equal(MenuPage.TUTORIAL, Data.CurrentMenuPage);
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(0.5f, GameObject.Find("_AudioManager/Master/Group: BGM/Channel: InGame").GetComponent<AudioSource>().volume); // the match's music too
	}

	[Fact]
	public void SettingsOpenAndCloseAndTheOtherButtonsLeadOn()
	{
		var g = Menu();
		g.Do("click SettingButton", "wait 1");
		Assert.Contains("SettingPage/CreditsButton: CREDITS", g.Screen());
		g.Do("click MusicOff");
		// Music off chosen while sound stays on; the same three lines must show again in a later
		// run.
		const string chosen = "musicControl/MusicOff/activeState: CHOSEN\nSettingPage/sfxControl/SoundOn: SOUND ON\nSettingPage/sfxControl/SoundOn/activeState: CHOSEN";
		Assert.Contains(chosen, g.Screen());
		// Escape closes the page, and BGMOn is already false afterwards.
		g.Do("key Escape", "wait 1");
		Assert.False(GameDataManager.Instance.GameConfig.BGMOn);
		Assert.DoesNotContain("SettingPage", g.Screen());
		Assert.Contains("achievements shown", g.Do("click AchievementButton"));
		// Once GPGSButton is confirmed, the achievement button shows a sign-in message instead of
		// logging the achievements.
		g.Do("click SettingButton", "click GPGSButton", "click YesButton", "click CloseButton", "click AchievementButton", "wait 1");
		Assert.Contains("Sign in to Google Play Games", g.Screen());
		g.Do("click OkButton", "wait 1");
		Assert.Contains("SettingPage/CreditsButton", g.Screen());
		g.Do("click LuckyDrawButton", "wait 5");
		Assert.Equal(("InventoryScene", MenuPage.SLOT_MECHINE), (Application.loadedLevelName, Data.CurrentMenuPage));
		// Same folder, so the music choice is read back; the next Menu uses a new folder.
		g = Menu(g.Data); // the next run shows the same choice
		g.Do("click SettingButton", "wait 1");
		Assert.Contains(chosen, g.Screen());
		g = Menu();
		g.Do("click InventoryButton", "wait 5");
		Assert.Equal(("InventoryScene", MenuPage.INVENTORY_MENU), (Application.loadedLevelName, Data.CurrentMenuPage));
	}

	[Fact]
	public void ExitAsksFirstThenQuits()
	{
		var g = Menu();
		g.Do("key Escape", "wait 1");
		Assert.Contains("Title: Confirm Exit", g.Screen());
		g.Do("click NoButton", "wait 1");
		Assert.DoesNotContain("Confirm Exit", g.Screen());
		Assert.False(Host.QuitRequested);
		g.Do("click ExitButton", "wait 1", "click YesButton");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void TheDailyRewardIsGivenOncePerTimeWindow()
	{
		// The daily reward depends on the clock window, so the test avoids starting within a
		// minute of either boundary.
		Game.AwayFrom(7, 19); // the windows start at 07:00 and 19:00
		var g = new Game();
		g.Do("wait 1.5", "click TouchToPlay", "wait 3");
		Assert.Contains("quantityText: 1,000 COINS", g.Screen());
		g.Do("click DoneButton", "wait 1", "click PlayButton", "wait 2", "click BackButton", "wait 3");
		Assert.DoesNotContain("COINS", g.Screen());
		// Moving the last reward time back a day makes the next return to the main page pay again,
		// this time 300.
		Progress.LastDailyRewardTime = DateTime.Now.AddDays(-1).ToString(GameProgress.TIME_FORMAT);
		g.Do("click PlayButton", "wait 2", "click BackButton", "wait 3");
		Assert.Contains("quantityText: 300 COINS", g.Screen());
		string log = g.Do("call CoinUISystem.SetCoinValue 1400", "wait 2", "call CoinUISystem.SetCoinValue 1500", "wait 2");
		// Split yields one more piece than matches, so 3 means exactly two callbacks, one per
		// SetCoinValue.
		Assert.Equal(3, log.Split("-> onCompleteCallback()").Length); // each count's own callback, once
		new Game(data: g.Data);
		// 1000 from the first reward plus 300 from the second, read from the saved progress.
		Assert.Equal(1300, Progress.Coins);
		Assert.True(DateTime.Now - DateTime.Parse(Progress.LastDailyRewardTime) < TimeSpan.FromMinutes(1));
	}

	// After three wins the question comes on entering the main page (shown times before); the answer is kept in GameConfig.RatingPrompt.
	static Game RateUs(int shown, params string[] answers)
	{
		FreshStatics();
		// Overwrites the zero just set, so tests can start as if the question had already been
		// shown that many times.
		typeof(RateUsManager).GetField("ratingShowCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, shown);
		var g = new Game();
		g.Do("wait 1.5");
		// Set after Startup has loaded but before the main page opens, where the win count is
		// checked.
		Data.GameWinCounts = 3;
		g.Do("click TouchToPlay", "wait 3");
		g.Do(answers);
		return g;
	}

	static int Prompt => GameDataManager.Instance.GameConfig.RatingPrompt;

	[Fact]
	public void RateUsAfterThreeWins()
	{
		var g = RateUs(0);
		Assert.Contains("MessageField: Enjoying Roll Spike?", g.Screen());
		Assert.DoesNotContain("TitleBox", g.Screen()); // the question has no title
		g.Do("click YesButton", "wait 1");
		// The rate button's log carries a store link; the assert only looks for its scheme and
		// path.
		Assert.Contains("market://details", g.Do("click RateButton", "wait 1"));
		// Six wins and another return to the main page must not ask again once the player has
		// rated.
		Data.GameWinCounts = 6;
		g.Do("click DoneButton", "wait 1", "click PlayButton", "wait 2", "click BackButton", "wait 3");
		Assert.DoesNotContain("Enjoying", g.Screen());
		new Game(data: g.Data);
		Assert.Equal(1, Prompt);
	}

	[Fact]
	public void RateUsAnswers()
	{
		// After Yes there is no Never button on a first showing; Later stores 2.
		Assert.Contains("No clickable button NeverButton", RateUs(0, "click YesButton", "wait 1").Do("click NeverButton", "click LaterButton"));
		Assert.Equal(2, Prompt);
		RateUs(2, "click YesButton", "wait 1", "click NeverButton"); // offered on every third showing to one who said later
		Assert.Equal(0, Prompt);
		// Answering No then Submit stores 1, the same as rating.
		RateUs(0, "click NoButton", "wait 1", "click SubmitButton");
		Assert.Equal(1, Prompt);
		RateUs(0, "click NoButton", "wait 1", "click LaterButton");
		Assert.Equal(2, Prompt);
	}

	[Fact]
	public void AnnouncementOnEveryFifthReturnFromAMatchVersionAndLayout()
	{
		// occurenceCount starts from zero, so the count of returns begins with this test.
		FreshStatics();
		var g = new Game();
		g.Do("wait 1");
		Assert.Contains("Version: v.1.1.1", g.Screen());
		for (int i = 1; i <= 5; i++)
		{
			Assert.DoesNotContain("Thank You", g.Screen());
			// Each pass goes to GameScene and back to MainMenu with a zero second argument; the
			// notice must not appear until after the fifth return.
			g.Do("call LoadingManager.LoadLevel GameScene 0", "wait 4", "call LoadingManager.LoadLevel MainMenu 0", "wait 6");
		}
		Assert.Contains("Title: Thank You", g.Screen());
		// NoGPGS is called directly, and the achievements button must then be gone from the main
		// page.
		g.Do("click OkButton", "click TouchToPlay", "wait 3", "call MainMenuOptional.NoGPGS");
		Assert.DoesNotContain("Thank You", g.Screen());
		Assert.DoesNotContain("ACHIEVEMENTS", g.Screen());
	}

	[Fact]
	public void WithoutTheCloudTheMenuStillOpensAndBackFromTheInventoryItSkipsTouchToPlay()
	{
		var g = new Game();
		// The network is cut before the touch, so the cloud pull fails and shows the connection
		// error.
		g.Do("wait 1.5", "net off", "click TouchToPlay", "wait 3");
		Assert.Contains("Title: Connection Error", g.Screen());
		// Escape dismisses the error, and the daily reward still follows for this new player.
		g.Do("key Escape", "wait 2", "click DoneButton", "wait 1");
		Assert.Contains("PlayButton: PLAY", g.Screen());
		// Coming back from the inventory lands on the main page without the touch-to-play screen.
		g.Do("click InventoryButton", "wait 5", "click InventoryMenuPage/BackButton", "wait 5");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Contains("PlayButton: PLAY", g.Screen());
		Assert.DoesNotContain("TOUCH TO PLAY", g.Screen());
	}
}
