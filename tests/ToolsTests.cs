/*
 * Tests for behaviours that no loaded scene holds. Each is added to an empty LoadingScene with the
 * add command and driven through set, call, key, mouse and touch commands. Tools that write files
 * get a fresh temporary copy of the data files, so the checks compare real file contents. Private
 * fields are read by reflection where the state is not visible on screen. The local analytics test
 * runs the stub analytics server as a separate dotnet process on a free loopback port, restarts
 * it, and kills it in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The behaviours that no loaded scene holds, started with the Player's `add` in an empty scene.
public class ToolsTests
{
	/// <summary>
	/// Starts the game at LoadingScene, so only the behaviours a test adds are running.
	/// </summary>
	static Game Empty() => new Game("LoadingScene");
	static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

	// Points Application.dataPath at a copy of the game's data files: tools that write into it leave the repository alone.
	static string CopyOfAssets()
	{
		// Each call gets a new GUID directory under the temp folder, so tests never share copied
		// files.
		string from = Application.dataPath, to = Path.Combine(Path.GetTempPath(), "rollspike-tests", Guid.NewGuid().ToString("N"));
		// Only files under Resources/Data are copied. Each keeps its path relative to dataPath,
		// because Replace swaps the dataPath prefix for the new root.
		foreach (string file in Directory.GetFiles(Path.Combine(from, "Resources/Data"), "*", SearchOption.AllDirectories))
			File.Copy(file, Directory.CreateDirectory(Path.GetDirectoryName(file.Replace(from, to))).FullName + "/" + Path.GetFileName(file));
		// Sets Host.DataPath and returns the same path, so callers build file paths from the copy.
		return Host.DataPath = to;
	}

	[Fact]
	public void TutorialPagesPageThroughATutorialAndGoBackToMainMenu()
	{
		var g = Empty();
		g.Do("add TutorialManager", "wait 1");
		Assert.DoesNotContain("SERVE", g.Screen());
		g.Do("click Tutorial001", "wait 1.5");
		Assert.Contains("slideComponent/name: SERVE: THE TOSS", g.Screen());
		g.Do("click NextButton");
		Assert.Contains("name: SERVE: THE KICK", g.Screen());
		// Previous pressed twice from the second page ends on the first page. The extra press does
		// not move past it.
		g.Do("click PreviousButton", "click PreviousButton");
		Assert.Contains("name: SERVE: THE TOSS", g.Screen());
		g.Do("click BackButton", "wait 1.5");
		Assert.DoesNotContain("SERVE", g.Screen());
		// The first Back only closed the tutorial page. This second Back leaves for MainMenu.
		g.Do("click BackButton", "wait 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void EffectEditorAddsEditsAndRemovesPackagesAndTheListReloadsThem()
	{
		var g = Empty();
		string file = Path.Combine(CopyOfAssets(), "Resources/Data/Effect/EffectData.xml");
		// Adds E13, renames the package in slot 4 (ID E2) to Cherry, removes E1, then reloads the
		// list from the rewritten file.
		g.Do("add TestScriptEffectUiClass",
			"set EffectEditor.PackageID E13", "set EffectEditor.PackageName Test", "set EffectEditor.Available true", "set EffectEditor.AddPackage true", "wait 0.5",
			"click Slots/4/UiTemplate(Clone)", "set EffectEditor.PackageName Cherry", "set EffectEditor.EditPackage true", "wait 0.5",
			"set EffectEditor.PackageID E1", "set EffectEditor.RemovePackage true", "wait 0.5",
			"call TestScriptEffectUiClass.ReloadPackageData");
		string xml = File.ReadAllText(file);
		// The lazy [^!]*? stops at the first EffectPreview after ID E2, so the check fails if
		// Cherry got a different package's data.
		Assert.Matches("packageName=\"Cherry\">\\s*<ID>E2</ID>[^!]*?<EffectPreview>effect_sakura<", xml);
		Assert.DoesNotContain("<ID>E1</ID>", xml);
		string screen = g.Screen();
		Assert.Contains("Test (E13)", screen);
		Assert.Contains("Slots/3/UiTemplate(Clone)/Child0: Cherry (E2)", screen);
		// Classic is absent from the reloaded list.
		Assert.DoesNotContain("Classic", screen);

		// An ID in use is not added, an unknown one is not removed: the file stays as it was.
		string log = g.Do("set EffectEditor.PackageID E2", "set EffectEditor.AddPackage true", "wait 0.5",
			"set EffectEditor.PackageID E99", "set EffectEditor.RemovePackage true", "wait 0.5");
		Assert.Contains("ID Already been use", log);
		Assert.Contains("Unable to found ID provided", log);
		// Comparing the whole text proves that neither refused command rewrote the file.
		Assert.Equal(xml, File.ReadAllText(file));
	}

	[Fact]
	public void PrototypeMenuSelectsAStadiumAndDrawsTheCurtainToGameScene()
	{
		var g = Empty();
		g.Do("add MainMenu", "wait 2", "call MainMenu.ShowPage StadiumSelection", "wait 2");
		Assert.Contains("MainMenu/preview/PreviewTitleBox/TextModule/Text: Thailand", g.Screen());
		g.Do("call MainMenu.SelectStadium S3");
		Assert.Contains("TextModule/Text: South Korea", g.Screen());
		Assert.Equal("S3", GameDataManager.Instance.GameData.Stadium.StadiumID);
		AudioSource music = Find<MainMenu>().audioSource;
		Assert.True(music.isPlaying && music.clip.name == "BGM");
		g.Do("call MainMenu.ConfirmStadium", "wait 0.5");
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		g.Do("wait 1");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal("S3", GameDataManager.Instance.GameData.Stadium.StadiumID);
	}

	[Fact]
	public void TestMessageBoxKeysOpenEachKindAndItsAnswersCloseThem()
	{
		var g = Empty();
		g.Do("add TestMessageBox", "key Alpha4", "key Alpha5", "key Alpha6");
		string screen = g.Screen();
		Assert.Contains("MessageBoxYesNoCancel(Clone)/TitleBox/Title: Day 1", screen);
		Assert.Contains("MessageBoxYesNo(Clone)/MessageField: I poop loud", screen);
		Assert.Contains("MessageBoxOk(Clone)/TitleBox/Title: Day 3", screen);
		string log = g.Do("click NoButton", "click CancelButton", "click OkButton");
		Assert.Contains("NO: MessageBoxYesNo(Clone)", log);
		Assert.Contains("CANCEL: A", log);
		Assert.Contains("Ok: C", log);
		// Joining every title value on screen must give exactly Day 3.
		Assert.Equal("Day 3", string.Concat(g.Screen().Split('\n').Where(l => l.Contains("Title: ")).Select(l => l.Split(": ")[1])));

		// A box replaces the open one of its id.
		g.Do("key Alpha1", "key Alpha2");
		Assert.DoesNotContain("MessageBoxYesNoCancel", g.Screen());
		g.Do("key Alpha5", "click NoButton", "key Alpha6"); // also after a box that No closed
		// Single requires exactly one Ok box title line, so Alpha6 replaced the box rather than
		// adding a second one.
		Assert.Single(g.Screen().Split('\n'), l => l.Contains("MessageBoxOk(Clone)/TitleBox/Title"));
	}

	[Fact]
	public void TestUnlockSystemKeysDrawUnlockReportAndReset()
	{
		var g = Empty();
		string assets = CopyOfAssets();
		// The team lines of the counts that F prints: unlocked items and pieces.
		Func<string, string[]> teams = text => text.Split('\n').Where(l => l.Contains("Team: ") && l.Contains('/')).ToArray();
		string log = g.Do("add TestUnlockSystem", "key A", "key F");
		// Key A logs one lucky-draw line per draw, 500 in all.
		Assert.Equal(500, log.Split('\n').Count(l => l.Contains("[UnlockSystem] Lucky draw:")));
		string[] drawn = teams(log);
		// T1 and T2 are unlocked by default: Q's pieces of them change neither their progress nor the counts.
		Assert.Equal(drawn, teams(g.Do("key Q", "key F", "key E")));
		var progress = GameDataManager.Instance.GameProgress.ItemProgress;
		Assert.Equal(0, progress[(int)ItemType.TeamItem]["T1"]);
		Assert.Equal(0, progress[(int)ItemType.TeamItem]["T2"]);
		// 255 has the low eight bits set, which matches the eight 1s and the final 0 among the
		// nine pieces in the report.
		Assert.Equal(255, progress[(int)ItemType.EffectItem]["E3"]);
		Assert.Contains("E3, 255; Pieces: 1, 1, 1, 1, 1, 1, 1, 1, 0", File.ReadAllText(Path.Combine(assets, "StreamingAssets", "DrawReportSummary.txt")));
		log = g.Do("key G", "key F");
		Assert.Contains("Items: 0/0", log);
		// After G the stored version reads 0, and the -1 default proves the key exists. Z then
		// deletes it.
		Assert.Equal(0, PlayerPrefs.GetInt("GameProgressVersion", -1));
		g.Do("key Z");
		Assert.False(PlayerPrefs.HasKey("GameProgressVersion"));
	}

	[Fact]
	public void InputGridTogglesItsModeAndMovesTheEndPointWithTheInput()
	{
		var g = Empty();
		g.Do("add TestScriptInputGrid", "call InputManager.Init");
		// endPoint is private, so reflection reads it from the single TestScriptInputGrid found.
		var field = typeof(TestScriptInputGrid).GetField("endPoint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Func<Vector3> end = () => (Vector3)field.GetValue(Find<TestScriptInputGrid>());
		Vector3 weak = end();
		g.Do("mouse 100 684", "wait 0.1");
		Vector3 strong = end();
		// A mouse press at (100, 684) pushes the end point more than one unit further along z than
		// at rest.
		Assert.True(strong.z > weak.z + 1f);
		string log = g.Do("key RightArrow down", "wait 0.1");
		Assert.Contains("-> OnCommandList(MOVEMENT: PLAYER_1 (1.0, 0.0))", log);
		Assert.True(end().x > strong.x + 1f);
		g.Do("key RightArrow up", "wait 0.1");
		// Releasing the key puts the end point back exactly where the mouse alone left it.
		Assert.Equal(strong, end());
		// Player 1's keyboard taken away and made again takes its keys, the first press of a key among them.
		Assert.Contains("STRONG_BUTTON_DOWN: PLAYER_1 1", g.Do("call InputManager.DestoryKeyBoard PLAYER_1", "call InputManager.CreateKeyBoard PLAYER_1", "key Keypad1", "wait 0.1"));
	}

	[Fact]
	public void ScrollingListDemoScrollsWithTheKeysAndAnswersClicks()
	{
		var g = Empty();
		g.Do("add TestScriptUIClass");
		Assert.Contains("Slots/3/UiTemplate(Clone): One", g.Screen());
		string log = g.Do("key LeftArrow", "wait 1", "click Slots/3/UiTemplate(Clone)", "click Slots/3/UiTemplate(Clone)");
		Assert.Contains("Slots/3/UiTemplate(Clone): Eleven", g.Screen());
		Assert.Contains("#SelectedCurrent: Eleven", log);
		Assert.Contains("@OnSingleClick: Eleven", log);
		Assert.Contains("@@OnDoubleClick: Eleven", log);
	}

	[Fact]
	public void OtherToolsRunTheirOwnCode()
	{
		var g = Empty();
		string log = g.Do("add StadiumSwitcher", "set StadiumSwitcher.StadiumToLoad Korea", "call StadiumSwitcher.LoadStadium",
			"add DrawInputRect", "call DrawInputRect.get_GetMinPoint",
			"add TestScriptTokenMenu", "call TestScriptTokenMenu.OnUploadAndShare", "wait 1");
		Assert.NotNull(GameObject.Find("env_stadium_Korea(Clone)"));
		// The value that DrawInputRect.get_GetMinPoint logged.
		Assert.Contains("= (484.1, 266.5, 10.0)", log);
		Assert.Contains("successfully posted and shared screenshot!", log);
		// The shared screenshot is written as 1.png in Host.SocialFolder.
		Assert.True(File.Exists(Path.Combine(Host.SocialFolder, "1.png")));
		// Each of the camera switcher's buttons makes its variation the one camera shown, and the match's.
		var runtime = typeof(GameCore).GetField("runtime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		var match = typeof(GameRuntime).GetField("gameCameraManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		// Lists each camera by its parent's name, or its own name when it has no parent, then the
		// match's manager after a slash. Each check below compares both sides.
		Func<string> cameras = () => string.Join(", ", UnityEngine.Object.FindObjectsOfType<Camera>().Select(c => c.transform.parent?.name ?? c.name))
			+ " / " + ((GameCameraManager)match.GetValue(runtime.GetValue(Find<GameCore>()))).name;
		log += g.Do("add TestScriptCameraSwitcher", "wait 1");
		Assert.Equal("Main Camera, Back (FOV: 30) / Back (FOV: 30)", cameras());
		// Clicks at x 1100 and y 600, 544 and 660 pick the Top (FOV 50), Back (FOV 50) and Back
		// (FOV 30) variations.
		g.Do("mouse 1100 600");
		Assert.Equal("Main Camera, Top (FOV: 50) / Top (FOV: 50)", cameras());
		log += g.Do("mouse 1100 544", "wait 1");
		Assert.Equal("Main Camera, Back (FOV: 50) / Back (FOV: 50)", cameras());
		g.Do("mouse 1100 660");
		Assert.Equal("Main Camera, Back (FOV: 30) / Back (FOV: 30)", cameras());
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void VirtualJoypadButtonsAndTouchPadTurnTouchesIntoCommands()
	{
		var g = Empty();
		string log = g.Do("add InputManager", "call InputManager.Init", "call InputManager.CreateVirtualJoypad PLAYER_1", "call InputManager.CreateVirtualButton PLAYER_1",
			"touch 100 100 down", "touch 140 130 down", "touch 140 130 up", "call VirtualButton.ButtonDown", "call VirtualButton.ButtonUp");
		// The drag from (100, 100) to (140, 130) is (40, 30), 50 long, so the normalized direction
		// is (0.8, 0.6).
		Assert.Contains("-> OnCommandList(MOVEMENT: PLAYER_1 (0.8, 0.6))", log);
		Assert.Contains("-> OnCommandList(WEAK_BUTTON_DOWN: PLAYER_1 1)", log);
		Assert.Contains("-> OnCommandList(WEAK_BUTTON_UP: PLAYER_1 1)", log);
		// A touch that starts on the right of the joypad's third of the screen moves nothing.
		Assert.DoesNotContain("MOVEMENT", g.Do("touch 900 100 down", "touch 950 100 down", "touch 950 100 up"));
		// With player 2's joypad too, each joypad takes the touches on its own third: player 2's is the right one.
		log = g.Do("call InputManager.CreateVirtualJoypad PLAYER_2", "touch 100 100 down", "touch 140 130 down", "touch 140 130 up",
			"touch 1000 100 down", "touch 1040 130 down", "touch 1040 130 up");
		// Each player gets one MOVEMENT line with the same (0.8, 0.6) direction. The touch
		// starting at x 1000 went to player 2.
		Assert.Equal(new[] { "-> OnCommandList(MOVEMENT: PLAYER_1 (0.8, 0.6))", "-> OnCommandList(MOVEMENT: PLAYER_2 (0.8, 0.6))" }, log.Split('\n').Where(l => l.Contains("MOVEMENT")));
		log = g.Do("add TouchPad", "touch 256 144 down", "touch 276 144 down", "touch 356 144 down", "touch 356 144 up");
		// A 20-unit drag gives 0.5 and a 100-unit drag gives 1.0, so the pad's value stops at 1.
		Assert.Contains("-> onTouchPad(Direction Pad, (0.5, 0.0))", log);
		Assert.Contains("-> onTouchPad(Direction Pad, (1.0, 0.0))", log);
	}

	[Fact]
	public void NotificationsCancelThenScheduleTheThreeReminders()
	{
		Game.AwayFrom(0);
		var g = Empty();
		// CheckNotification is called twice. The log must show a cancel of three notifications and
		// a rescheduled third reminder.
		string log = g.Do("add GameNotification", "call GameNotification.CheckNotification", "call GameNotification.CheckNotification");
		Assert.Contains("[EtceteraAndroid] cancelled 3 notification(s)", log);
		// Only the last new-updates line counts. Its date must be 60 days from today, followed by
		// a space.
		Assert.Contains("#3 at " + DateTime.Now.AddDays(60).ToString("yyyy-MM-dd") + " ", log.Split('\n').Last(l => l.Contains("new updates waiting")));
	}

	[Fact]
	public void LocalAnalyticsFromTheCreditsSendsEachSessionOnceAndReadsThemBackFromTheServer()
	{
		// Binding port 0 makes the OS pick a free loopback port. The listener stops so the server
		// can bind that port.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		// The rows directory is reused across the server restart below, so the stored rows can be
		// read back.
		string rows = Path.Combine(Path.GetTempPath(), "rollspike-tests", Guid.NewGuid().ToString("N"));
		StatisticsManager.SERVER_URL = "localhost:" + port + "/roll_spike"; // as the Player's --analytics
		Process server = Server(port, rows);
		try
		{
			var g = new Game();
			g.Do("wait 1.5", "click TouchToPlay", "wait 3", "click DoneButton", "wait 1", "click SettingButton", "click CreditsButton", "wait 3");
			g.Do(Enumerable.Repeat("click A", 5).Concat(Enumerable.Repeat("click B", 5)).ToArray());
			// A session kept when the app went to the background, and the current one.
			g.Do("wait 1", "app pause", "app resume", "click UploadButton", "wait 1");
			string text = "LocalAnalyticsMenu/textArea/textField: Server: " + StatisticsManager.SERVER_URL + "\\n";
			Assert.Contains(text + "Successfully sent data for [AnalyticsSessionData_0]\\nSuccessfully sent data for [AnalyticsSessionData_1]\\nUpload finished", g.Screen());
			// A second upload sends nothing, since both sessions were already sent.
			g.Do("click UploadButton", "wait 1");
			Assert.Contains(text + "Upload finished", g.Screen());
			// The rows outlive a restart of the server.
			server.Kill();
			server.WaitForExit();
			server = Server(port, rows);
			g.Do("click DownloadButton", "wait 1");
			string screen = g.Screen();
			// Two sessions come back from the restarted server under this device's identifier.
			Assert.Contains("Session 2 from device " + SystemInfo.deviceUniqueIdentifier + "\\n2 session(s) downloaded\\nSession 1: games 0", screen);
			// The regex requires a nonzero app time that does not start with 0 for session 2, with
			// zero games, matches and rounds.
			Assert.Matches("(?m)Session 2: games 0 \\(won 0, lost 0, aborted 0\\), matches 0, rounds 0, app time [1-9][0-9]* ms$", screen);
			server.Kill();
			server.WaitForExit();
			g.Do("app pause", "app resume", "click UploadButton", "wait 1");
			// With the server gone, the failed upload reports the refused connection and still
			// prints Upload finished.
			Assert.Contains(text + "Connection refused (localhost:" + port + ")\\nUpload finished", g.Screen());
			g.Do("click BackButton", "wait 3");
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}
		finally
		{
			// Kills the server here only if it still runs, because the test body may already have
			// killed it.
			if (!server.HasExited) server.Kill();
		}
	}

	// The analytics server (stubs/AnalyticsServer), built beside the tests; returns once it listens.
	static Process Server(int port, string data)
	{
		// ArgumentList passes each argument on its own, so paths with spaces need no quoting.
		var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
		foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "AnalyticsServer.dll"), "--port", port.ToString(), "--data", data }) start.ArgumentList.Add(arg);
		Process server = Process.Start(start);
		// Blocks until the server writes its first line of output.
		server.StandardOutput.ReadLine();
		return server;
	}

	[Fact]
	public void SmallUiBehavioursDoWhatTheyAreMadeFor()
	{
		var g = Empty();
		string log = g.Do("add GameAudio", "add PlayAudio", "call PlayAudio.PlaySoundEffect", "add InGameAudioManager", "call InGameAudioManager.Play InGame",
			"add ChangePicture", "add URL", "call URL.OpenURL https://example.com/rs", "add PageIndicator", "call PageIndicator.Initialize 3 1", "add UiShake", "add UiBonces",
			"add LightBulbAnimation", "add ObjectRevolutionHelper", "add AutoHideObject", "add AutoTransition", "add AutoScrollRect", "add ScrollableTextArea");
		Assert.Contains("[Application] OpenURL https://example.com/rs", log);
		Assert.Contains("PageIndicator/pageLabel: 02/03", g.Screen());
		Transform spinner = Find<ObjectRevolutionHelper>().transform;
		float angle = spinner.eulerAngles.z;
		log += g.Do("wait 0.25");
		// 90 degrees in 0.25 seconds is one full turn per second. The modulo handles the wrap past
		// 360, and the comparison uses one decimal place.
		Assert.Equal((angle + 90f) % 360f, spinner.eulerAngles.z, 1);
		var lights = new System.Collections.Generic.HashSet<Sprite>();
		// The sprite is sampled every 0.1 seconds, eight times in all. Exactly two distinct
		// sprites must be seen.
		for (int i = 0; i < 8; i++, lights.Add(Find<LightBulbAnimation>().LightBulbList[0].sprite)) log += g.Do("wait 0.1");
		Assert.Equal(2, lights.Count);
		// AutoHideObject has removed itself by now.
		Assert.Null(Find<AutoHideObject>());
		Assert.NotEqual(Vector2.zero, Find<UiShake>().ui.anchoredPosition);
		Assert.InRange(Find<UiBonces>().transform.localScale.y, 1.001f, 1.199f);
		// AutoTransition's image has faded to full transparency.
		Assert.Equal(0f, Find<AutoTransition>().image.color.a);
		Find<ScrollableTextArea>().UpdateText(new System.Collections.Generic.List<string> { "first", "second" });
		Assert.Contains("ScrollableTextArea/textField: first\\nsecond", g.Screen());
		// After eleven seconds the scroll rect is at the bottom and draggable. A one-page
		// indicator hides its label.
		log += g.Do("wait 11", "call PageIndicator.Initialize 1 0");
		Assert.True(Find<AutoScrollRect>().IsDraggable && Find<AutoScrollRect>().verticalNormalizedPosition < 0.00001f);
		Assert.DoesNotContain("pageLabel", g.Screen());
		g.Do("call PageIndicator.Initialize 3 2");
		// The page index is zero-based: index 1 of 3 shows 02/03 and index 2 shows 03/03.
		Assert.Contains("PageIndicator/pageLabel: 03/03", g.Screen());
		Assert.DoesNotContain("Exception", log);
	}
}
