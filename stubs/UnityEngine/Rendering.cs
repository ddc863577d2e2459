// Stand-in for Unity's renderers, sprites, textures (pixels, bilinear sampling, PNG encode/decode), materials, TextMesh and Canvas: state only, nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Each renderer has one settable instance. Unity's material getter copies the shared
		/// material on first read, which does not happen here.
		/// </summary>
		public Material material { get; set; } = new Material();
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		// The sprite's box scaled and moved by the transform (rotation ignored).
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Vector3 p = transform.position, s = Physics2D.WorldScale(transform), c = sprite.bounds.center, z = sprite.bounds.size;
				return new Bounds(new Vector3(p.x + c.x * s.x, p.y + c.y * s.y, p.z), new Vector3(Math.Abs(z.x * s.x), Math.Abs(z.y * s.y), 0));
			}
		}
	}

	public class LineRenderer : Renderer
	{
		readonly Vector3[] positions = new Vector3[2];
		/// <summary>
		/// The line holds two points only, while Unity's line holds positionCount points.
		/// </summary>
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public class CanvasRenderer : Component { }

	public class Canvas : Behaviour { }

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
		internal Material() { }
		public Material(Material source) { mainTexture = source.mainTexture; name = source.name; }
	}

	public class Sprite : Object
	{
		const float PixelsPerUnit = 100f;
		Vector2 pivot;
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Bounds bounds
		{
			get { return new Bounds(new Vector3((rect.width / 2 - pivot.x) / PixelsPerUnit, (rect.height / 2 - pivot.y) / PixelsPerUnit, 0), new Vector3(rect.width / PixelsPerUnit, rect.height / PixelsPerUnit, 0)); }
		}

		// A blank placeholder: 100x100 pixels, one unit, pivot in the middle.
		Sprite() : this(new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f)) { }
		Sprite(Rect rect, Vector2 pivot) { this.rect = rect; this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height); }

		/// <summary>
		/// The texture is not kept, whereas Unity's sprite returns it from its texture property.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(rect, pivot); }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, DXT5 = 12 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format { get; private set; }

		Texture2D() : this(100, 100) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
		}

		// Rows run bottom to top; only mip level 0 is kept.
		public Color[] GetPixels(int miplevel) { return (Color[])pixels.Clone(); }
		/// <summary>
		/// An array of any length replaces the pixels here, while Unity rejects an array whose
		/// length is not width*height.
		/// </summary>
		public void SetPixels(Color[] colors, int miplevel) { pixels = (Color[])colors.Clone(); }
		public void Apply() { }
		/// <summary>
		/// The format always becomes DXT5 here, while Unity picks DXT1 for textures without alpha.
		/// </summary>
		public void Compress(bool highQuality) { format = TextureFormat.DXT5; }

		// u, v in 0..1 with the texture repeating, as Unity's default wrap mode.
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
			float fx = x - x0, fy = y - y0;
			return Mix(Mix(At(x0, y0), At(x0 + 1, y0), fx), Mix(At(x0, y0 + 1), At(x0 + 1, y0 + 1), fx), fy);
		}
		Color At(int x, int y) { return pixels[(y % height + height) % height * width + (x % width + width) % width]; }
		static Color Mix(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }

		public byte[] EncodeToPNG()
		{
			var raw = new byte[(width * 4 + 1) * height];
			int k = 0;
			for (int y = height - 1; y >= 0; y--)
			{
				raw[k++] = 0;
				for (int x = 0; x < width; x++)
				{
					var c = pixels[y * width + x];
					raw[k++] = Byte(c.r); raw[k++] = Byte(c.g); raw[k++] = Byte(c.b); raw[k++] = Byte(c.a);
				}
			}
			var data = new MemoryStream();
			using (var z = new ZLibStream(data, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
			var head = new byte[13];
			Int(head, 0, width); Int(head, 4, height);
			head[8] = 8; head[9] = 6;
			var png = new MemoryStream();
			png.Write(Signature, 0, 8);
			Chunk(png, "IHDR", head);
			Chunk(png, "IDAT", data.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// 8-bit RGB or RGBA, not interlaced; anything else leaves the texture as it was and returns false.
		public bool LoadImage(byte[] data)
		{
			try
			{
				for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return false;
				int w = 0, h = 0, depth = 0, type = 0, lace = 0;
				var idat = new MemoryStream();
				for (int p = 8; p + 8 <= data.Length;)
				{
					int n = Int(data, p);
					string name = Encoding.ASCII.GetString(data, p + 4, 4);
					if (name == "IHDR") { w = Int(data, p + 8); h = Int(data, p + 12); depth = data[p + 16]; type = data[p + 17]; lace = data[p + 20]; }
					else if (name == "IDAT") idat.Write(data, p + 8, n);
					else if (name == "IEND") break;
					p += 12 + n;
				}
				if (depth != 8 || (type != 2 && type != 6) || lace != 0) return false;
				idat.Position = 0;
				var inflated = new MemoryStream();
				using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(inflated);
				byte[] raw = inflated.ToArray();
				int bpp = type == 6 ? 4 : 3, stride = w * bpp;
				var px = new Color[w * h];
				for (int y = 0; y < h; y++)
				{
					int r = y * (stride + 1) + 1, f = raw[r - 1];
					for (int i = 0; i < stride; i++)
					{
						int a = i >= bpp ? raw[r + i - bpp] : 0, b = y > 0 ? raw[r + i - stride - 1] : 0, c = i >= bpp && y > 0 ? raw[r + i - bpp - stride - 1] : 0;
						int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
						int add = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
						raw[r + i] = (byte)(raw[r + i] + add);
					}
					for (int x = 0; x < w; x++)
					{
						int q = r + x * bpp;
						px[(h - 1 - y) * w + x] = new Color(raw[q] / 255f, raw[q + 1] / 255f, raw[q + 2] / 255f, bpp == 4 ? raw[q + 3] / 255f : 1f);
					}
				}
				width = w; height = h; pixels = px;
				format = bpp == 4 ? TextureFormat.RGBA32 : TextureFormat.RGB24;
				return true;
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException || e is InvalidDataException) { return false; }
		}

		static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static byte Byte(float f) { return (byte)Math.Round(Mathf.Clamp(f, 0, 1) * 255); }
		static int Int(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
		static void Int(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

		static void Chunk(Stream s, string name, byte[] data)
		{
			var body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(name, 0, 4, body, 0);
			data.CopyTo(body, 4);
			var len = new byte[4];
			Int(len, 0, data.Length);
			s.Write(len, 0, 4);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte x in body)
			{
				crc ^= x;
				for (int j = 0; j < 8; j++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			Int(len, 0, (int)~crc);
			s.Write(len, 0, 4);
		}
	}
}
