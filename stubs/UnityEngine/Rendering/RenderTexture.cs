// Stand-in for UnityEngine.RenderTexture (Unity engine): a texture cameras render into (blank: nothing is drawn); `active` is the one ReadPixels reads.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture() : this(1, 1, 0) { }

		public RenderTexture(int width, int height, int depth)
		{
			Allocate(width, height, Color.clear);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depthBuffer);
		}

		// Frees the contents: the texture stays usable, blank.
		public void Release()
		{
			Allocate(width, height, Color.clear);
		}
	}
}
