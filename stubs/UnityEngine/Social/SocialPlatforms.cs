// Stand-in for UnityEngine.SocialPlatforms (Unity engine): the user, achievement and platform interfaces, the local user a platform signs in, and the default platform, which has no service and signs nobody in.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface IAchievement
	{
		string id { get; }
		bool completed { get; }
	}

	// What a platform stand-in (Google Play Games) implements and puts in Social.Active.
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
	}

	public class Local : ISocialPlatform
	{
		public ILocalUser localUser { get; } = new Impl.LocalUser();

		public void Authenticate(ILocalUser user, Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			if (callback != null)
				callback(new IAchievement[0]);
		}

		public void ShowAchievementsUI()
		{
		}
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	// A platform's local user: Authenticate asks the active platform, which sets the other members and answers.
	public class LocalUser : ILocalUser
	{
		public string userName { get; set; } = "";
		public string id { get; set; } = "";
		public bool authenticated { get; set; }

		public void Authenticate(Action<bool> callback)
		{
			Social.Active.Authenticate(this, callback);
		}
	}
}
