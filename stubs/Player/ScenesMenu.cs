// Stand-in for the Unity scene MainMenu: its root objects (see Scenes.cs).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Galretix.Framework.Util;
using static Scenes.Menu;

public static partial class Scenes
{
	static void MainMenu()
	{
		GameObject menu = Host.Root("MainMenu", typeof(MainMenuScript), typeof(TeamSelection), typeof(StadiumSelection),
			typeof(EffectSelection), typeof(GameRoundSelection), typeof(UISystemController));
		var mms = menu.GetComponent<MainMenuScript>();
		var team = menu.GetComponent<TeamSelection>();
		var stadium = menu.GetComponent<StadiumSelection>();
		var effect = menu.GetComponent<EffectSelection>();
		var round = menu.GetComponent<GameRoundSelection>();

		// MMS switches off the text's parent when touched, so the text has a panel of its own, shown only by the touch-to-play page;
		// a tap anywhere on it plays.
		GameObject touch = Button(menu, "TouchToPlay", null, mms.OnTouchToPlay);
		Put<Text>(mms, "TouchToPlayText", touch).text = "TOUCH TO PLAY";
		touch.SetActive(false);

		GameObject main = Put<GameObject>(mms, "MainMenuPage", menu);
		var optional = Host.Root("MainMenuOptional", typeof(MainMenuOptional)).GetComponent<MainMenuOptional>();
		foreach (var (id, label, tap) in new (string, string, UnityAction)[] { ("PlayButton", "PLAY", mms.OnPlay),
			("InventoryButton", "INVENTORY", mms.OnInventory), ("LuckyDrawButton", "LUCKY DRAW", mms.OnSlotMechine),
			("AchievementButton", "ACHIEVEMENTS", mms.OnAchievement), ("TutorialButton", "TUTORIAL", mms.OnTutorial),
			("SettingButton", "SETTINGS", mms.OnSetting), ("FacebookButton", "FACEBOOK", null), ("ExitButton", "EXIT", mms.OnExit) })
		{
			GameObject b = Button(main, id, label, tap);
			if (id != "SettingButton" && id != "ExitButton") Host.Set(optional, id, b.GetComponent<RectTransform>());
		}

		// The pages hold what they show; each scroller lists its cells under the page.
		GameObject page = Put<GameObject>(mms, "TeamPage", menu);
		Scroller(team, page, "TeamSelectionScrolling");
		Put<GameObject>(team, "Title1", page).AddComponent<Text>().text = "PLAYER 1";
		Put<GameObject>(team, "Title2", page).AddComponent<Text>().text = "PLAYER 2";
		foreach (string f in new[] { "CountryTextBox", "StrengthTextBox", "AgilityTextBox", "IntellegentTextBox" }) Put<Text>(team, f, page);
		Add(Put<Image>(team, "TeamPreview", page).gameObject, "Lock", typeof(Text)).GetComponent<Text>().text = "LOCKED";
		// The team's figures are shown or hidden (GameConfig.ShowCharacterInfo): each switch shows while the other state is on.
		Host.Set(team, "StateOn", Button(page, "StateOn", "SHOW INFO", () => team.StateChange(true)));
		Host.Set(team, "StateOff", Button(page, "StateOff", "HIDE INFO", () => team.StateChange(false)));
		Next(team, page, team.OnNext, team.OnBack);

		page = Put<GameObject>(mms, "StadiumPage", menu);
		Scroller(stadium, page, "StadiumSelectionScrolling");
		Put<Text>(stadium, "StadiumName", page);
		// MMS scales the preview's grandparent in and out.
		Put<Image>(stadium, "StadiumPreview", Add(Add(page, "StadiumBoard"), "Mask"));
		Put<GameObject>(stadium, "Lock", page).AddComponent<Text>().text = "LOCKED";
		Next(stadium, page, stadium.OnNext, stadium.OnBack);

		page = Put<GameObject>(mms, "EffectPage", menu);
		Scroller(effect, page, "EffectSelectionScrolling");
		Put<Text>(effect, "EffectTitle", page).text = "BALL EFFECT";
		Put<Text>(effect, "EffectName", page);
		Put<GameObject>(effect, "Lock", page).AddComponent<Text>().text = "LOCKED";
		Next(effect, page, effect.OnNext, effect.OnBack);

		page = Put<GameObject>(mms, "GameRoundPage", menu);
		// 1, 3 or 5 rounds, each with its highlight (Reset lights the middle one).
		var lights = new List<GameObject>();
		foreach (int n in new[] { 1, 3, 5 }) lights.Add(Add(Button(page, "Round" + n, "ROUNDS " + n, () => round.OnRound(n)), "Highlight"));
		Host.Set(round, "HeighlightList", lights);
		Button(page, "NextButton", "START", round.OnNext);
		Button(page, "BackButton", "BACK", round.OnBack);

		// SettingsMenu.Awake hides its own object, so the page starts active.
		GameObject settings = Host.Root("SettingPage", typeof(RectTransform), typeof(SettingsMenu));
		var menuSettings = settings.GetComponent<SettingsMenu>();
		Host.Set(mms, "SettingPage", settings.GetComponent<RectTransform>());
		Host.Set(mms, "Setting", Put<RectTransform>(menuSettings, "board", settings));
		foreach (var (field, name) in new[] { ("musicControl", "Music"), ("sfxControl", "Sound") })
		{
			var panel = Put<TogglePanel>(menuSettings, field, settings);
			foreach (var (side, state) in new[] { ("onButton", "On"), ("offButton", "Off") })
			{
				GameObject b = Button(panel.gameObject, name + state, (name + " " + state).ToUpper(), null);
				var toggle = b.AddComponent<ToggleButton>();
				b.GetComponent<Button>().onClick.AddListener(toggle.OnTap);
				// Which of the two is chosen.
				Put<GameObject>(toggle, "activeState", b).AddComponent<Text>().text = "CHOSEN";
				Put<GameObject>(toggle, "inactiveState", b).AddComponent<Text>().text = "-";
				Host.Set(panel, side, toggle);
			}
		}
		GameObject gpgs = Button(settings, "GPGSButton", "GOOGLE PLAY GAMES", null);
		Host.Set(menuSettings, "gpgsObjects", new List<GameObject> { gpgs });
		var gpgsButton = gpgs.AddComponent<GPGSButton>();
		gpgs.GetComponent<Button>().onClick.AddListener(gpgsButton.OnTapGPGSButton);
		Put<GameObject>(gpgsButton, "activeIcon", gpgs).AddComponent<Text>().text = "SIGNED IN";
		Put<GameObject>(gpgsButton, "inActiveIcon", gpgs).AddComponent<Text>().text = "SIGNED OUT";
		Button(settings, "CreditsButton", "CREDITS", menuSettings.OnTapCredit);
		Button(settings, "CloseButton", "CLOSE", menuSettings.OnTapDismiss);

		Host.Root("GameAudio", typeof(GameAudio)).GetComponent<GameAudio>().data = Resources.Load<AudioData>("Data/Audio/AudioData");
		// The daily reward and rate-us dialogs with their buttons (the rest of each dialog is wired).
		var events = Host.Root("ConditionalEvents", typeof(MainMenuConditionalEventManager)).GetComponent<MainMenuConditionalEventManager>();
		var manager = Put<DailyRewardManager>(events, "dailyRewardManager", events.gameObject);
		var daily = Put<DailyRewardDialog>(manager, "dialog", manager.gameObject);
		Button(daily.gameObject, "DoneButton", "DONE", daily.OnTapDoneButton);
		var rateUs = Put<RateUsManager>(events, "rateUsManager", events.gameObject);
		var rating = Put<RateUsDialog>(rateUs, "rateUsdialog", rateUs.gameObject);
		foreach (var (id, label, code) in new[] { ("NeverButton", "NEVER", 0), ("RateButton", "RATE NOW", 1), ("LaterButton", "LATER", 2) })
		{
			GameObject b = Button(rating.gameObject, id, label, () => rating.OnTapRatingButton(code));
			if (code == 0) Host.Set(rating, "neverButton", b);
		}
		var feedback = Put<RateUsFeedbackDialog>(rateUs, "rateUsFeedbackDialog", rateUs.gameObject);
		Button(feedback.gameObject, "SubmitButton", "SUBMIT", feedback.OnTapSubmitButton);
		Button(feedback.gameObject, "LaterButton", "LATER", feedback.OnTapLaterButton);
		Host.Root("DialogManager", typeof(MainMenuDialogManager));
		Host.Root("Version", typeof(Text), typeof(Version));
	}

