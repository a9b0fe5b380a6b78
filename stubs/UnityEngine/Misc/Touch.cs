// Stand-in for UnityEngine.Touch (Unity engine): one finger on the screen in the current frame.
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}
}
