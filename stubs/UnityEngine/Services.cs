// Stand-in for the Unity engine: time, scenes, logging, random numbers, input, ray casts,
// PlayerPrefs kept in the data folder, and WWW over file:// and in-process host handlers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1f;
		public static int frameCount { get { return Engine.frameCount; } }
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, WP8Player, MetroPlayerARM, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.SceneName(Engine.loadedLevel); } }

		public static void LoadLevel(int index) { Engine.LoadLevel(index); }

		public static void LoadLevel(string name)
		{
			int index = Engine.SceneIndex(name);
			if (index < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it is not in the build list.");
			else Engine.LoadLevel(index);
		}

		public static void OpenURL(string url) { EngineHost.Print("OpenURL " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }

		public static void LogError(object message)
		{
			EngineHost.errors.Add(Convert.ToString(message));
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			EngineHost.errors.Add(exception.ToString());
			Console.Error.WriteLine("Exception: " + exception);
		}
	}

	public static class Random
	{
		static int currentSeed = Environment.TickCount;
		static System.Random generator = new System.Random(currentSeed);

		/// <summary>Setting the seed replays the same sequence.</summary>
		public static int seed
		{
			get { return currentSeed; }
			set { currentSeed = value; generator = new System.Random(value); }
		}

		public static float value { get { return (float)generator.NextDouble(); } }

		/// <summary>The maximum is excluded, unless it is not above the minimum.</summary>
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }

		/// <summary>Both ends included.</summary>
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public enum KeyCode { None, Escape, Space }

	public static class Input
	{
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool mouseDown, mouseUp;

		public static Vector3 mousePosition;
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal bool Contains(Vector3 point)
		{
			Vector3 c = transform.position + center;
			Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			return Math.Abs(point.x - c.x) <= Math.Abs(half.x) && Math.Abs(point.y - c.y) <= Math.Abs(half.y);
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>The enabled camera tagged MainCamera, else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera[] all = Engine.LiveComponents().OfType<Camera>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();
				return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}

		/// <summary>Screen and world share x and y; the ray looks along z from in front of all.</summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, -10000f), Vector3.forward); }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

		/// <summary>Hits the nearest active, enabled box collider under the ray's x and y.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			BoxCollider best = null;
			foreach (BoxCollider box in Engine.LiveComponents().OfType<BoxCollider>())
			{
				if (!box.enabled || !box.gameObject.activeInHierarchy || !box.Contains(ray.origin)) continue;
				if (best == null || box.transform.position.z < best.transform.position.z) best = box;
			}
			if (best == null) return false;
			hitInfo.collider = best;
			hitInfo.point = new Vector3(ray.origin.x, ray.origin.y, best.transform.position.z);
			return true;
		}
	}

	/// <summary>Kept in PlayerPrefs.json in the data folder; each change is written at once.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static string loadedFrom;

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				string file = Path.Combine(EngineHost.DataFolder, "PlayerPrefs.json");
				if (values == null || loadedFrom != file)
				{
					loadedFrom = file;
					values = File.Exists(file)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key, int defaultValue)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		public static void Save()
		{
			Directory.CreateDirectory(EngineHost.DataFolder);
			File.WriteAllText(Path.Combine(EngineHost.DataFolder, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
		}
	}

	/// <summary>
	/// A web request. file:// reads the file; an http(s) address is answered in-process by the
	/// handler registered for its start; any other address gives an error. The answer is ready
	/// when the request is made, and a coroutine that yields it resumes on the next frame.
	/// </summary>
	public class WWW
	{
		/// <summary>Answers a request; an exception thrown here becomes the request's error.</summary>
		public delegate string Handler(string url, byte[] postData);

		static List<KeyValuePair<string, Handler>> handlers = new List<KeyValuePair<string, Handler>>();

		/// <summary>Answers every address that starts with urlStart; the later registration wins.</summary>
		public static void RegisterHost(string urlStart, Handler handler)
		{
			handlers.RemoveAll(h => h.Key == urlStart);
			handlers.Insert(0, new KeyValuePair<string, Handler>(urlStart, handler));
		}

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://")) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				else
				{
					Handler handler = handlers.Where(h => url.StartsWith(h.Key)).Select(h => h.Value).FirstOrDefault();
					if (handler == null) throw new Exception("Couldn't resolve host name");
					bytes = Encoding.UTF8.GetBytes(handler(url, postData) ?? string.Empty);
				}
			}
			catch (Exception e)
			{
				error = e.Message;
				bytes = new byte[0];
			}
		}

		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public bool isDone { get { return true; } }
		public Texture2D texture { get { return error == null ? new Texture2D(64, 64) { name = url } : null; } }
	}
}
