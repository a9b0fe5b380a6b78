// Stand-in for UnityEngine.Texture2D (Unity engine): pixels kept in memory (8 bits a channel, as RGB24 / RGBA32 keep them); ReadPixels copies from the active RenderTexture (or the blank screen); EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		bool alpha = true;

		public Texture2D() : this(1, 1) { }

		public Texture2D(int width, int height)
		{
			Allocate(width, height, Color.clear);
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			alpha = format != TextureFormat.RGB24;
			Allocate(width, height, Blank);
		}

		Color Blank { get { return alpha ? Color.clear : Color.black; } }

		// What the format keeps of a colour: each channel clamped to 0..1 in steps of 1/255; without alpha, opaque.
		Color Store(Color c)
		{
			return new Color(Byte(c.r) / 255f, Byte(c.g) / 255f, Byte(c.b) / 255f, alpha ? Byte(c.a) / 255f : 1f);
		}

		static byte Byte(float v)
		{
			return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
		}

		public Color GetPixel(int x, int y)
		{
			// Unity repeats the texture outside its bounds (the default wrap mode).
			x = ((x % width) + width) % width;
			y = ((y % height) + height) % height;
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
				pixels[y * width + x] = Store(color);
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
				throw new ArgumentException("Texture rectangle is out of bounds");
			Color[] block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != pixels.Length)
				throw new ArgumentException("Array size must be at least width*height");
			for (int i = 0; i < colors.Length; i++)
				pixels[i] = Store(colors[i]);
		}

		// Copies the source rect of the active RenderTexture (no active one: the screen, blank black) to (destX, destY); what falls outside either is skipped, with Unity's error.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			int fromWidth = from != null ? from.width : Screen.width;
			int fromHeight = from != null ? from.height : Screen.height;
			int sx = (int)source.x, sy = (int)source.y;
			bool outside = false;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int fx = sx + x, fy = sy + y, tx = destX + x, ty = destY + y;
					if (fx < 0 || fy < 0 || fx >= fromWidth || fy >= fromHeight || tx < 0 || ty < 0 || tx >= width || ty >= height)
						outside = true;
					else
						pixels[ty * width + tx] = Store(from != null ? from.pixels[fy * fromWidth + fx] : Color.black);
				}
			if (outside)
				Debug.LogError("Trying to read pixels out of bounds");
		}

		// Uploads to the GPU in Unity; here the pixels are the texture already.
		public void Apply()
		{
		}

		// Unity leaves the contents undefined after a resize: here they are blank.
		public bool Resize(int width, int height)
		{
			Allocate(width, height, Blank);
			return true;
		}

		public byte[] EncodeToPNG()
		{
			int channels = alpha ? 4 : 3;
			byte[] raw = new byte[height * (1 + width * channels)];
			int i = 0;
			for (int y = height - 1; y >= 0; y--) // PNG rows run from the top
			{
				raw[i++] = 0; // filter: none
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					raw[i++] = Byte(c.r);
					raw[i++] = Byte(c.g);
					raw[i++] = Byte(c.b);
					if (alpha)
						raw[i++] = Byte(c.a);
				}
			}
			MemoryStream deflated = new MemoryStream();
			using (ZLibStream z = new ZLibStream(deflated, CompressionLevel.Optimal))
				z.Write(raw, 0, raw.Length);

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, width);
			BigEndian(header, 4, height);
			header[8] = 8; // bits a channel
			header[9] = (byte)(alpha ? 6 : 2); // colour type: RGBA or RGB
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", deflated.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			byte[] head = new byte[8];
			BigEndian(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			uint crc = Crc(Crc(0xFFFFFFFF, head, 4), data, 0) ^ 0xFFFFFFFF;
			byte[] tail = new byte[4];
			BigEndian(tail, 0, (int)crc);
			png.Write(head, 0, 8);
			png.Write(data, 0, data.Length);
			png.Write(tail, 0, 4);
		}

		static void BigEndian(byte[] to, int at, int value)
		{
			to[at] = (byte)(value >> 24);
			to[at + 1] = (byte)(value >> 16);
			to[at + 2] = (byte)(value >> 8);
			to[at + 3] = (byte)value;
		}

		// CRC-32 (polynomial 0xEDB88320) of data[from..], continuing from c.
		static uint Crc(uint c, byte[] data, int from)
		{
			for (int i = from; i < data.Length; i++)
			{
				c ^= data[i];
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c;
		}
	}
}
