// Stand-in for UnityEngine.Input (Unity engine): key, mouse and touch state that the Player sets frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static bool mouseHeld, mouseDown, mouseUp, fingerHeld;
		static readonly List<Touch> touches = new List<Touch>();

		// Key events of this frame, for OnGUI.
		internal static readonly List<Event> FrameEvents = new List<Event>();

		public static bool simulateMouseWithTouches { get; set; } = true;
		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return touches.Count; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static Touch GetTouch(int index) { return touches[index]; }

		internal static void HostKey(KeyCode key, bool isDown)
		{
			if (isDown ? held.Add(key) : held.Remove(key)) (isDown ? down : up).Add(key);
			FrameEvents.Add(new Event { type = isDown ? EventType.KeyDown : EventType.KeyUp, keyCode = key });
		}

		// Mouse button 0 at a screen point.
		internal static void HostMouse(Vector3 position, bool isDown)
		{
			mousePosition = position;
			if (isDown && !mouseHeld) mouseDown = true;
			if (!isDown && mouseHeld) mouseUp = true;
			mouseHeld = isDown;
		}

		// Finger 0; the touch lasts for the current frame. On a phone it also moves the mouse and holds its button (simulateMouseWithTouches).
		internal static void HostTouch(Vector2 position, TouchPhase phase)
		{
			touches.Clear();
			touches.Add(new Touch { fingerId = 0, position = position, phase = phase });
			if (simulateMouseWithTouches && Application.isMobilePlatform) HostMouse(position, phase != TouchPhase.Ended);
		}

		// Finger 0 put down (moved, if it is down) or lifted; while down, it stays on the screen in the frames that follow.
		internal static void HostFinger(Vector2 position, bool isDown)
		{
			HostTouch(position, !isDown ? TouchPhase.Ended : fingerHeld ? TouchPhase.Moved : TouchPhase.Began);
			fingerHeld = isDown;
		}

		internal static void NextFrame()
		{
			down.Clear();
			up.Clear();
			mouseDown = mouseUp = false;
			Touch last = touches.Count > 0 ? touches[0] : default(Touch);
			touches.Clear();
			if (fingerHeld) HostTouch(last.position, TouchPhase.Stationary);
			FrameEvents.Clear();
		}
	}
}
