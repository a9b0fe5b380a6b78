/*
 * Drives headless runs of the game through Player commands (click, wait, key, net on/off, app
 * pause) and checks what each run shows, logs and leaves on disk, for sign-in, the cloud save and
 * its conflicts, achievements and sharing. Each device is a Game with a fresh or reused data
 * folder, pointed at a shared temporary cloud folder through the static Host.CloudFolder. The
 * helpers bring a device to touch to play, or past the first daily reward. Asserts read
 * g.Screen(), the log each Do returns, the cloud file decoded through Serializer and
 * CloudSaveManager, and the static GameDataManager.Instance, which the tests treat as the state of
 * the device made last. Static switches such as GoogleIAB.TestAnswerPaid and
 * GameDataManager.Version are set back in finally blocks so later tests see their usual values.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Galretix.Framework.Data;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using Xunit;

// Issue 7: Google Play sign-in, the cloud save and its conflicts, achievements, and sharing a result on Facebook.
public class CloudTests
{
	/// <summary>
	/// A property rather than a field, so each use reads GameDataManager.Instance as it is at that
	/// moment, after any newer Device.
	/// </summary>
	static GameProgress Progress => GameDataManager.Instance.GameProgress;

	/// <summary>
	/// A new Guid in "N" form (32 hex digits) per call keeps every test's cloud or data folder
	/// apart; the folder is only named here, not created.
	/// </summary>
	static string NewFolder() => Path.Combine(Path.GetTempPath(), "rollspike-tests", Guid.NewGuid().ToString("N"));

	// A run of the game on a device (its own data folder, or `data` again) sharing the cloud folder, up to touch to play.
	static Game Device(string cloud, string data = null)
	{
		var g = new Game(data: data);
		// Set after the Game exists but before its first wait, so the frames run by "wait 1.5"
		// already use this cloud folder.
		Host.CloudFolder = cloud;
		g.Do("wait 1.5");
		return g;
	}

	// A new player's first run: touch to play (signs in and pulls), then the daily reward (1000 coins).
	static Game Played(string cloud)
	{
		var g = Device(cloud);
		g.Do("click TouchToPlay", "wait 3", "click DoneButton", "wait 1");
		return g;
	}

	// The same, offline: the pull fails, the reward is taken.
	static Game PlayedOffline(string cloud)
	{
		var g = Device(cloud);
		// The network goes off before touch to play so sign-in fails; OkButton closes the error
		// dialog, and "net on" at the end leaves later commands online while this device stays
		// signed out.
		g.Do("net off", "click TouchToPlay", "wait 3", "click OkButton", "wait 2", "click DoneButton", "wait 1", "net on");
		return g;
	}

	// The progress the cloud holds.
	static GameProgress Saved(string cloud) => CloudSaveManager.GameDataWrapper.Deserialize(
		Serializer.DeserializeFromByte<string>(File.ReadAllBytes(Path.Combine(cloud, "rollspike_save.bytes")))).GameProgress;

	// The cloud save's metadata, as the signed-in game reads it.
	static ISavedGameMetadata Meta()
	{
		ISavedGameMetadata m = null;
		// m is set only inside the callback, so this relies on the callback running before the
		// return; Single also checks that the cloud holds exactly one save.
		PlayGamesPlatform.Instance.SavedGame.FetchAllSavedGames(DataSource.ReadNetworkOnly, (s, list) => m = list.Single());
		return m;
	}

	[Fact]
	public void TheButtonSignsInOnlineAndSigningOutAsksFirstThenStopsThePushesForGood()
	{
		string cloud = NewFolder();
		var g = PlayedOffline(cloud);
		g.Do("click SettingButton", "net off", "click GPGSButton", "wait 2");
		Assert.Contains("Title: Connection Error", g.Screen());
		Assert.Contains("GPGSButton/inActiveIcon: SIGNED OUT", g.Screen());
		Assert.Contains("sign-in succeeded", g.Do("click OkButton", "net on", "click GPGSButton", "wait 2"));
		Assert.Contains("GPGSButton/activeIcon: SIGNED IN", g.Screen());

		// NoButton declines the sign-out question, so the device stays signed in and the next
		// click asks again.
		g.Do("click GPGSButton", "click NoButton", "wait 1");
		Assert.Contains("activeIcon: SIGNED IN", g.Screen());
		g.Do("click GPGSButton");
		Assert.Contains("Title: Sign Out", g.Screen());
		g.Do("click YesButton", "wait 1");
		Assert.Contains("inActiveIcon: SIGNED OUT", g.Screen());
		// Loading the credits scene pushes while signed in (see the next test), so no save log
		// here shows the pushes have stopped.
		Assert.DoesNotContain("saving game to cloud", g.Do("click CreditsButton", "wait 5"));
		// The next run remembers the choice: touch to play does not sign in.
		g = Device(cloud, g.Data);
		Assert.DoesNotContain("sign-in", g.Do("click TouchToPlay", "wait 3"));
		Assert.Contains("PlayButton: PLAY", g.Screen());
	}

	[Fact]
	public void TheFirstPullMakesTheCloudSaveFromLocalProgressALaterOneAppliesTheCloudsWhenNothingConflicts()
	{
		string cloud = NewFolder();
		var a = Played(cloud);
		Assert.Equal("Coins: 0", Meta().Description); // made at touch to play, before the reward
		Assert.Equal(Progress.CreatedTimestamp, Saved(cloud).CreatedTimestamp);
		a.Do("click SettingButton", "click MusicOff", "click CreditsButton", "wait 5"); // the scene load pushes
		Assert.Equal(1000, Saved(cloud).Coins);

		// Another device, played offline to the same coins, signs in: the cloud's save is applied, its settings too.
		var b = PlayedOffline(cloud);
		// Device b has not pulled yet, so its own music setting is still on, unlike a's.
		Assert.True(GameDataManager.Instance.GameConfig.BGMOn);
		Assert.Contains("no conflict detected", b.Do("click SettingButton", "click GPGSButton", "wait 2"));
		// After the pull, the config b keeps in PlayerPrefs carries a's MusicOff.
		Assert.False(Serializer.DeserializeFromString<GameConfig>(PlayerPrefs.GetString("GameConfigSlot")).BGMOn);

		// A save of an older version, from before the unlock counters, is pulled and applied too.
		string file = Path.Combine(cloud, "rollspike_save.bytes");
		// The save is a serialized string holding the whole wrapper; only its GameProgress object
		// is aged, and Root writes the wrapper back whole.
		JsonObject older = JsonNode.Parse(Serializer.DeserializeFromByte<string>(File.ReadAllBytes(file)))["GameProgress"].AsObject();
		older["VersionCode"] = 0;
		foreach (string field in new[] { "UnlockPiecesCount", "UnlockItemsCount", "TotalItemsCount" }) older.Remove(field);
		File.WriteAllBytes(file, Serializer.SerializeToByte(older.Root.ToJsonString()));
		var c = PlayedOffline(cloud);
		Assert.Contains("no conflict detected", c.Do("click SettingButton", "click GPGSButton", "wait 2"));
		Assert.DoesNotContain("Connecting...", c.Screen());
		// The counters missing from the older save end up as an array of three zeros.
		Assert.Equal(new int[3], Progress.UnlockPiecesCount);
	}

	[Fact]
	public void APaidPurchasePushesCoinsAndPlayedTimeButNotAfterAVoluntarySignOut()
	{
		string cloud = NewFolder();
		var g = Played(cloud);
		g.Do("wait 10");
		TimeSpan played = Meta().TotalTimePlayed;
		try
		{
			// Makes the shop's purchase answer come back paid; finally resets it even if an assert
			// fails.
			GoogleIAB.TestAnswerPaid = true;
			g.Do("click ShopButton", "wait 1", "click rollspike.coin7", "wait 0.2");
			Assert.Contains("loadingDialog: Connecting...", g.Screen()); // not silent
			g.Do("wait 1");
			// The daily reward's 1000 plus the 36000 of this pack gives 37000.
			Assert.Equal("Coins : 37000", Meta().Description);
			// The played time in the metadata grows by at least the 10 s waited before the
			// purchase.
			Assert.True(Meta().TotalTimePlayed >= played + TimeSpan.FromSeconds(10));
			Assert.Equal(37000, Saved(cloud).Coins);

			g.Do("click SettingButton", "click GPGSButton", "click YesButton", "wait 1");
			Assert.DoesNotContain("saving game", g.Do("click ShopButton", "wait 1", "click rollspike.coin7", "wait 1"));
		}
		finally { GoogleIAB.TestAnswerPaid = false; }
		// The second pack adds another 36000 locally (37000 + 36000 = 73000), while the cloud
		// keeps 37000 because the device signed out.
		Assert.Equal(73000, Progress.Coins);
		Assert.Equal(37000, Saved(cloud).Coins);
	}

	[Fact]
	public void TwoDevicesWithOtherCoinsShowBothSidesAndTakingTheCloudsAfterConfirmingReloadsTheMenu()
	{
		string cloud = NewFolder();
		var a = Played(cloud);
		a.Do("click SettingButton", "click CreditsButton", "wait 5");
		// Device B has played elsewhere: other coins, on a progress begun at another time.
		var b = Device(cloud);
		// Other coins plus other created and modified timestamps than a's save make b's progress
		// conflict with the cloud's.
		Progress.Coins = 5000;
		Progress.CreatedTimestamp = "2020-01-01 00:00:00";
		Progress.LastModifiedTimestamp = "2020-01-02 00:00:00";
		b.Do("click TouchToPlay", "wait 3");
		Assert.Contains("conflictDialog/localCoin: 5000", b.Screen());
		Assert.Contains("conflictDialog/remoteCoin: 1000", b.Screen());
		Assert.Contains("conflictDialog/remoteItems: 0/19", b.Screen());
		b.Do("key Escape", "wait 1"); // only an answer closes it
		Assert.Contains("conflictDialog/remoteCoin: 1000", b.Screen());
		b.Do("click CloudButton", "wait 1");
		Assert.Contains("MessageField: This action will overwrite your current game progress!", b.Screen());
		b.Do("click NoButton", "wait 1"); // asked again
		Assert.Contains("remoteCoin: 1000", b.Screen());
		Assert.Equal(5000, Progress.Coins);
		// Yes confirms taking the cloud's side, and the menu scene is loaded again.
		string log = b.Do("click CloudButton", "wait 1", "click YesButton", "wait 5");
		Assert.Contains("screen MainMenu", log);
		Assert.Equal(1000, Progress.Coins);
		// The cloud's 1000 coins reach both the running progress and the slot stored in
		// PlayerPrefs, and the token bar shows them with a thousands separator.
		Assert.Equal(1000, Serializer.DeserializeFromString<GameProgress>(PlayerPrefs.GetString("GameProgressSlot")).Coins);
		Assert.Contains("TokenBar/tokenCount/text: 1,000", b.Screen());
	}

	[Fact]
	public void AnUntouchedDeviceTakesTheCloudsSilentlyAKeptLocalSideReplacesItAndANewerVersionAsksToUpdate()
	{
		string cloud = NewFolder();
		Played(cloud).Do("click SettingButton", "click CreditsButton", "wait 5");
		var b = Device(cloud);
		// b gets the same created and modified timestamp, and the log then reports zero local
		// progress, so the cloud's 1000 coins are taken without a dialog.
		Progress.CreatedTimestamp = Progress.LastModifiedTimestamp = "2020-01-01 00:00:00";
		Assert.Contains("zero local progress detected", b.Do("click TouchToPlay", "wait 6"));
		Assert.Equal(1000, Progress.Coins);

		b = Device(cloud);
		Progress.Coins = 5000;
		Progress.CreatedTimestamp = "2020-01-01 00:00:00";
		Progress.LastModifiedTimestamp = "2020-01-02 00:00:00";
		// LocalButton keeps b's side after a warning; the daily reward then brings 5000 to 6000,
		// which the next scene load pushes.
		b.Do("click TouchToPlay", "wait 3", "click LocalButton", "wait 1");
		Assert.Contains("previous save file will be replaced", b.Screen());
		b.Do("click YesButton", "wait 3", "click DoneButton", "wait 1");
		Assert.Equal(6000, Progress.Coins);
		b.Do("click SettingButton", "click CreditsButton", "wait 5");
		Assert.Equal(6000, Saved(cloud).Coins);

		cloud = NewFolder();
		// The first device saves as version 2; finally restores 1 so b, and later tests, run as
		// the older version.
		GameDataManager.Version = 2;
		try { Played(cloud); }
		finally { GameDataManager.Version = 1; }
		b = Device(cloud);
		b.Do("click TouchToPlay", "wait 3");
		Assert.Contains("Title: New Updates", b.Screen());
		// Accepting the update opens the store link, which then shows a connection error, and this
		// device pushes nothing afterwards.
		Assert.Contains("OpenURL market://", b.Do("click YesButton", "wait 1"));
		Assert.Contains("Title: Connection Error", b.Screen());
		Assert.DoesNotContain("saving game", b.Do("click OkButton", "wait 2", "click DoneButton", "click SettingButton", "click CreditsButton", "wait 5"));
	}

	[Fact]
	public void ComingBackReopensTheSaveAndAfterHalfAnHourAwayPullsAgain()
	{
		var g = Played(NewFolder());
		g.Do("click SettingButton", "click CreditsButton", "wait 5"); // the cloud gets the reward
		// A short absence only reopens the save; it does not list the saved games again.
		string log = g.Do("app pause", "wait 1", "app resume", "wait 1");
		Assert.Contains("opening saved game", log);
		Assert.DoesNotContain("loading saved games", log);
		// 1801 s away is past the half hour, so the save counts as expired and is loaded again.
		log = g.Do("app pause", "wait 1801", "app resume", "wait 1");
		Assert.Contains("cloud save expired!", log);
		Assert.Contains("successfully loaded saved game", log);
		log = g.Do("app pause", "app resume", "wait 1"); // long up, briefly away
		Assert.DoesNotContain("expired", log);
	}

	[Fact]
	public void AchievementsShowWhenSignedInElseTheButtonAsksToSignInAndOpensTheSettings()
	{
		var g = new Game();
		// A fresh Game with none of the Device helpers; the achievements are refreshed once the
		// pull at touch to play ends.
		Assert.Contains("[AchievementSystem] 0/0 achievements unlocked", g.Do("wait 1.5", "click TouchToPlay", "wait 3")); // refreshed after the pull
		g.Do("click DoneButton", "wait 1");
		Assert.Contains("achievements shown to Local Player", g.Do("click AchievementButton"));
		// With the network off, the achievement button asks the player to sign in instead of
		// opening the achievements.
		g.Do("net off", "click AchievementButton", "wait 1");
		Assert.Contains("MessageField: Sign in to Google Play Games to see your achievements.", g.Screen());
		g.Do("click OkButton", "wait 1");
		Assert.Contains("SettingPage/GPGSButton", g.Screen());
	}

	[Fact]
	public void TheResultIsSharedOnFacebookWithItsCaptionAndAFailureSaysConnectionError()
	{
		var g = new Game();
		string social = Host.SocialFolder;
		// Starts a match through the setup pages; the loop after this serves up to 80 balls and
		// stops early once the result board shows.
		g.Do("wait 1.5", "click TouchToPlay", "wait 3", "click DoneButton", "wait 1", "click PlayButton", "wait 2",
			"click Slots/4/UiTemplate(Clone)", "click Slots/4/UiTemplate(Clone)", "wait 1", "click NextButton", "wait 2", "click NextButton", "wait 2", "click NextButton", "wait 2",
			"click NextButton", "wait 2", "click Round1", "click NextButton", "wait 6");
		// Player 1 serves each ball (a tap first, for the hints), until the result board shows.
		for (int i = 0; i < 80 && !g.Screen().Contains("ResultBoard/imgResult"); i++)
			g.Do("mouse 10 10", "key Keypad2", "key Keypad2", "wait 0.5", "key Keypad1", "key Keypad1", "wait 3");
		g.Do("wait 4", "click ClaimButton", "click DismissButton", "wait 1", "click FBShareButton", "wait 1"); // the reward a loss or a win shows
		Assert.Contains("FBSharePreview/PostButton: POST", g.Screen());
		g.Do("set InputField.text What a match!");
		// The post is answered with id 1, which names the files the share leaves in the social
		// folder.
		Assert.Contains("[FB] POST me/photos: {\"id\":\"1\"}", g.Do("click PostButton", "wait 2"));
		Assert.DoesNotContain("FBSharePreview", g.Screen());
		Assert.Equal("What a match!", File.ReadAllText(Path.Combine(social, "1.txt")));
		byte[] png = File.ReadAllBytes(Path.Combine(social, "1.png"));
		// Bytes 16 to 19 are the big-endian IHDR width: 8 signature bytes, then the chunk's 4-byte
		// length and 4-byte type.
		Assert.Equal(1024, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]); // the screen's width sampled down to 1024
		// Texture2D.ReadPixels logs "Trying to read pixels out of bounds" when the capture rect
		// leaves the source, so this checks the screenshot stayed inside it.
		Assert.DoesNotContain("out of bounds", g.Log.ToString());

		g.Do("net off", "click FBShareButton", "wait 1", "click PostButton", "wait 1");
		Assert.Contains("Title: Connection Error", g.Screen());
		// The failed offline post leaves no second image behind.
		Assert.False(File.Exists(Path.Combine(social, "2.png")));
		g.Do("key Escape", "wait 1");
		Assert.DoesNotContain("Connection Error", g.Screen());
	}
}