	// The MainMenu builder's helpers.
	internal static class Menu
	{
		// An object under parent that grows what is asked of it, like editor content.
		internal static GameObject Add(GameObject parent, string name, params Type[] components)
		{
			GameObject go = Host.Root(name, components);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		// A child of parent named after owner's field, carrying a T (or being the GameObject), set into the field.
		internal static T Put<T>(Component owner, string field, GameObject parent) where T : UnityEngine.Object
		{
			GameObject go = Add(parent, field);
			T value = typeof(T) == typeof(GameObject) ? (T)(UnityEngine.Object)go : (T)(UnityEngine.Object)go.AddComponent(typeof(T));
			Host.Set(owner, field, value);
			return value;
		}

		internal static GameObject Button(GameObject parent, string name, string label, UnityAction tap)
		{
			GameObject go = Add(parent, name, typeof(RectTransform), typeof(Button));
			if (label != null) go.AddComponent<Text>().text = label;
			if (tap != null) go.GetComponent<Button>().onClick.AddListener(tap);
			return go;
		}

		// A control that takes a press and a release (an EventTrigger's pointer down and up entries).
		internal static void Pointer(GameObject control, UnityAction down, UnityAction up)
		{
			var trigger = control.AddComponent<EventTrigger>();
			foreach (var (id, call) in new[] { (EventTriggerType.PointerDown, down), (EventTriggerType.PointerUp, up) })
			{
				var entry = new EventTrigger.Entry { eventID = id };
				entry.callback.AddListener(e => call());
				trigger.triggers.Add(entry);
			}
		}

		internal static void Next(Component selection, GameObject page, UnityAction next, UnityAction back)
		{
			Host.Set(selection, "NextButton", Button(page, "NextButton", "NEXT", next));
			Button(page, "BackButton", "BACK", back);
		}

		// A selection's scroller on its page (so it is active as the page is): input over the whole screen (no camera maps touches),
		// and a slot template of 7 slots named 0..6.
		internal static void Scroller(Component selection, GameObject page, string cellsField)
		{
			var scroller = page.AddComponent<UiScrolling>();
			Host.Set(selection, "uiScrolling", scroller);
			scroller.InputFullScreen = true;
			GameObject slots = Add(Put<GameObject>(selection, "SlotTemplate", page), "Slots", typeof(RectTransform));
			for (int i = 0; i < 7; i++) Add(slots, i.ToString(), typeof(RectTransform));
			Put<GameObject>(selection, cellsField, page);
		}
	}
}
