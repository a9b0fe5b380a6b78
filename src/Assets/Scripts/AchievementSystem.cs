using System;
using System.Linq;
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementSystem : Singleton<AchievementSystem>
{
	private IAchievement[] achievements = new IAchievement[0];

	// Re-reads the signed-in player's achievements (after a sign-in or a cloud pull).
	public void Refresh()
	{
		if (!GoogleLoginManager.Instance.IsAuthenticated)
		{
			return;
		}

		Social.LoadAchievements(loaded =>
		{
			achievements = loaded ?? new IAchievement[0];
			Debug.Log("[AchievementSystem] " + achievements.Count(a => a.completed) + "/" + achievements.Length + " achievements unlocked");
		});
	}

	// Shows the achievements when signed in; otherwise asks the player to sign in, then calls onSignInRequired (the settings hold the sign-in).
	public void ShowAchievement(Canvas canvas, Action onSignInRequired)
	{
		if (GoogleLoginManager.Instance.IsAuthenticated)
		{
			Social.ShowAchievementsUI();
			return;
		}

		MessageEvent message = MessageBox.ShowMessageOk(canvas, "Achievements", "Sign in to Google Play Games to see your achievements.", e =>
		{
			MessageBox.Close(e);
			BackNavigation.Instance.RemoveEvent();
			if (onSignInRequired != null) onSignInRequired();
		});

		BackNavigation.Instance.RegisterEvent(() =>
		{
			MessageBox.Close(message);
			BackNavigation.Instance.RemoveEvent();
		});
	}
}
