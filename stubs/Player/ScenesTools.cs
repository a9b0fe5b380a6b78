// Stand-in for the Unity scenes of the test and tool scripts, which no code loads: what the Player's `add Type` brings along
// with the behaviour where the editor laid out more than the wiring makes up (see Scenes.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.Util;
using static Scenes.Menu;

public static partial class Scenes
{
	// Behaviour name -> builder of the roots its scene holds.
	public static readonly Dictionary<string, Action> Tools = new Dictionary<string, Action>
	{
		["TutorialManager"] = Tutorials,
		["MainMenu"] = PrototypeMenu,
		["TestMessageBox"] = TestMessageBox,
		["TestScriptUIClass"] = () => List<TestScriptUIClass>(),
		["InvatoryTeamSelection"] = () => List<InvatoryTeamSelection>(),
		["TestScriptEffectUiClass"] = EffectEditor,
		["TestScriptInputGrid"] = InputGrid,
		["InputManager"] = Controls,
		["TouchPad"] = TouchPad,
		["DrawInputRect"] = DrawInputRect,
		["ChangePicture"] = () => Pictures<ChangePicture>("PictureList"),
		["LightBulbAnimation"] = () => Pictures<LightBulbAnimation>("LightBulbList"),
		["TestScriptCameraSwitcher"] = CameraSwitcher,
	};

	// The tutorial pages, which the UI controller slides in and out (the slide sits on the content page), and the scene's audio.
	static void Tutorials()
	{
		Host.Root("GameAudio", typeof(GameAudio));
		var tutorials = Host.Root("TutorialManager", typeof(TutorialManager)).GetComponent<TutorialManager>();
		var pages = new List<UISystemController.UIElement>();
		GameObject page = null;
		foreach (string name in new[] { "SelectionMenu", "ContentMenu" })
		{
			page = Add(tutorials.gameObject, name, typeof(RectTransform));
			Host.Set(tutorials, name == "ContentMenu" ? "contentPage" : "selectionPage", page);
			foreach (string way in new[] { "-In", "-Out" }) pages.Add(new UISystemController.UIElement { id = name + way, target = page.GetComponent<RectTransform>() });
			// The list holds the one tutorial of the data (Data/Gameplay/TutorialData.xml).
			if (name == "SelectionMenu") Button(page, "Tutorial001", "HOW TO PLAY", () => tutorials.SetTutorialToLoad("001"));
		}
		Put<TutorialSlideComponent>(tutorials, "slideComponent", page);
		Host.Set(tutorials, "prevButton", Button(page, "PreviousButton", "PREVIOUS", tutorials.OnClickPrevious));
		Host.Set(tutorials, "nextButton", Button(page, "NextButton", "NEXT", tutorials.OnClickNext));
		Host.Set(tutorials, "backButton", Button(tutorials.gameObject, "BackButton", "BACK", tutorials.OnClickBack));
		Host.Set(Put<UISystemController>(tutorials, "UISystemController", tutorials.gameObject), "elements", pages);
	}

	// The prototype's stadium menu (TSQBFW): its two pages, one preview sprite per stadium (named after it), five sounds.
	static void PrototypeMenu()
	{
		var menu = Host.Root("MainMenu", typeof(MainMenu)).GetComponent<MainMenu>();
		GameObject pages = Put<GameObject>(menu, "menuPage", menu.gameObject);
		Add(pages, "MainMenu");
		Add(pages, "StadiumSelection");
		Host.Set(menu, "previewStadium", new[] { "Malaysia", "Thailand", "South Korea" }.Select(n => Resources.Load<Sprite>("UI/Stadiums/" + n)).ToArray());
		Host.Set(menu, "audioClips", new[] { "BGM", "BackButton", "GameEnter", "StadiumSelect", "TouchPlay" }.Select(n => Resources.Load<AudioClip>("Audio/" + n)).ToArray());
	}

	static void TestMessageBox()
	{
		var test = Host.Root("TestMessageBox", typeof(TestMessageBox)).GetComponent<TestMessageBox>();
		test.MessageBoxPrefab1 = Resources.Load<GameObject>("Prefabs/UI/MessageBox/MessageBoxYesNoCancel");
		test.MessageBoxPrefab2 = Resources.Load<GameObject>("Prefabs/UI/MessageBox/MessageBoxYesNo");
		test.MessageBoxPrefab3 = Resources.Load<GameObject>("Prefabs/UI/MessageBox/MessageBoxOk");
	}

