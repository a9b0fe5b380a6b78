// Stand-in for UnityEngine.UI.Image and RawImage (Unity engine): the sprite or texture an image shows; layout is not done, so SetNativeSize leaves the rect as it is.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public Sprite sprite;

		public void SetNativeSize()
		{
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;

		public void SetNativeSize()
		{
		}
	}
}
