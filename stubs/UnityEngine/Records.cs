// Stand-in for the Unity engine: plain records for what the engine would draw or play. They keep
// the values the scripts set; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>The clip most recently played, through Play or PlayOneShot.</summary>
		public AudioClip lastPlayed { get; private set; }

		/// <summary>
		/// Sets isPlaying even when clip is null, and it stays true until Stop; in Unity it turns
		/// false once a clip that does not loop ends.
		/// </summary>
		public void Play() { isPlaying = true; lastPlayed = clip; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip shot) { PlayOneShot(shot, 1f); }
		/// <summary>
		/// volumeScale is ignored here, and isPlaying is not touched; Unity plays the shot at
		/// volume times volumeScale.
		/// </summary>
		public void PlayOneShot(AudioClip shot, float volumeScale) { lastPlayed = shot; }
	}

	public class AudioListener : Behaviour { }

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public string name;
		public float time;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>The name of the clip last played.</summary>
		public string playing { get; private set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!states.TryGetValue(name, out state)) states[name] = state = new AnimationState { name = name };
				return state;
			}
		}

		public bool Play() { return Play(clip == null ? playing : clip.name); }

		public bool Play(string animationName)
		{
			if (animationName == null) return false;
			playing = animationName;
			isPlaying = true;
			return true;
		}

		public void Stop() { isPlaying = false; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		public int renderQueue;

		public Material() { }
		/// <summary>
		/// Copies only color, mainTexture and renderQueue, so the copy's texture offset is zero and
		/// its scale is one; Unity's copy constructor copies every property.
		/// </summary>
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; renderQueue = source.renderQueue; }

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		/// <summary>
		/// The property name is ignored, so any name moves the main texture's offset; Unity sets
		/// the named property.
		/// </summary>
		public void SetTextureOffset(string propertyName, Vector2 offset) { mainTextureOffset = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { mainTextureScale = scale; }
	}

	public class Renderer : Component
	{
		Material own;
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		public string sortingLayerName = "Default";
		public int sortingOrder;

		public Material material
		{
			get { return own ?? (own = sharedMaterial = new Material(sharedMaterial)); }
			set { own = sharedMaterial = value; }
		}

		public Material[] sharedMaterials { get { return new[] { sharedMaterial }; } }
	}

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Color32 color;
			public Vector3 position;
		}

		readonly List<Particle> particles = new List<Particle>();
		public Color32 startColor = new Color32(255, 255, 255, 255);
		public bool isPlaying { get; private set; }
		/// <summary>How many particles were emitted in all.</summary>
		public int emitted { get; private set; }

		public int particleCount { get { return particles.Count; } }

		public void Emit(int count)
		{
			emitted += count;
			// Particles are only removed by Clear or SetParticles and never age out, unlike Unity,
			// where each one dies at the end of its lifetime.
			for (int i = 0; i < count; i++) particles.Add(new Particle { color = startColor, position = transform.position });
		}

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { particles.Clear(); }

		public int GetParticles(Particle[] into)
		{
			int n = Math.Min(into.Length, particles.Count);
			particles.CopyTo(0, into, 0, n);
			return n;
		}

		public void SetParticles(Particle[] from, int size)
		{
			particles.Clear();
			for (int i = 0; i < size; i++) particles.Add(from[i]);
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	/// <summary>A blank placeholder picture of the given size.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}

	public class GUIStyle { }

	public class GUISkin : Object
	{
		public GUIStyle textArea = new GUIStyle();
	}

	public static class GUI
	{
		public static string TextArea(Rect position, string text, GUIStyle style) { return text; }
	}

	public static class Resources
	{
		/// <summary>
		/// Loads a file under the Resources folder beside the program: text and data files as
		/// TextAsset, pictures as Texture2D, sounds as AudioClip, materials as Material; else null.
		/// </summary>
		public static Object Load(string path)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(folder)) return null;
			foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
			{
				string name = Path.GetFileNameWithoutExtension(file);
				switch (Path.GetExtension(file).ToLowerInvariant())
				{
					// Every picture loads as 1 by 1, whatever its real size; Unity gives the
					// image's own width and height.
					case ".png": case ".jpg": return new Texture2D(1, 1) { name = name };
					case ".wav": case ".ogg": case ".mp3": return new AudioClip { name = name };
					case ".mat": return new Material { name = name };
					default: return new TextAsset(File.ReadAllText(file)) { name = name };
				}
			}
			return null;
		}
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.Platform.ToString(); } }
	}
}
