// Stand-in for the Unity engine: the player loop. It keeps the live objects, calls the
// scripts' messages in the engine's order, runs coroutines over game time, loads scenes from
// the build list and copies prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal int yieldedFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		internal float until = -1f;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	internal static class Engine
	{
		/// <summary>Game seconds that one frame lasts.</summary>
		internal const float FrameLength = 0.05f;

		static List<GameObject> objects = new List<GameObject>();
		static List<Component> components = new List<Component>();
		static HashSet<Component> awake = new HashSet<Component>();
		static HashSet<Behaviour> enabledCalled = new HashSet<Behaviour>();
		static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<KeyValuePair<string, Action>> buildList = new List<KeyValuePair<string, Action>>();
		static List<Component> building;
		static int levelToLoad = -1;

		internal static int frameCount;
		internal static int loadedLevel = -1;

		internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed && !o.template).ToArray(); }

		internal static IEnumerable<Component> LiveComponents() { return components.Where(c => !c.destroyed).ToArray(); }

		internal static void RegisterScene(string name, Action build) { buildList.Add(new KeyValuePair<string, Action>(name, build)); }

		internal static string SceneName(int index) { return index >= 0 && index < buildList.Count ? buildList[index].Key : string.Empty; }

		internal static int SceneIndex(string name) { return buildList.FindIndex(s => s.Key == name); }

		internal static void Register(GameObject go) { objects.Add(go); }

		#region Messages
		/// <summary>
		/// Finds the most derived method of that name, private ones of base classes too, taking no
		/// argument or one.
		/// </summary>
		internal static MethodInfo FindMessage(Type type, string name, bool withArgument)
		{
			string key = type.FullName + "." + name + withArgument;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int count = m.GetParameters().Length;
					if (count == 0 || (count == 1 && withArgument)) { found = m; break; }
				}
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		internal static object Invoke(object target, MethodInfo m, object argument)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { argument } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static object Call(Component c, string message)
		{
			MethodInfo m = FindMessage(c.GetType(), message, false);
			return m == null ? null : Invoke(c, m, null);
		}
		#endregion

		#region Life cycle
		internal static void ComponentAdded(Component c)
		{
			components.Add(c);
			GameObject go = c.gameObject;
			if (go.template) return;
			if (building != null) { building.Add(c); return; }
			if (go.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			if (!awake.Contains(c))
			{
				awake.Add(c);
				Call(c, "Awake");
				if (c.destroyed) return;
			}
			Enable(c);
		}

		static void Enable(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || !b.enabled || b.destroyed || enabledCalled.Contains(b) || !b.gameObject.activeInHierarchy) return;
			enabledCalled.Add(b);
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb != null && !started.Contains(mb) && !pendingStart.Contains(mb)) pendingStart.Add(mb);
			Call(b, "OnEnable");
		}

		static void Disable(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || !enabledCalled.Remove(b)) return;
			Call(b, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!awake.Contains(b) || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Enable(b); else Disable(b);
		}

		static List<Component> Subtree(GameObject go)
		{
			List<Component> list = new List<Component>(go.components);
			foreach (Transform child in go.transform.children.ToArray()) list.AddRange(Subtree(child.gameObject));
			return list;
		}

		internal static void ActivationChanged(GameObject go, bool wasLive)
		{
			if (building != null || go.template) return;
			bool live = go.activeInHierarchy;
			if (live == wasLive) return;
			foreach (Component c in Subtree(go))
			{
				if (c.destroyed || !c.gameObject.activeInHierarchy == live) continue;
				if (live) Wake(c);
				else
				{
					Disable(c);
					StopCoroutines(c as MonoBehaviour, null);
				}
			}
		}

		internal static void ParentChanged(GameObject go, bool wasLive)
		{
			if (go.template) return;
			if (go.transform.parent != null && go.transform.parent.gameObject.template) { MakeTemplate(go); return; }
			ActivationChanged(go, wasLive);
		}

		internal static void MakeTemplate(GameObject go)
		{
			foreach (Component c in Subtree(go))
			{
				c.gameObject.template = true;
				if (building != null) building.Remove(c);
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in pendingStart.ToArray())
			{
				if (mb.destroyed) { pendingStart.Remove(mb); continue; }
				if (!mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				pendingStart.Remove(mb);
				started.Add(mb);
				object result = Call(mb, "Start");
				if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, "Start");
			}
		}

		static void Broadcast(string message)
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || !started.Contains(mb) || !enabledCalled.Contains(mb)) continue;
				Call(mb, message);
			}
		}
		#endregion

		#region Destroying
		internal static void ScheduleDestroy(Object obj, float delay)
		{
			toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = obj as Component;
				// A Transform is only marked destroyed here, and its game object stays live. Unity
				// refuses to destroy a Transform and logs an error.
				if (c == null || c is Transform) { obj.destroyed = true; return; }
				Disable(c);
				StopCoroutines(c as MonoBehaviour, null);
				if (awake.Contains(c)) Call(c, "OnDestroy");
				Forget(c);
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				Disable(c);
				StopCoroutines(c as MonoBehaviour, null);
			}
			foreach (Component c in go.components.ToArray())
				if (awake.Contains(c)) Call(c, "OnDestroy");
			foreach (Component c in go.components) Forget(c);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			components.Remove(c);
			awake.Remove(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) { pendingStart.Remove(mb); started.Remove(mb); }
			Behaviour b = c as Behaviour;
			if (b != null) enabledCalled.Remove(b);
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, methodName = methodName };
			co.stack.Push(routine);
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			if (owner == null) return;
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)owner && (methodName == null || co.methodName == methodName)) co.done = true;
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				WaitForSeconds wait = y as WaitForSeconds;
				if (wait != null) wait.until = Time.time + wait.seconds;
				co.waitingOn = y;
				co.yieldedFrame = frameCount;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitingOn;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= ((WaitForSeconds)w).until - 0.0001f;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			return co.yieldedFrame < frameCount;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && !co.owner.destroyed && Ready(co, endOfFrame)) Step(co);
			coroutines.RemoveAll(co => co.done || co.owner.destroyed);
		}
		#endregion

		#region Prefabs
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> created = new List<Component>();
			List<Component> outer = building;
			building = created;
			GameObject copy = CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			building = outer;
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (outer != null) outer.AddRange(created);
			else
				foreach (Component c in created)
					if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.active = source.active;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.transform.parentTransform = parent;
			if (parent != null) parent.children.Add(copy.transform);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localEulerAngles = source.transform.localEulerAngles;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.Attach(copy);
				copy.components.Add(cc);
				ComponentAdded(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>
		/// Copies what the inspector keeps (public and [SerializeField] fields); references inside
		/// the copied tree point at the copies.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Public fields marked [NonSerialized] are copied here too. Unity does not
					// copy them, so the clone keeps the values a new instance starts with.
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
			Behaviour b = from as Behaviour;
			if (b != null) ((Behaviour)to).enabled = b.enabled;
		}

		internal static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
			ICopiedWithPrefab own = value as ICopiedWithPrefab;
			if (own != null) return own.CopyFor(map);
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			// Other objects, such as instances of [Serializable] classes, are shared with the
			// original here. Unity gives the clone its own copy of serialized ones.
			return value;
		}
		#endregion

		#region Frames and scenes
		/// <summary>
		/// Only Update, LateUpdate and OnGUI are broadcast here, and FixedUpdate and physics
		/// messages are never sent. OnGUI also runs once a frame, where Unity calls it for each GUI
		/// event, at least once for layout and once for repaint.
		/// </summary>
		internal static void Frame()
		{
			frameCount++;
			Time.deltaTime = FrameLength * Time.timeScale;
			Time.time += Time.deltaTime;
			RunStarts();
			Broadcast("Update");
			RunCoroutines(false);
			Broadcast("LateUpdate");
			Broadcast("OnGUI");
			RunCoroutines(true);
			EndOfFrame();
		}

		internal static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> pair in toDestroy.ToArray())
			{
				if (pair.Value > Time.time + 0.0001f) continue;
				toDestroy.Remove(pair);
				DestroyNow(pair.Key);
			}
			if (levelToLoad >= 0)
			{
				int level = levelToLoad;
				levelToLoad = -1;
				LoadNow(level);
			}
		}

		internal static void LoadLevel(int index)
		{
			if (index < 0 || index >= buildList.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it is not in the build list.");
				return;
			}
			levelToLoad = index;
		}

		/// <summary>
		/// Destroys every root not kept by DontDestroyOnLoad, then builds the scene: its code sets
		/// the fields, then every component gets Awake, then OnEnable; Start follows before the
		/// first Update.
		/// </summary>
		internal static void LoadNow(int index)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			toDestroy.RemoveAll(p => p.Key.destroyed);
			loadedLevel = index;
			building = new List<Component>();
			try { buildList[index].Value(); }
			finally
			{
				List<Component> built = building;
				building = null;
				foreach (Component c in built)
					if (!c.destroyed && c.gameObject.activeInHierarchy && !awake.Contains(c)) { awake.Add(c); Call(c, "Awake"); }
				foreach (Component c in built)
					if (!c.destroyed && awake.Contains(c)) Enable(c);
			}
		}
		#endregion
	}

	/// <summary>
	/// A value held in a component field that must be copied with a prefab, pointing at the copies.
	/// </summary>
	internal interface ICopiedWithPrefab
	{
		object CopyFor(Dictionary<Object, Object> map);
	}
}
