// Stand-in for the Unity engine: renderers, materials, shaders, textures, meshes, lights, particles (plain, draw nothing).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2,
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		// Every name is known: there are no shader assets, so each name gets one shared Shader object.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			if (!shaders.TryGetValue(name, out s)) {
				s = new Shader();
				s.name = name;
				shaders[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		public Material(Shader shader) { this.shader = shader; name = ""; }

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
			foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
			foreach (var kv in source.vectors) vectors[kv.Key] = kv.Value;
		}

		public Shader shader { get; set; }

		public Color color
		{
			get { Color c; return colors.TryGetValue("_Color", out c) ? c : Color.white; }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; }
			set { SetTexture("_MainTex", value); }
		}

		public void SetColor(string name, Color value) { colors[name] = value; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public void SetVector(string name, Vector4 value) { vectors[name] = value; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		/// <summary>
		/// mipChain is ignored: only the single full-size level is ever kept, whereas Unity
		/// allocates mipmap levels when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			format = textureFormat;
			resize(width, height);
		}

		void resize(int w, int h)
		{
			base.width = w;
			base.height = h;
			pixels = new Color32[Math.Max(0, w) * Math.Max(0, h)];
		}

		int index(int x, int y)
		{
			// out-of-range coordinates repeat, as with the default wrap mode
			x %= width; if (x < 0) x += width;
			y %= height; if (y < 0) y += height;
			return y * width + x;
		}

		public Color GetPixel(int x, int y) { return pixels.Length == 0 ? Color.clear : (Color)pixels[index(x, y)]; }

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			pixels[y * width + x] = color;
		}

		/// <summary>
		/// This body is empty because there is no GPU. SetPixel already writes into the same array
		/// that GetPixel and EncodeToPNG read, so nothing else needs to happen for those calls to
		/// see the change.
		/// </summary>
		public void Apply() { }

		// There is no screen to read from: the pixels stay as they are.
		public void ReadPixels(Rect source, int destX, int destY) { }

		// PNG, 8 bits per channel (RGB for RGB24, RGBA otherwise); rows top to bottom, so y is flipped.
		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			int bpp = alpha ? 4 : 3;
			var raw = new MemoryStream();
			for (int row = height - 1; row >= 0; row--) {
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) {
					Color32 c = pixels[row * width + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b);
					if (alpha) raw.WriteByte(c.a);
				}
			}
			byte[] data = raw.ToArray();
			var z = new MemoryStream();
			z.WriteByte(0x78); z.WriteByte(0x9C);
			using (var d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(data, 0, data.Length);
			writeBE(z, adler32(data));

			var png = new MemoryStream();
			png.Write(pngSignature, 0, 8);
			var ihdr = new MemoryStream();
			writeBE(ihdr, (uint)width); writeBE(ihdr, (uint)height);
			ihdr.WriteByte(8); ihdr.WriteByte((byte)(alpha ? 6 : 2)); ihdr.WriteByte(0); ihdr.WriteByte(0); ihdr.WriteByte(0);
			writeChunk(png, "IHDR", ihdr.ToArray());
			writeChunk(png, "IDAT", z.ToArray());
			writeChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Reads 8-bit PNG (grey, grey+alpha, RGB, RGBA, palette; not interlaced). Other data: false, texture unchanged.
		public bool LoadImage(byte[] data)
		{
			// Unity's LoadImage also accepts JPG data. Here JPG fails the PNG signature check and
			// gives false.
			try {
				if (data == null || data.Length < 8) return false;
				for (int i = 0; i < 8; i++) if (data[i] != pngSignature[i]) return false;
				int w = 0, h = 0, depth = 0, type = 0, interlace = 0;
				byte[] palette = null, trns = null;
				var idat = new MemoryStream();
				int p = 8;
				while (p + 8 <= data.Length) {
					int len = (int)readBE(data, p);
					string kind = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
					int s = p + 8;
					if (kind == "IHDR") { w = (int)readBE(data, s); h = (int)readBE(data, s + 4); depth = data[s + 8]; type = data[s + 9]; interlace = data[s + 12]; }
					else if (kind == "PLTE") { palette = new byte[len]; Array.Copy(data, s, palette, 0, len); }
					else if (kind == "tRNS") { trns = new byte[len]; Array.Copy(data, s, trns, 0, len); }
					else if (kind == "IDAT") idat.Write(data, s, len);
					else if (kind == "IEND") break;
					p = s + len + 4;
				}
				if (w <= 0 || h <= 0 || depth != 8 || interlace != 0) return false;
				int channels = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : type == 6 ? 4 : 0;
				if (channels == 0 || (type == 3 && palette == null)) return false;
				byte[] z = idat.ToArray();
				var raw = new MemoryStream();
				using (var d = new DeflateStream(new MemoryStream(z, 2, z.Length - 2), CompressionMode.Decompress)) d.CopyTo(raw);
				byte[] b = raw.ToArray();
				int stride = w * channels;
				if (b.Length < (stride + 1) * h) return false;
				var prev = new byte[stride];
				var cur = new byte[stride];
				resize(w, h);
				for (int row = 0; row < h; row++) {
					int filter = b[row * (stride + 1)];
					Array.Copy(b, row * (stride + 1) + 1, cur, 0, stride);
					for (int i = 0; i < stride; i++) {
						int a = i >= channels ? cur[i - channels] : 0, up = prev[i], c = i >= channels ? prev[i - channels] : 0;
						int add = filter == 1 ? a : filter == 2 ? up : filter == 3 ? (a + up) / 2 : filter == 4 ? paeth(a, up, c) : 0;
						cur[i] = (byte)(cur[i] + add);
					}
					int y = h - 1 - row;
					for (int x = 0; x < w; x++) {
						int o = x * channels;
						Color32 col;
						switch (type) {
						case 0: col = new Color32(cur[o], cur[o], cur[o], 255); break;
						case 4: col = new Color32(cur[o], cur[o], cur[o], cur[o + 1]); break;
						case 2: col = new Color32(cur[o], cur[o + 1], cur[o + 2], 255); break;
						case 3: int k = cur[o]; col = new Color32(palette[k * 3], palette[k * 3 + 1], palette[k * 3 + 2], (trns != null && k < trns.Length) ? trns[k] : (byte)255); break;
						default: col = new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]); break;
						}
						pixels[y * w + x] = col;
					}
					var t = prev; prev = cur; cur = t;
				}
				return true;
			} catch (Exception) {
				return false;
			}
		}

		static readonly byte[] pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		static int paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return (pa <= pb && pa <= pc) ? a : (pb <= pc ? b : c);
		}

		static uint readBE(byte[] d, int o) { return (uint)(d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3]); }

		static void writeBE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }

		static void writeChunk(Stream s, string kind, byte[] body)
		{
			byte[] k = System.Text.Encoding.ASCII.GetBytes(kind);
			writeBE(s, (uint)body.Length);
			s.Write(k, 0, 4);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFFu;
			foreach (byte[] part in new[] { k, body }) {
				foreach (byte x in part) {
					crc ^= x;
					for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			writeBE(s, crc ^ 0xFFFFFFFFu);
		}

		static uint adler32(byte[] d)
		{
			uint a = 1, b = 0;
			foreach (byte x in d) { a = (a + x) % 65521; b = (b + a) % 65521; }
			return (b << 16) | a;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public int depth { get; set; }
		public int antiAliasing { get; set; } = 1;
		public bool enableRandomWrite { get; set; }
	}

	public class Mesh : Object
	{
		/// <summary>
		/// Unity works out bounds from the mesh's vertices. This stub mesh has no vertices, so
		/// bounds is only whatever value was assigned.
		/// </summary>
		public Bounds bounds { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool[] instanced = new bool[0];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set {
				if (shared.Length == 0) { shared = new Material[1]; instanced = new bool[1]; }
				shared[0] = value;
				instanced[0] = false;
			}
		}

		// Reading gives this renderer its own copy of the shared material, as in Unity.
		public Material material
		{
			get { return shared.Length > 0 ? instance(0) : null; }
			set { sharedMaterial = value; if (instanced.Length > 0) instanced[0] = true; }
		}

		public Material[] materials
		{
			get {
				var result = new Material[shared.Length];
				for (int i = 0; i < shared.Length; i++) result[i] = instance(i);
				return result;
			}
			set {
				shared = (Material[])(value ?? new Material[0]).Clone();
				instanced = new bool[shared.Length];
				for (int i = 0; i < instanced.Length; i++) instanced[i] = true;
			}
		}

		Material instance(int i)
		{
			if (!instanced[i] && shared[i] != null) {
				var copy = new Material(shared[i]);
				copy.name = shared[i].name + " (Instance)";
				shared[i] = copy;
			}
			instanced[i] = true;
			return shared[i];
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture) { }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static float ambientIntensity { get; set; } = 1f;
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}

	public class ParticleSystem : Component
	{
		bool playing;

		public bool isPlaying { get { return playing; } }
		public bool loop { get; set; } = true;
		// Nothing is simulated, so there are never live particles.
		public int particleCount { get { return 0; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}
}
