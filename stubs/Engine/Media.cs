// Stands in for the Unity engine: Camera, Screen, renderers, materials, shaders, sprites, textures and audio.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Fixed, writable fields in this stub; in Unity these are read-only properties that give
		/// the real screen or window size in pixels.
		/// </summary>
		public static int width = 1080, height = 1920;
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// When no enabled camera carries the MainCamera tag, this stub falls back to the first
		/// enabled camera, unlike Unity, which then gives null.
		/// </summary>
		public static Camera main {
			get {
				Camera first = null;
				foreach (var c in World.Active(typeof(Camera)))
					if (((Camera)c).enabled) { if (c.go.tag == "MainCamera") return (Camera)c; first ??= (Camera)c; }
				return first;
			}
		}
		public float fieldOfView = 60f;
		// Perspective projection looking down the camera's +z; z of the result is the distance along it.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
			float k = (Screen.height * 0.5f) / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(Screen.width * 0.5f + v.x / z * k, Screen.height * 0.5f + v.y / z * k, v.z);
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader here, made on first request and kept per name, unlike Unity,
		/// which gives null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
		internal Material() : this(Shader.Find("Standard")) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[0];
		bool own;
		public Material[] sharedMaterials { get => (Material[])mats.Clone(); set { mats = (Material[])(value ?? new Material[0]).Clone(); own = false; } }
		public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; own = false; } }
		// Like the engine: the first read makes this renderer's own copies of its materials.
		public Material[] materials {
			get {
				if (!own) { for (int i = 0; i < mats.Length; i++) if (mats[i] != null) mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" }; own = true; }
				return (Material[])mats.Clone();
			}
			set => sharedMaterials = value;
		}
		public Material material { get { var m = materials; return m.Length > 0 ? m[0] : null; } set => sharedMaterial = value; }
		// No meshes here: a unit cube at the object's position, scaled by its world scale.
		public Bounds bounds {
			get { Vector3 s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		byte[] data;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		internal Texture2D() : this(2, 2) { }
		// Keeps the bytes; the size is read from a PNG or JPEG header.
		public bool LoadImage(byte[] bytes)
		{
			if (bytes == null || bytes.Length < 24) return false;
			if (bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G') { width = BE(bytes, 16); height = BE(bytes, 20); }
			else if (bytes[0] == 0xFF && bytes[1] == 0xD8) {
				int i = 2;
				while (i + 9 < bytes.Length && bytes[i] == 0xFF) {
					byte m = bytes[i + 1];
					if (m >= 0xC0 && m <= 0xC3) { height = bytes[i + 5] << 8 | bytes[i + 6]; width = bytes[i + 7] << 8 | bytes[i + 8]; break; }
					i += 2 + (bytes[i + 2] << 8 | bytes[i + 3]);
				}
			} else return false;
			data = (byte[])bytes.Clone();
			return true;
		}
		static int BE(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
		/// <summary>
		/// Returns the bytes last given to LoadImage unchanged, so a loaded JPEG comes back as
		/// JPEG, unlike Unity, which always encodes the texture's pixels as PNG.
		/// </summary>
		public byte[] EncodeToPNG() => data != null ? (byte[])data.Clone() : BlankPng(Math.Max(1, width), Math.Max(1, height));

		static byte[] BlankPng(int w, int h)
		{
			var z = new MemoryStream();
			using (var d = new ZLibStream(z, CompressionLevel.Fastest, true)) d.Write(new byte[(w * 4 + 1) * h]);
			var o = new MemoryStream();
			o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var hdr = new byte[13];
			for (int i = 0; i < 4; i++) { hdr[i] = (byte)(w >> (24 - 8 * i)); hdr[4 + i] = (byte)(h >> (24 - 8 * i)); }
			hdr[8] = 8; hdr[9] = 6;
			Chunk(o, "IHDR", hdr); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		static void Chunk(Stream o, string type, byte[] body)
		{
			var b = new byte[4 + body.Length];
			for (int i = 0; i < 4; i++) b[i] = (byte)type[i];
			body.CopyTo(b, 4);
			uint c = 0xFFFFFFFF;
			foreach (byte x in b) { c ^= x; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
			c ^= 0xFFFFFFFF;
			void Put(uint v) => o.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
			Put((uint)body.Length); o.Write(b); Put(c);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>
		/// The pivot and pixelsPerUnit arguments are ignored in this stub, unlike Unity, which
		/// keeps them on the sprite it makes.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
			new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
	}

	public class AudioClip : Object
	{
		// Placeholder clips carry no sound data; one second stands in for their length.
		public float length { get; internal set; } = 1f;
	}

	// Says on the console what it plays.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		double endsAt = -1;
		static string Name(AudioClip c) => c != null ? c.name : "(no clip)";
		static string Vol(float v) => v != 1f ? " volume " + v.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) : "";
		public void Play()
		{
			if (!isActiveAndEnabled) return;
			Console.WriteLine("[Audio] play " + Name(clip) + Vol(volume) + (loop ? " loop" : ""));
			endsAt = loop ? double.MaxValue : EngineHost.time + (clip != null ? clip.length : 0);
		}
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			if (!isActiveAndEnabled) return;
			Console.WriteLine("[Audio] play " + Name(c) + Vol(volume * volumeScale));
		}
		public void Stop()
		{
			if (isPlaying) Console.WriteLine("[Audio] stop " + Name(clip));
			endsAt = -1;
		}
		public bool isPlaying => endsAt > EngineHost.time && isActiveAndEnabled;
	}
}
