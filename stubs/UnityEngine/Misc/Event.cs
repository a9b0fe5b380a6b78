// Stand-in for UnityEngine.Event (Unity engine): the GUI event (a key, or the frame's repaint) that OnGUI reads through Event.current.
namespace UnityEngine
{
	public class Event
	{
		public static Event current { get; internal set; }

		public EventType type { get; internal set; }
		public KeyCode keyCode { get; internal set; }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
	}
}
