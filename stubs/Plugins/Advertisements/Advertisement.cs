// Stand-in for UnityEngine.Advertisements (Unity Ads SDK): ads are ready once initialized, while online; a shown ad finishes on a later frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static Advertisement() { Host.Resetting += () => showing = isInitialized = false; }

		private static bool showing;

		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode = false)
		{
			isInitialized = true;
			Debug.Log("[Advertisement] initialized, game id " + gameId + (testMode ? " (test mode)" : ""));
		}

		/// <summary>
		/// The placement is ignored here; the real SDK reports readiness for each placement
		/// separately.
		/// </summary>
		public static bool IsReady(string placementId = null)
		{
			return isInitialized && !showing && Application.internetReachability != NetworkReachability.NotReachable;
		}

		public static void Show(string placementId = null, ShowOptions options = null)
		{
			// No ad plays here: the result is Finished if ready, otherwise Failed, and never
			// Skipped.
			ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
			showing |= result == ShowResult.Finished;
			Debug.Log("[Advertisement] show " + (placementId ?? "default") + ": " + result);
			NextFrame.Run(() => {
				showing = false;
				if (options != null && options.resultCallback != null)
				{
					options.resultCallback(result);
				}
			});
		}
	}
}
