// Stand-in for the Unity engine's assets and media components (UnityEngine.Texture, Texture2D, Material,
// Renderer, LineRenderer, GUITexture, AudioClip, AudioSource, ParticleSystem, WWW). Textures hold real
// pixels and read and write PNG; there is no renderer, so ReadPixels reads a blank (black) screen. Sound
// plays silently for its clip's length; particles live for their lifetime; WWW fetches over HTTP or
// file:// for real, and a failed fetch is done with its error while its progress stays short of 1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using BigGustave;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		internal override Object CloneAsset()
		{
			Texture2D t = (Texture2D)base.CloneAsset();
			t.pixels = (Color[])pixels.Clone();
			return t;
		}
		/// <summary>
		/// Unity's Apply uploads changed pixels to the graphics card, but in this stub it does
		/// nothing, so EncodeToPNG reads the pixel array the same before and after it.
		/// </summary>
		public void Apply() { }
		// The screen is blank: there is no renderer, so every pixel read is opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height && destY + y < height; y++)
				for (int x = 0; x < (int)source.width && destX + x < width; x++) pixels[(destY + y) * width + destX + x] = Color.black;
		}
		/// <summary>
		/// Only PNG data loads here, through BigGustave. Unity's LoadImage also reads JPG, but here
		/// such data gives false and leaves the texture's size and pixels as they were.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			Png png;
			try { png = Png.Open(data); }
			catch (Exception) { return false; }
			width = png.Width;
			height = png.Height;
			pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					Pixel p = png.GetPixel(x, height - 1 - y);
					pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
				}
			}
			return true;
		}
		public byte[] EncodeToPNG()
		{
			PngBuilder b = PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					b.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, height - 1 - y);
				}
			}
			return b.Save();
		}
		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Texture mainTexture;
		public Material(string name) { this.name = name; }
		internal override Object CloneAsset()
		{
			Material m = (Material)base.CloneAsset();
			m.colors = new Dictionary<string, Color>(colors);
			return m;
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string property, Color c) { colors[property] = c; }
		public Color GetColor(string property)
		{
			Color c;
			return colors.TryGetValue(property, out c) ? c : Color.white;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool ownsMaterial;
		// The first read gives this renderer its own copy of the shared material, as Unity does.
		public Material material
		{
			get
			{
				if (!ownsMaterial && sharedMaterial != null) sharedMaterial = Object.Instantiate(sharedMaterial);
				ownsMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownsMaterial = true; }
		}
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class GUITexture : Behaviour
	{
		public Color color = Color.white;
		public Texture texture;
	}

	public class AudioClip : Object
	{
		public int frequency, channels, samples;
		public float length { get { return frequency == 0 ? 0f : (float)samples / frequency; } }

		internal static AudioClip FromWav(byte[] d)
		{
			AudioClip clip = new AudioClip();
			int bits = 16;
			for (int p = 12; p + 8 <= d.Length;)
			{
				string id = System.Text.Encoding.ASCII.GetString(d, p, 4);
				int size = BitConverter.ToInt32(d, p + 4);
				if (id == "fmt ")
				{
					clip.channels = BitConverter.ToInt16(d, p + 10);
					clip.frequency = BitConverter.ToInt32(d, p + 12);
					bits = BitConverter.ToInt16(d, p + 22);
				}
				if (id == "data") clip.samples = size / Math.Max(1, clip.channels * bits / 8);
				p += 8 + size + (size & 1);
			}
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		bool playing;
		float startTime, pausedAt = -1f;

		public bool isPlaying
		{
			get { return playing && clip != null && pausedAt < 0f && (loop || Time.time - startTime < clip.length / Math.Max(0.01f, Math.Abs(pitch))); }
		}
		public void Play()
		{
			playing = true;
			startTime = Time.time;
			pausedAt = -1f;
		}
		public void Stop() { playing = false; pausedAt = -1f; }
		public void Pause() { if (isPlaying) pausedAt = Time.time; }
	}

	public class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		public float duration = 1f;
		public float startLifetime = 1f;
		public int emitted;
		float aliveUntil = -1f;

		void Awake() { if (playOnAwake) Play(); }
		public void Play() { aliveUntil = Math.Max(aliveUntil, Time.time + duration + startLifetime); }
		public void Emit(int count)
		{
			emitted += count;
			if (0 < count) aliveUntil = Math.Max(aliveUntil, Time.time + startLifetime);
		}
		public bool IsAlive() { return Time.time < aliveUntil; }
	}

	public class WWW
	{
		static readonly HttpClient http = new HttpClient();
		public byte[] bytes = new byte[0];
		public string error;
		public float progress;
		public bool isDone;
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

		/// <summary>
		/// Unity's WWW downloads in the background, but this constructor blocks until the file read
		/// or HTTP fetch ends, so isDone is already true when it returns.
		/// </summary>
		public WWW(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				bytes = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : http.GetByteArrayAsync(uri).GetAwaiter().GetResult();
				progress = 1f;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			isDone = true;
		}

		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
	}
}