	// A demo of the scrolling list: a scroller, its slot template and the item it fills in.
	static void List<T>(params Type[] more) where T : Component
	{
		var list = Host.Root(typeof(T).Name, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();
		Scroller(list, list.gameObject, "UiTemplate");
	}

	// The effect list with its database, beside the editor it loads a package into (whose effect and sprite fields start empty).
	static void EffectEditor()
	{
		List<TestScriptEffectUiClass>(typeof(EffectDatabase));
		var editor = Host.Root("EffectEditor", typeof(EffectEditor)).GetComponent<EffectEditor>();
		foreach (string field in new[] { "HitEffect", "BallTravelEffect", "GroundImpactEffect", "OverlaySprite", "PreviewSprite" }) Host.Set(editor, field, null);
	}

	// The court grid (cells to match the inner court), the input it reads and a camera that draws its lines.
	static void InputGrid()
	{
		var grid = Host.Root("Grid", typeof(Grid)).GetComponent<Grid>();
		Host.Set(grid, "cellWidth", 6.1f / 3);
		Host.Set(grid, "cellHeight", 13.4f / 6);
		// Before the input manager, so that the end point its commands give is the one drawn.
		Host.Root("TestScriptInputGrid", typeof(TestScriptInputGrid));
		Controls();
		Host.Root("Main Camera", typeof(Camera), typeof(GLDraw));
	}

	// The input manager and the in-game canvas that holds the virtual joypads and buttons; a listener (in the game, the command
	// translator) prints the commands.
	static void Controls()
	{
		Host.Root("InGameCanvas");
		var input = Host.Root("InputManager", typeof(InputManager)).GetComponent<InputManager>();
		Host.Set(input, "Player1Touch", true);
		input.OnCommandList += commands => Console.WriteLine("-> OnCommandList(" + string.Join(", ", commands.Keys.Cast<InputEvent>().OrderBy(k => k)
			.Select(k => k + ": " + string.Join(" ", ((List<InputData>)commands[k]).Select(d => d.player + " " + d.inputData)))) + ")");
	}

	static void TouchPad()
	{
		var pad = Host.Root("TouchPad", typeof(TouchPad)).GetComponent<TouchPad>();
		pad.onTouchPad += (id, direction) => Console.WriteLine("-> onTouchPad(" + id + ", " + direction + ")");
	}

	// The rect is drawn over a canvas that a camera 10 units back looks at.
	static void DrawInputRect()
	{
		var camera = Host.Root("Main Camera", typeof(Camera)).GetComponent<Camera>();
		camera.transform.position = new Vector3(0f, 0f, -10f);
		var rect = Host.Root("DrawInputRect", typeof(DrawInputRect)).GetComponent<DrawInputRect>();
		Put<Canvas>(rect, "canvas", rect.gameObject).worldCamera = camera;
	}

	// The match it switches cameras in: GameScene's roots, with the three camera variations that its buttons name in place of the
	// scene's camera, behind or above the court. No menu chose a match, so GameCore takes the tutorial's (T1 against T2 in S1).
	static void CameraSwitcher()
	{
		GameDataManager.Instance.GameData.GamePlayMode = GamePlayMode.TUTORIAL;
		GameScene();
		UnityEngine.Object.DestroyImmediate(UnityEngine.Object.FindObjectsOfType<Camera>().Last().gameObject);
		UnityEngine.Object.DestroyImmediate(UnityEngine.Object.FindObjectsOfType<GameCameraManager>().Last().gameObject);
		var switcher = Host.Root("TestScriptCameraSwitcher", typeof(TestScriptCameraSwitcher)).GetComponent<TestScriptCameraSwitcher>();
		var variations = new List<GameCameraManager>();
		foreach (var (view, fov, height, angle) in new[] { ("Back", 30f, 6f, 20f), ("Top", 50f, 20f, 70f), ("Back", 50f, 6f, 20f) })
		{
			var rig = Host.Root(view + " (FOV: " + fov + ")", typeof(GameCameraManager), typeof(CameraFading)).GetComponent<GameCameraManager>();
			rig.GameCamera = Add(rig.gameObject, "Camera", typeof(Camera)).GetComponent<Camera>();
			rig.GameCamera.fieldOfView = fov;
			rig.GameCamera.transform.position = new Vector3(0f, height, -16f);
			rig.GameCamera.transform.rotation = Quaternion.Euler(angle, 0f, 0f);
			variations.Add(rig);
		}
		Host.Set(switcher, "variations", variations);
	}

	static void Pictures<T>(string field) where T : Component
	{
		var owner = Host.Root(typeof(T).Name, typeof(T)).GetComponent<T>();
		Host.Set(owner, field, Enumerable.Range(1, 2).Select(i => Add(owner.gameObject, "Image" + i, typeof(Image)).GetComponent<Image>()).ToList());
	}
}
