// Stand-in for UnityEngine.Debug (Unity engine): logging as one stdout line each ("Log: ", "Warning: ", "Error: "); line drawing does nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }

		static void Write(string type, object message) { Console.WriteLine(type + ": " + (message ?? "Null")); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
	}
}
