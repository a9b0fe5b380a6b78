// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plugin): the Social platform; a local player signs in
// when online, and saved games live in folders (see FolderSavedGameClient).
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform() { Host.Resetting += () => instance = null; }

		private static PlayGamesPlatform instance;

		private readonly PlayGamesClientConfiguration config;
		private readonly LocalUser user = new LocalUser();
		private readonly ISavedGameClient savedGame;

		private PlayGamesPlatform(PlayGamesClientConfiguration config)
		{
			this.config = config;
			savedGame = new FolderSavedGameClient(user);
		}

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? (instance = new PlayGamesPlatform(new PlayGamesClientConfiguration())); }
		}

		// A new platform for this configuration, signed out.
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			instance = new PlayGamesPlatform(configuration);
		}

		// Makes this platform Social.Active, so that Social.localUser is its player.
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }

		// Null unless the configuration enabled saved games.
		public ISavedGameClient SavedGame { get { return config.EnableSavedGames ? savedGame : null; } }

		public void Authenticate(ILocalUser localUser, Action<bool> callback)
		{
			bool online = Application.internetReachability != NetworkReachability.NotReachable;
			if (online)
			{
				user.id = "g01";
				user.userName = "Local Player";
				user.authenticated = true;
			}
			Debug.Log("[PlayGamesPlatform] sign-in " + (online ? "succeeded: " + user.userName : "failed: no network"));
			if (callback != null)
			{
				callback(online);
			}
		}

		// The game reports no achievements, so the player has none.
		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			if (callback != null)
			{
				callback(new IAchievement[0]);
			}
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("[PlayGamesPlatform] achievements shown" + (user.authenticated ? " to " + user.userName : ": not signed in"));
		}

		public void SignOut()
		{
			user.authenticated = false;
			Debug.Log("[PlayGamesPlatform] signed out");
		}
	}
}
