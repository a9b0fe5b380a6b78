// Stand-in for the Unity scenes ForceUpdate, LoadingScene, CreditsScene and LocalAnalyticsScene: their root objects (see Scenes.cs).
using System;
using System.Collections.Generic;
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The update prompt: a message box whose two buttons are, in order, "get latest" and "quit".
	static void ForceUpdate() => Host.Set(Host.Root("ForceUpdate", typeof(ForceUpdate)).GetComponent<ForceUpdate>(),
		"messageBoxForceUpdate", Resources.Load("Prefabs/UI/MessageBox/MessageBoxForceUpdate"));

	// Only its name matters: LoadingManager waits for it, then loads the target in the background.
	static void LoadingScene() { }

	// The credits page (shown by the menu's UISystemController on start, scrolling by itself) with the secret tap buttons A, B, C, and the easter egg page.
	static void CreditsScene()
	{
		GameObject root = Host.Root("CreditsMenu", typeof(CreditsMenu), typeof(UISystemController));
		CreditsMenu menu = root.GetComponent<CreditsMenu>();
		GameObject page = Child(root, "CreditsPage", "Credits");
		page.AddComponent<AutoScrollRect>(); // the credits scroll up by themselves
		page.SetActive(false);
		foreach (string id in new[] { "A", "B", "C" }) Child(page, id, null, () => menu.OnSecretTap(id));
		Child(page, "BackButton", "Back", menu.OnTapBack);
		GameObject egg = Child(root, "easterEggPage", "You found the easter egg!", menu.OnTapDismissEasterEggPage);
		Host.Set(menu, "easterEggPage", egg);
		Host.Set(root.GetComponent<UISystemController>(), "elements", new List<UISystemController.UIElement>
			{ new UISystemController.UIElement { id = "CreditsPage", target = page.GetComponent<RectTransform>() } });
	}

	// The local analytics tool (its address starts at StatisticsManager.SERVER_URL, which the Player's --analytics sets): upload and download
	// buttons, the way back, and the text area the calls report into (made up by the wiring).
	static void LocalAnalyticsScene()
	{
		LocalAnalyticsMenu menu = Host.Root("LocalAnalyticsMenu", typeof(LocalAnalyticsMenu)).GetComponent<LocalAnalyticsMenu>();
		Child(menu.gameObject, "UploadButton", "Upload", menu.OnTapUpload);
		Child(menu.gameObject, "DownloadButton", "Download", menu.OnTapDownload);
		Child(menu.gameObject, "BackButton", "Back", menu.OnTapBack);
	}

	// A UI child with a text (if any) and a button (if it has an action).
	static GameObject Child(GameObject parent, string name, string text, Action onClick = null)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		if (text != null) go.AddComponent<Text>().text = text;
		if (onClick != null) go.AddComponent<Button>().onClick.AddListener(() => onClick());
		return go;
	}
}
