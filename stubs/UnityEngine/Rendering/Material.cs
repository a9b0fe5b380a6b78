// Stand-in for UnityEngine.Material and Shader (Unity engine): a material names its shader; no shader code exists here, so Shader.Find gives a blank placeholder of that name, as missing art is.
namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;

		public Material() { shader = new Shader(); }
		public Material(Shader shader) { this.shader = shader; }
		public Material(string contents) { shader = new Shader(); }

		// Nothing is drawn; a placeholder shader has the one pass 0.
		public bool SetPass(int pass) { return pass == 0; }
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}
}
