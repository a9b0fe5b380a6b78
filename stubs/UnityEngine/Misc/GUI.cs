// Stand-in for UnityEngine.GUI (Unity engine): immediate-mode GUI that draws nothing; its buttons answer the mouse (GUI y runs from the top).
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;

		// Pressed in the frame the mouse button is released over it (answered once, in the frame's repaint).
		public static bool Button(Rect position, string text) { return Answers() && Input.GetMouseButtonUp(0) && Over(position); }
		// Pressed while the mouse button is held over it.
		public static bool RepeatButton(Rect position, string text) { return Answers() && Input.GetMouseButton(0) && Over(position); }
		public static void DrawTexture(Rect position, Texture image) { }

		/// <summary>
		/// Unity answers buttons in mouse events, not the repaint.
		/// </summary>
		static bool Answers() { return enabled && Event.current != null && Event.current.type == EventType.Repaint; }

		static bool Over(Rect r)
		{
			float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
			return x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
		}
	}
}
