// Stand-in for UnityEngine.Texture (Unity engine): an image of width × height pixels, kept as a Color array, row by row from the bottom (blank where Unity would render).
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal Color[] pixels = new Color[0];

		public int width { get; private set; }
		public int height { get; private set; }

		internal void Allocate(int width, int height, Color blank)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			Array.Fill(pixels, blank);
		}
	}
}
