// Stand-in for UnityEngine.Sprite (Unity engine): a sprite asset and the texture it is cut from.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Texture2D texture { get; } = new Texture2D();
	}
}
