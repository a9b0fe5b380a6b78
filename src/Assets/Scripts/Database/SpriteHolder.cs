using UnityEngine;

// An asset in Resources that holds one sprite (flags, effect and coin previews).
public class SpriteHolder : ScriptableObject
{
	/// <summary>
	/// Set on the asset; stays null if no sprite was assigned.
	/// </summary>
	public Sprite sprite;
}
