// Stand-in for UnityEngine.GL, Gizmos and Graphics (Unity engine): drawing calls that draw nothing here.
namespace UnityEngine
{
	public static class GL
	{
		public const int LINES = 1, QUADS = 7;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = UnityEngine.Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class Graphics
	{
		/// <summary>
		/// Neither overload writes to dest, unlike Unity, which copies source into it (through
		/// mat's shader when one is given).
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}
}
