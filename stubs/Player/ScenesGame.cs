// Stand-in for the Unity scene GameScene: its root objects (see Scenes.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The match: GameCore and the systems it is given (its other fields are wired), the court, the camera and the in-game UI.
	static void GameScene()
	{
		var core = Host.Root("GameCore", typeof(GameCore)).GetComponent<GameCore>();
		Host.Root("Animation", typeof(AnimationManager)); // GeneralAnimation finds it by name
		Host.Root("GameAudio", typeof(GameAudio)).GetComponent<GameAudio>().data = Resources.Load<AudioData>("Data/Audio/AudioData");

		// The court: 3 x 6 cells over the 6.1 m x 13.4 m inner court, centred on the net at the origin; the ground at height 0; the net.
		var grid = Host.Root("Grid", typeof(Grid)).GetComponent<Grid>();
		Host.Set(grid, "cellWidth", 6.1f / 3);
		Host.Set(grid, "cellHeight", 13.4f / 6);
		Host.Root("Ground", typeof(TrajectoryObstacleGround));
		GameObject net = Host.Root("Net", typeof(TrajectoryObstacleVerticalQuad), typeof(BallColliderProperty));
		Host.Set(net.GetComponent<BallColliderProperty>(), "type", BallColliderType.Net);
		Host.Set(net.GetComponent<TrajectoryObstacleVerticalQuad>(), "boundPoints",
			new List<Vector3> { new Vector3(-3.4f, 1.52f, 0f), new Vector3(3.4f, 1.52f, 0f), new Vector3(3.4f, 0f, 0f), new Vector3(-3.4f, 0f, 0f) });

		Host.Root("Main Camera", typeof(Camera));
		Host.Root("GameCameraManager", typeof(GameCameraManager), typeof(CameraFading));
		Host.Root("EffectManager", typeof(EffectManager));
		Host.Root("BallLandingGuide", typeof(BallLandingGuide));
		Host.Root("BallLandingTimingGuide", typeof(BallLandingTimingGuide));

		// The in-game UI, with what the player reads and taps; the rest of each board is wired.
		GameObject canvas = Host.Root("InGameCanvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(InGameUIManager));
		var input = Host.Root("InputManager", typeof(InputManager)).GetComponent<InputManager>();
		Host.Set(input, "canvas", canvas);
		foreach (string box in new[] { "TextBox1", "TextBox2", "TextBox3" }) Host.Set(input, box, null); // debug read-outs nothing fills
		// The phone's touch controls of each side (on a phone only; player 2 is the AI, so only player 1's are used): the joypad, and the
		// strong and weak buttons, which take a press and a release.
		Host.Set(input, "Player1Touch", true);
		Host.Set(input, "Player2Touch", false);
		for (int player = 1; player <= 2; player++)
		{
			GameObject pad = Child(canvas, "VirtualJoySickController_" + player, null);
			foreach (string image in new[] { "VirtualJoyPad", "VirtualJoyStick" }) Child(pad, image, null).AddComponent<Image>();
			GameObject buttons = Child(canvas, "VButton_" + player, null);
			Host.Set(input, "joyStickControllerPlayer" + player, pad);
			Host.Set(input, "vButtonPlayer" + player, buttons);
			foreach (var (name, label) in new[] { ("ButtonStrong", "STRONG"), ("ButtonWeak", "WEAK") })
			{
				var button = Child(buttons, name, label).AddComponent<VirtualButton>();
				Menu.Pointer(button.gameObject, button.ButtonDown, button.ButtonUp);
			}
		}
		var ui = canvas.GetComponent<InGameUIManager>();
		Host.Set(ui, "canvas", canvas.GetComponent<Canvas>());
		Child(canvas, "PauseButton", "PAUSE", core.OnTapPause);

		GameObject score = Child(canvas, "ScoreBoard", null);
		Host.Set(ui, "scoreBoardInScene", score.AddComponent<ScoreBoard>());
		Set(score, "imgLeadMarkerTop", "SERVE");
		Set(score, "imgLeadMarkerBottom", "SERVE");

		GameObject result = Child(canvas, "ResultBoard", null);
		var board = result.AddComponent<ResultBoard>();
		Host.Set(ui, "resultBoardInScene", board);
		Set(result, "imgResultWin", "YOU WIN");
		Set(result, "imgResultLose", "YOU LOSE");
		Child(result, "ReplayButton", "REPLAY", board.OnTapReplay);
		Child(result, "MainMenuButton", "MAIN MENU", board.OnTapMainMenu);
		// Sharing on Facebook: the button opens the preview (a caption to type), whose button posts the composed screenshot.
		Host.Set(board, "shareButton", Child(result, "FBShareButton", "SHARE", board.OnTapFBSharePreview).AddComponent<FBShareButton>());
		GameObject preview = Child(canvas, "FBSharePreview", "SHARE ON FACEBOOK");
		Host.Set(board, "sharePreview", preview.AddComponent<FBSharePreview>());
		Child(preview, "PostButton", "POST", board.OnTapFBShare);
		Child(preview, "CancelButton", "CANCEL", preview.GetComponent<FBSharePreview>().OnTapDismissButton);
		// The post's connecting dialog, which the back button does not dismiss (as CloudSaveUISystem's).
		var connecting = Menu.Put<ConnectingDialogManager>(board, "connectingDialogManager", canvas);
		var loading = Menu.Put<ConnectingDialog>(connecting, "loadingDialog", connecting.gameObject);
		loading.gameObject.AddComponent<Text>().text = "Connecting...";
		Host.Set(loading, "allowBackNavigationDimissal", false);

		GameObject pause = Child(canvas, "PauseMenu", "PAUSED");
		var menu = pause.AddComponent<PauseMenu>();
		Host.Set(ui, "pauseMenuInScene", menu);
		Child(pause, "ResumeButton", "RESUME", menu.OnTapResume);
		Child(pause, "MainMenuButton", "MAIN MENU", menu.OnTapMainMenu);
		Child(pause, "TutorialsButton", "TUTORIALS", menu.OnTapTutorials);
		GameObject pages = Child(pause, "TutorialPage", null);
		var tutorial = pages.AddComponent<StaticTutorialPage>();
		Host.Set(menu, "staticTutorialPage", tutorial);
		Host.Set(tutorial, "prevButton", Child(pages, "PreviousButton", "PREVIOUS", tutorial.OnClickPrevious));
		Host.Set(tutorial, "nextButton", Child(pages, "NextButton", "NEXT", tutorial.OnClickNext));
		Child(pages, "CloseButton", "CLOSE", tutorial.OnClickDismiss);

		// The hint box's board holds one hint per tutorial checkpoint, named by its id.
		GameObject hints = Child(canvas, "HintBox", null);
		GameObject hintBoard = Child(hints, "board", null);
		foreach (string id in new[] { "serve-toss", "serve-strike", "retrieve", "pass", "switch-target", "rollspike-chance", "ball-landing", "service-over", "3-touches-rule" })
			Child(hintBoard, id, id);
		Host.Set(ui, "hintBoxInScene", hints.AddComponent<HintBox>());
		Host.Set(ui.GetHintBox(), "board", hintBoard.GetComponent<RectTransform>());

		// The match reward: the plain dialog, and the one offering to double it with a video.
		GameObject reward = Host.Root("MatchRewardManager", typeof(MatchRewardManager));
		GameObject plain = Child(reward, "MatchRewardDialog", null);
		Host.Set(reward.GetComponent<MatchRewardManager>(), "defaultDialog", plain.AddComponent<MatchRewardDefaultDialog>());
		Child(plain, "ClaimButton", "CLAIM", plain.GetComponent<MatchRewardDefaultDialog>().OnTapClaimButton);
		GameObject ad = Child(reward, "MatchRewardAdDialog", null);
		var adDialog = ad.AddComponent<MatchRewardAdDialog>();
		Host.Set(reward.GetComponent<MatchRewardManager>(), "adDialog", adDialog);
		Child(ad, "DoubleButton", "WATCH VIDEO: DOUBLE", adDialog.OnTapDoubleRewardButton);
		Child(ad, "DismissButton", "NO THANKS", adDialog.OnTapDismissButton);

		// The timing label needs one screen position (a private nested type, so made by reflection).
		var timing = Host.Root("TimingLabel", typeof(TimingLabel)).GetComponent<TimingLabel>();
		Type position = typeof(TimingLabel).GetNestedType("PositionData", BindingFlags.NonPublic);
		var positions = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(position));
		positions.Add(Activator.CreateInstance(position));
		Host.Set(timing, "positionData", positions);
		Host.Set(timing, "canvas", canvas.GetComponent<Canvas>());
	}

	// A UI child named after the field of the parent's game component that it fills (an Image or a GameObject), showing a text.
	static void Set(GameObject parent, string field, string text)
	{
		GameObject go = Child(parent, field, text);
		Component owner = parent.GetComponent<MonoBehaviour>();
		Host.Set(owner, field, owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).FieldType == typeof(GameObject) ? go : (object)go.AddComponent<Image>());
	}
}
