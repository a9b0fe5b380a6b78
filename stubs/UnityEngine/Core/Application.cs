// Stand-in for UnityEngine.Application (Unity engine), with the enums it answers in: level loading, paths, platform, reachability.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application
	{
		internal static bool online = true;
		internal static bool quitting;
		internal static bool mobile;

		public static string loadedLevelName { get; internal set; } = "";
		internal static readonly string assets = Path.Combine(Repo(AppContext.BaseDirectory) ?? ".", "src", "Assets");
		public static string dataPath { get; internal set; } = assets;
		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "RollSpike");
		public static string streamingAssetsPath => dataPath + "/StreamingAssets";
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isMobilePlatform => mobile;
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability => online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

		public static void LoadLevel(string name) => Engine.RequestScene(name, null);

		public static AsyncOperation LoadLevelAsync(string name)
		{
			// Progress starts at 0.9 here, as if loading were already done; in Unity it climbs
			// from 0.
			var op = new AsyncOperation { progress = 0.9f };
			Engine.RequestScene(name, op);
			return op;
		}

		/// <summary>
		/// Only a flag is set; a built Unity player exits on this call.
		/// </summary>
		public static void Quit() => quitting = true;

		public static void OpenURL(string url) => Debug.Log("[Application] OpenURL " + url);

		static string Repo(string dir) => dir == null || File.Exists(Path.Combine(dir, "RollSpike.sln")) ? dir : Repo(Path.GetDirectoryName(dir));
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Application.LoadLevel(sceneName);
	}
}
