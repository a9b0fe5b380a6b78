// Stand-in for UnityEngine.Random (Unity engine): random numbers; int Range excludes max, float Range includes it.
namespace UnityEngine
{
	public static class Random
	{
		internal static System.Random Source = new System.Random();

		public static void InitState(int seed) { Source = new System.Random(seed); }

		// 0..1, both ends included.
		public static float value { get { return Source.Next(0x1000001) / (float)0x1000000; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return max > min ? Source.Next(min, max) : min; }
	}
}
