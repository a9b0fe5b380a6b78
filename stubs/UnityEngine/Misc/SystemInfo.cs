// Stand-in for UnityEngine.SystemInfo and StaticBatchingUtility (Unity engine): a fixed device id; batching does nothing.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "rollspike-headless-device"; } }
	}

	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
	}
}
