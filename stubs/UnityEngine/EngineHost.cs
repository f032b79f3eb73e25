// Stand-in for the Unity engine: the console host that plays the part of the device. It holds the
// build list, runs frames of game time, and turns typed commands (or a test's calls) into the
// touches and keys the game reads. `show` prints what NGUI would draw, as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class EngineHost
	{
		static string dataFolder;
		internal static List<string> errors = new List<string>();
		static List<string> printed = new List<string>();

		/// <summary>
		/// Where PlayerPrefs and the stand-ins' stored rows are kept between starts: the
		/// GAME_DATA_DIR environment variable, else a folder under the user's home.
		/// </summary>
		public static string DataFolder
		{
			get
			{
				if (dataFolder == null)
				{
					dataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					if (string.IsNullOrEmpty(dataFolder))
						dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wordgame");
				}
				return dataFolder;
			}
		}

		/// <summary>Errors and exceptions logged through Debug since the last reset.</summary>
		public static IList<string> Errors { get { return errors; } }

		/// <summary>What the stand-ins printed (dialogs, toasts, opened pages) since the last reset.</summary>
		public static IList<string> Printed { get { return printed; } }

		public static void Print(string line)
		{
			printed.Add(line);
			Console.WriteLine(line);
		}

		/// <summary>
		/// Background work (Parse's tasks and their continuations) runs on the thread pool between
		/// frames; each frame starts once it has all finished.
		/// </summary>
		public static TaskScheduler Scheduler = new BetweenFramesScheduler();

		public static void RegisterScene(string name, Action build) { Engine.RegisterScene(name, build); }

		/// <summary>Makes a built object a prefab: a template outside the scene that never runs.</summary>
		public static GameObject Prefab(GameObject go)
		{
			Engine.MakeTemplate(go);
			return go;
		}

		/// <summary>
		/// Forgets every object, every scene and every static value of the game and the stand-ins,
		/// as a new start of the program would, and keeps the data in dataFolder.
		/// </summary>
		public static void Reset(string folder)
		{
			Drain();
			foreach (GameObject go in Engine.LiveObjects())
				if (go.transform.parent == null) Engine.DestroyNow(go);
			Assembly stubs = typeof(EngineHost).Assembly;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().Where(a => a == stubs || a.GetName().Name == "Game"))
				foreach (Type t in TypesToReset(a)) ResetStatics(t);
			dataFolder = folder;
		}

		static IEnumerable<Type> TypesToReset(Assembly a)
		{
			HashSet<Type> types = new HashSet<Type>();
			foreach (Type t in a.GetTypes())
			{
				if (!t.ContainsGenericParameters) types.Add(t);
				for (Type b = t.BaseType; b != null; b = b.BaseType)
					if (b.IsConstructedGenericType && b.Assembly == a) types.Add(b);
			}
			return types;
		}

		static void ResetStatics(Type t)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer == null) return;
			// Invoking a type initializer through reflection is skipped once the type is
			// initialized, so a one-call method runs it again.
			DynamicMethod rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, t.Module, true);
			ILGenerator il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			((Action)rerun.CreateDelegate(typeof(Action)))();
		}

		/// <summary>Loads the first scene of the build list.</summary>
		public static void Start()
		{
			Run(() => Engine.LoadLevel(0));
			Run(Engine.EndOfFrame);
		}

		/// <summary>Runs code of the game as the engine's main thread would, between frames.</summary>
		public static void Run(Action action)
		{
			Drain();
			Task task = new Task(action);
			task.RunSynchronously(Scheduler);
			if (task.Exception != null) ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
		}

		public static void Frame() { Run(Engine.Frame); }

		/// <summary>Runs frames until that much game time has passed.</summary>
		public static void Wait(float seconds)
		{
			float end = Time.time + seconds - 0.0001f;
			while (Time.time < end) Frame();
		}

		static void Settle() { Wait(0.5f); }

		#region Finding objects
		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}

		/// <summary>The first active object whose path ends in the given name or path.</summary>
		public static GameObject Find(string nameOrPath)
		{
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				string path = PathOf(go);
				if (path == nameOrPath || path.EndsWith("/" + nameOrPath)) return go;
			}
			return null;
		}

		static GameObject FindOrFail(string nameOrPath)
		{
			GameObject go = Find(nameOrPath);
			if (go == null) throw new ArgumentException("No active object named " + nameOrPath);
			return go;
		}
		#endregion

		#region Touches and keys
		/// <summary>
		/// NGUI's click on the active object of that name: OnPress(true), OnPress(false), OnClick.
		/// Like NGUI, it needs an enabled collider on the object.
		/// </summary>
		public static void Click(string nameOrPath)
		{
			GameObject go = FindOrFail(nameOrPath);
			Collider collider = go.GetComponent<Collider>();
			if (collider == null || !collider.enabled) throw new InvalidOperationException(nameOrPath + " can't be clicked now");
			Run(() =>
			{
				go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				if (go.activeInHierarchy) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			});
			Settle();
		}

		/// <summary>A mouse press and release at the object's position.</summary>
		public static void Tap(string nameOrPath)
		{
			Vector3 at = FindOrFail(nameOrPath).transform.position;
			Touch(at, at);
		}

		public static void Swipe(bool left)
		{
			Vector3 from = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
			Touch(from, from + new Vector3(left ? -300f : 300f, 0, 0));
		}

		static void Touch(Vector3 down, Vector3 up)
		{
			Input.mousePosition = down;
			Input.mouseDown = true;
			Frame();
			Input.mouseDown = false;
			Input.mousePosition = up;
			Input.mouseUp = true;
			Frame();
			Input.mouseUp = false;
			Settle();
		}

		public static void Key(KeyCode key)
		{
			Input.keysDown.Add(key);
			Frame();
			Input.keysDown.Clear();
			Settle();
		}
		#endregion

		/// <summary>Every active label's text with its object path: NGUI's drawing, in text.</summary>
		public static string Show()
		{
			StringBuilder text = new StringBuilder();
			foreach (UILabel label in Engine.LiveComponents().OfType<UILabel>())
				if (label.enabled && label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
					text.AppendLine(PathOf(label.gameObject) + ": " + label.text.Replace("\n", "\\n"));
			return text.ToString();
		}

		/// <summary>Runs one typed command; false once the command is quit.</summary>
		public static bool Execute(string line)
		{
			string[] parts = line.Trim().Split(new[] { ' ' }, 2);
			string argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
			switch (parts[0])
			{
				case "": break;
				case "click": Click(argument); break;
				case "tap": Tap(argument); break;
				case "swipe": Swipe(argument == "left"); break;
				case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), argument, true)); break;
				case "wait": Wait(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture)); break;
				case "show": Console.Write(Show()); break;
				case "quit": return false;
				default: throw new ArgumentException("Unknown command: " + parts[0]);
			}
			return true;
		}

		/// <summary>
		/// The console host: starts the first scene, then reads one command a line from input,
		/// running frames after each, until quit or the end of input.
		/// </summary>
		public static void RunConsole(TextReader input)
		{
			Start();
			Settle();
			Console.WriteLine("Scene: " + Application.loadedLevelName + " (commands: click NAME, tap NAME, swipe left|right, key NAME, wait SECONDS, show, quit)");
			string line;
			while ((line = input.ReadLine()) != null)
			{
				string scene = Application.loadedLevelName;
				try
				{
					if (!Execute(line)) break;
				}
				catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is FormatException)
				{
					Console.WriteLine(e.Message);
				}
				if (scene != Application.loadedLevelName) Console.WriteLine("Scene: " + Application.loadedLevelName);
			}
		}

		static void Drain() { ((BetweenFramesScheduler)Scheduler).Drain(); }

		sealed class BetweenFramesScheduler : TaskScheduler
		{
			readonly ConcurrentQueue<Task> queue = new ConcurrentQueue<Task>();
			int running;

			protected override void QueueTask(Task task) { queue.Enqueue(task); }

			protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return TryExecuteTask(task); }

			protected override IEnumerable<Task> GetScheduledTasks() { return queue.ToArray(); }

			/// <summary>Hands the queued work to the thread pool and waits until none is left.</summary>
			internal void Drain()
			{
				DateTime giveUp = DateTime.UtcNow.AddSeconds(30);
				while (true)
				{
					Task task;
					while (queue.TryDequeue(out task))
					{
						Interlocked.Increment(ref running);
						Task queued = task;
						ThreadPool.UnsafeQueueUserWorkItem(_ =>
						{
							try { TryExecuteTask(queued); }
							finally { Interlocked.Decrement(ref running); }
						}, null);
					}
					if (Volatile.Read(ref running) == 0 && queue.IsEmpty) return;
					if (DateTime.UtcNow > giveUp) throw new TimeoutException("Background work did not finish");
					Thread.Sleep(1);
				}
			}
		}
	}
}
