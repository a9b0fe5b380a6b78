// Stand-in for small UnityEngine enums (Unity engine): Space, HideFlags, TextureFormat, RenderTextureFormat, TouchPhase, EventType.
namespace UnityEngine
{
	public enum Space { World, Self }

	/// <summary>
	/// HideAndDontSave is 1 here, but Unity's is 61.
	/// </summary>
	public enum HideFlags { None, HideAndDontSave }

	public enum TextureFormat { RGB24 }

	public enum RenderTextureFormat { ARGB32 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum EventType { Repaint, KeyDown, KeyUp }
}
