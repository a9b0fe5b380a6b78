using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Issue 5: the match in GameScene against the AI, played with the Player's keys and taps.
public class MatchTests
{
	static GameData Data => GameDataManager.Instance.GameData;
	/// <summary>
	/// Looked up each time, because a replay or a scene load replaces GameScene's objects.
	/// </summary>
	static GameCore Core => Object.FindObjectOfType<GameCore>();

	static object F(object o, string field)
	{
		// Private fields of a base class are only found on that class, so the loop walks up
		// BaseType. A name that no type has ends in a NullReferenceException once BaseType returns
		// null.
		for (System.Type t = o.GetType(); ; t = t.BaseType)
			if (t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) is FieldInfo f) return f.GetValue(o);
	}

	// Startup, GameData filled as MainMenuScript.onLoadGameScene does (T1 against T2 in S1), a player past the first-play hints; GameScene
	// loaded.
	static Game Match(int rounds, bool mobile = false)
	{
		var g = new Game();
		Host.Mobile = mobile;
		// held is static. Keys left in it by an earlier test would make Hold skip their down
		// events.
		held.Clear();
		g.Do("wait 1");
		var db = new GameObject("db").AddComponent<DatabaseManager>();
		foreach (var t in new[] { DatabaseType.TeamDatabase, DatabaseType.StadiumDatabase, DatabaseType.EffectDatabase }) db.LoadDatabase(t);
		Data.Team1 = db.TeamDatabase.GetTeamData("T1");
		Data.Team2 = db.TeamDatabase.GetTeamData("T2");
		Data.Stadium = db.StadiumDatabase.GetStadiumData("S1");
		Data.EffectPackage1 = db.EffectDatabase.GetPackage("E1");
		Data.EffectPackage2 = db.EffectDatabase.GetPackage(Data.Team2.EffectID);
		Data.GameRoundMode = rounds;
		Data.GamePlayMode = GamePlayMode.INGAME;
		// With the first-play hints off, nothing pauses the match while a test drives it.
		GameDataManager.Instance.GameConfig.FirstPlayPrompt = false;
		LoadingManager.Instance.LoadLevel("GameScene", 0.8f);
		g.Do("wait 4");
		return g;
	}

	// What the screen shows for a path ending, or null.
	static string Shown(Game g, string path) =>
		g.Screen().Split('\n').Where(l => l.Contains(path + ": ")).Select(l => l.Substring(l.IndexOf(path + ": ") + path.Length + 2)).LastOrDefault();

	// The score board: "matches top-bottom points top-bottom".
	static string Score(Game g) => $"{Shown(g, "labelMatchTop/text")}-{Shown(g, "labelMatchBottom/text")} {Shown(g, "labelScoreTop/text")}-{Shown(g, "labelScoreBottom/text")}";

	/// <summary>
	/// The frame cap makes loops that wait for the result board end even when no result is ever
	/// shown.
	/// </summary>
	static bool Over(Game g) => Shown(g, "ResultBoard/imgResultWin") != null || Shown(g, "ResultBoard/imgResultLose") != null || Time.frameCount > 30000;

	static readonly HashSet<string> held = new HashSet<string>();

	static void Hold(Game g, params string[] keys)
	{
		// Keys no longer asked for are released, and only newly added keys get a down event, so a
		// held key is never pressed twice. Calling Hold with no keys releases everything.
		foreach (string k in held.ToArray()) if (!keys.Contains(k)) { held.Remove(k); g.Do("key " + k + " up"); }
		foreach (string k in keys) if (held.Add(k)) g.Do("key " + k + " down");
	}

	// One look at the court by player 1: when it is their serve, the toss (weak) then the kick (strong); with play, in a rally on their side,
	// run to where the ball comes down, then pass (weak) on the first two touches and attack (strong) on the third.
	static string Step(Game g, bool play)
	{
		object rt = F(Core, "runtime");
		// Player 1 only acts when the turn is theirs, the round is ready and the stage is
		// unlocked.
		bool turn = (PlayerSlot)F(rt, "turnOwner") == PlayerSlot.PLAYER_1 && (bool)F(rt, "isGameReady") && !(bool)F(Core, "isStageLocked");
		int touches = (int)F(rt, "currentContactCount");
		bool serve = ((Dictionary<PlayerSlot, GameState>)F(rt, "currentGameState"))[PlayerSlot.PLAYER_1] == GameState.Serve;
		if (turn && serve && touches == 0) { Hold(g); return g.Do("key Keypad2", "key Keypad2", "wait 0.5", "key Keypad1", "key Keypad1"); }
		if (!play || !turn || serve || ((IList)F(rt, "controlPointQueue")).Count > 0) { Hold(g); return g.Do("wait 0.1"); }
		Vector3 d = Object.FindObjectOfType<BallController>().EndPoint - Object.FindObjectOfType<CharacterManager>().GetMainCharacter(PlayerSlot.PLAYER_1).transform.position;
		// Within 1.2 units of the landing point on the ground plane: contacts 0 and 1 pass with
		// the weak key, the third attacks with the strong key.
		if (new Vector2(d.x, d.z).magnitude < 1.2f) { Hold(g); return g.Do(touches < 2 ? "key Keypad2" : "key Keypad1", "wait 0.1"); }
		// A 0.3 dead zone on each axis keeps the player from twitching near the target. When both
		// axes are off, two arrows are held at once, giving a diagonal.
		Hold(g, new[] { (d.z > 0.3f, "UpArrow"), (d.z < -0.3f, "DownArrow"), (d.x > 0.3f, "RightArrow"), (d.x < -0.3f, "LeftArrow") }.Where(k => k.Item1).Select(k => k.Item2).ToArray());
		return g.Do("wait 0.1");
	}

	// Runs frames until the condition holds (a minute at most).
	static void Until(System.Func<bool> done)
	{
		// 3600 frames is a minute at 60 frames a second. The assert fails the test instead of
		// letting it loop forever.
		for (int end = Time.frameCount + 3600; !done(); Host.RunFrames(1)) Assert.True(Time.frameCount < end, "timed out");
	}

	// The ball lands now, in or out of the court, as the ball controller tells GameCore (once the round is under way).
	static void Land(Game g, bool inner)
	{
		Until(() => !(bool)F(Core, "isStageLocked"));
		// The handler is private, so it is called through reflection with a null sender, as a
		// landing reported with no position.
		typeof(GameCore).GetMethod("OnCollision", BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(Core, new object[] { null, new BallCollisionEventArgs(inner ? BallCollisionEvent.OnHitInnerCourt : BallCollisionEvent.OnHitOuterCourt, Vector3.zero) });
		g.Do("wait 1");
	}

	static PlayerSlot Turn => (PlayerSlot)F(F(Core, "runtime"), "turnOwner");

	// A point to the winner, as soon as the round is under way: the ball lands in court while it is the loser's to play, or goes out
	// untouched while it is the winner's.
	static void Point(Game g, PlayerSlot winner)
	{
		// Waits until the landing counts for the winner: it is the loser's turn, or the winner's
		// ball is still untouched.
		Until(() => !(bool)F(Core, "isStageLocked") && (Turn != winner || (int)F(F(Core, "runtime"), "currentContactCount") == 0));
		Land(g, Turn != winner);
	}

	static void Points(Game g, params int[] winners) { foreach (int w in winners) Point(g, (PlayerSlot)w); }

	[Fact]
	public void AGameInWhichPlayerOneOnlyServesRunsToTheResultBoard()
	{
		var g = Match(1);
		var scores = new List<string> { Score(g) };
		while (!Over(g))
		{
			Step(g, false);
			// Only score changes are recorded, so each entry is one point.
			if (Score(g) != scores.Last()) scores.Add(Score(g));
		}
		bool win = Shown(g, "imgResultWin") == "YOU WIN";
		// With a one-match game the match count reads 1-0 for the winner. The winner's slot
		// template shows its 5 points.
		Assert.Equal(win ? "1" : "0", Shown(g, "ResultBoard/labelMatchTop"));
		Assert.Equal(win ? "0" : "1", Shown(g, "ResultBoard/labelMatchBottom"));
		Assert.Equal("5", Shown(g, win ? "slotTemplate/scoreText" : "slotTemplate(Clone)/scoreText"));
		Assert.True(scores.Count >= 6, string.Join(", ", scores)); // every point is shown, the AI's among them
		// An entry ending in -1 means the bottom side scored, so the AI's points show up too.
		Assert.Contains(scores, s => s.EndsWith("-1"));
	}

	[Fact]
	public void PlayerOneServesReceivesAndAttacksWithTheKeyboard()
	{
		var g = Match(1);
		Assert.DoesNotContain("VButton_", g.Screen()); // the phone's buttons are hidden
		Assert.Null(GameObject.Find("InGameCanvas/VirtualJoySickController_1"));
		string log = "";
		while (!Over(g) && !(log.Contains("FirstRetrieveSuccessCount") && log.Contains("ShootSuccessCount") && log.Contains("NetBlockCount"))) log += Step(g, true);
		Assert.Contains("action=ServeSuccessCount", log);
		Assert.Contains("action=FirstRetrieveSuccessCount", log); // took the AI's ball
		Assert.Contains("action=ShootSuccessCount", log); // sent it back over: the AI's striker tried a block
		Assert.Contains("action=NetBlockCount", log);
	}

	// On a phone (Player --mobile): a finger on the left third of the screen is player 1's joypad; the weak and strong buttons serve.
	[Fact]
	public void OnAPhonePlayerOneMovesWithTheJoypadAndServesAndPlaysAPointWithTheButtons()
	{
		var g = Match(1, true);
		Transform player = Object.FindObjectOfType<CharacterManager>().GetMainCharacter(PlayerSlot.PLAYER_1).transform;
		Until(() => !(bool)F(Core, "isStageLocked"));
		Assert.Contains("InGameCanvas/VButton_1/ButtonStrong: STRONG", g.Screen());
		Assert.Contains("action=ServeSuccessCount", g.Do("click ButtonWeak down", "click ButtonWeak up", "wait 0.5", "click ButtonStrong down", "click ButtonStrong up", "wait 0.5"));
		Until(() => Turn == PlayerSlot.PLAYER_2 && Object.FindObjectOfType<InputManager>().TurnOnInput); // the ball is over the net: player 1 may move
		Vector3 start = player.position;
		// x 200 is inside the left third. Dragging 100 pixels right must carry player 1 to the
		// right.
		g.Do("touch 200 300 down", "touch 300 300 down", "wait 2", "touch 300 300 up");
		Assert.True(player.position.x > start.x + 0.5f, start + " -> " + player.position);
		Until(() => Score(g) != "0-0 0-0");
	}

	[Fact]
	public void TheAIPlaysItsShotsIntoPlayerOnesCourtAndTakesThePoint()
	{
		var g = Match(1);
		// Every match is won at 5 points, so matches × 5 + points counts the bottom side's points
		// overall. For example, 1 match and 2 points make 7.
		System.Func<int> points = () => int.Parse(Shown(g, "labelMatchBottom/text")) * 5 + int.Parse(Shown(g, "labelScoreBottom/text"));
		int before = -1;
		// z < 0 is player 1's court. Only the first landing there is recorded.
		Object.FindObjectOfType<BallController>().OnCollision += (s, e) => { if (e.Type == BallCollisionEvent.OnHitInnerCourt && e.HitPosition.z < 0f && before < 0) before = points(); };
		while (!Over(g) && before < 0) Step(g, false);
		g.Do("wait 1");
		Assert.Equal(before + 1, points());
	}

	[Fact]
	public void PauseResumeAndQuitToTheMainMenu()
	{
		var g = Match(1);
		// Three ways to pause. An app pause followed by a resume must leave the match paused.
		foreach (string[] pause in new[] { new[] { "click PauseButton" }, new[] { "key Escape" }, new[] { "app pause", "app resume" } })
		{
			g.Do(pause);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal("RESUME", Shown(g, "PauseMenu/ResumeButton"));
			// Escape closes the pause menu itself. The other two ways need the Resume button.
			g.Do(pause[0] == "key Escape" ? "key Escape" : "click ResumeButton", "wait 1");
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(Shown(g, "PauseMenu/ResumeButton"));
		}
		g.Do("click PauseButton", "click MainMenuButton", "wait 1");
		Assert.Equal("Confirm Quit", Shown(g, "TitleBox/Title"));
		Assert.Contains("TotalGameAbortCount", g.Do("click YesButton", "wait 3"));
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void TheTutorialShowsItsHintsAndATapGoesOn()
	{
		var g = new Game();
		g.Do("wait 1.5", "click TouchToPlay", "wait 3", "click DoneButton", "wait 1", "click TutorialButton", "wait 8");
		Assert.Equal(new[] { "T1", "T2", "S1", "E1" }, new[] { Data.Team1.TeamID, Data.Team2.TeamID, Data.Stadium.StadiumID, Data.EffectPackage1.ID });
		Assert.Equal("serve-toss", Shown(g, "HintBox/board/serve-toss"));
		Assert.Equal(0f, Time.timeScale);
		g.Do("mouse 10 10", "wait 1");
		Assert.Null(Shown(g, "HintBox/board/serve-toss"));
		Assert.Equal(1f, Time.timeScale);
		g.Do("key Keypad2", "wait 1"); // the first press of the key tosses
		Assert.Equal("serve-strike", Shown(g, "HintBox/board/serve-strike"));
		g.Do("mouse 10 10", "call HintBox.Show serve-toss", "wait 1"); // shown while the last one is still closing
		Assert.Equal("serve-toss", Shown(g, "HintBox/board/serve-toss"));
	}

	[Fact]
	public void AfterTheGameTheRewardIsPaidAndTheBoardReplaysOrGoesToTheMainMenu()
	{
		typeof(GameCore).GetField("adCounter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 1); // this game is the third
		var g = Match(1);
		// Five points to player 2 end the one-match game as a loss.
		Points(g, 2, 2, 2, 2, 2);
		string log = g.Do("wait 4");
		Assert.Equal("YOU LOSE", Shown(g, "imgResultLose"));
		Assert.Contains("[AdManager] video: Finished", log);
		Assert.Equal("100 COINS", Shown(g, "MatchRewardDialog/quantityText"));
		Assert.Equal(100, RewardSystem.Instance.RealCoinsCount);
		g.Do("click ReplayButton", "wait 2"); // not before the reward is taken
		Assert.Equal("YOU LOSE", Shown(g, "imgResultLose"));
		g.Do("click ClaimButton", "wait 1", "click ReplayButton", "wait 4");
		Assert.Equal("0-0 0-0", Score(g));

		Points(g, 1, 1, 1, 1, 1);
		log = g.Do("wait 4");
		Assert.Equal("YOU WIN", Shown(g, "imgResultWin"));
		Assert.DoesNotContain("[AdManager] video", log);
		Assert.Equal(1, Data.GameWinCounts);
		Assert.Equal("500 COINS", Shown(g, "MatchRewardAdDialog/quantityText"));
		Assert.Contains("[AdManager] rewardedVideo: Finished", g.Do("click DoubleButton", "wait 1"));
		g.Do("click MainMenuButton", "wait 4");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		new Game(data: g.Data).Do("wait 1");
		// 100 for the loss plus 500 doubled to 1,000 for the win gives 1,100.
		Assert.Equal(1100, RewardSystem.Instance.RealCoinsCount);
	}

	[Fact]
	public void TheTutorialPagesTurnInThePauseMenu()
	{
		var g = Match(1);
		g.Do("click PauseButton", "click TutorialsButton");
		Assert.Equal("01/06", Shown(g, "pageLabel"));
		Assert.Equal("SERVE: THE TOSS", Shown(g, "slideComponent/name"));
		Assert.Null(Shown(g, "PreviousButton"));
		// Five Next clicks move from page 1 to page 6.
		g.Do("click NextButton", "click NextButton", "click NextButton", "click NextButton", "click NextButton");
		Assert.Equal("06/06", Shown(g, "pageLabel"));
		Assert.Null(Shown(g, "TutorialPage/NextButton"));
		g.Do("click PreviousButton");
		Assert.Equal("05/06", Shown(g, "pageLabel"));
		g.Do("click CloseButton");
		Assert.Null(Shown(g, "pageLabel"));
		Assert.Equal("RESUME", Shown(g, "PauseMenu/ResumeButton"));
	}

	// A landing in court is a point against the side whose ball it was; out before it was touched, a point for that side.
	// The serve changes side every three points.
	[Fact]
	public void PointsGoByWhereTheBallLandsAndTheServeChangesEveryThreePoints()
	{
		var g = Match(1);
		Assert.Equal("SERVE", Shown(g, "imgLeadMarkerTop"));
		// Player 1 serves, so a landing in court is a point for the other side: 0-1.
		Land(g, true);
		Assert.Equal("0-0 0-1", Score(g));
		Land(g, false);
		Land(g, false);
		Assert.Equal("0-0 2-1", Score(g));
		Until(() => (bool)F(F(Core, "runtime"), "isGameReady")); // the next round's serve is set
		// After three points the serve changes side.
		Assert.Equal("SERVE", Shown(g, "imgLeadMarkerBottom"));
		Assert.Null(Shown(g, "imgLeadMarkerTop"));
		Points(g, 2, 1, 2);
		// Three more points make six, and the serve goes back to the top.
		Assert.Equal("0-0 3-3", Score(g));
		Until(() => (bool)F(F(Core, "runtime"), "isGameReady"));
		Assert.Equal("SERVE", Shown(g, "imgLeadMarkerTop"));
	}

	// A serve kicked late from the back of the court flies flat into the net (at z = 0, below its top): a point for the other side.
	[Fact]
	public void ABadlyTimedStrikeMeetsTheNetAndLosesThePoint()
	{
		var g = Match(1);
		var hits = new List<Vector3>();
		Object.FindObjectOfType<BallController>().OnCollision += (s, e) => hits.Add(e.HitPosition);
		Until(() => Turn == PlayerSlot.PLAYER_1 && (bool)F(F(Core, "runtime"), "isGameReady") && !(bool)F(Core, "isStageLocked"));
		g.Do("key Keypad2", "key Keypad2", "wait 0.9", "key Keypad1", "key Keypad1", "wait 3");
		Assert.InRange(hits[0].z, -0.2f, 0f);
		Assert.InRange(hits[0].y, 0f, 1.52f);
		Assert.Equal("0-0 0-1", Score(g));
	}

	// Five points win a match and its winner serves first in the next; the game goes to whoever wins most of its matches.
	[Fact]
	public void FivePointsWinAMatchAndTwoMatchesOfThreeTheGame()
	{
		var g = Match(3);
		// Player 2 reaches 5 points against 1, which takes the first match: 0-1 in matches, with
		// the points reset.
		Points(g, 2, 2, 2, 2, 1, 2);
		Assert.Equal("0-1 0-0", Score(g));
		Until(() => (bool)F(F(Core, "runtime"), "isGameReady"));
		Assert.Equal("SERVE", Shown(g, "imgLeadMarkerBottom"));
		// The first five points take match two 5-0. Then 4 points for player 1, 1 for player 2 and
		// 1 more for player 1 take match three 5-1, for 2-1 overall.
		Points(g, 1, 1, 1, 1, 1, 1, 1, 1, 1, 2, 1);
		g.Do("wait 4");
		Assert.Equal("YOU WIN", Shown(g, "imgResultWin"));
		Assert.Equal("2-1", Shown(g, "ResultBoard/labelMatchTop") + "-" + Shown(g, "ResultBoard/labelMatchBottom"));
		Assert.Equal("1,000 COINS", Shown(g, "MatchRewardAdDialog/quantityText")); // 500, and 250 for each match of the three past the first
	}
}
