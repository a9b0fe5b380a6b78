// Stand-in for UnityEngine.GUI (Unity engine): immediate-mode GUI that draws nothing; buttons are never pressed.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;

		public static bool Button(Rect position, string text) { return false; }
		public static bool RepeatButton(Rect position, string text) { return false; }
		public static void DrawTexture(Rect position, Texture image) { }
	}
}
