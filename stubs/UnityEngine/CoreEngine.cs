// Stand-in for the Unity engine's player loop (engine not available here): the frame loop,
// lifecycle messages, coroutines, invokes, Instantiate's cloning, destroys, and the host's
// settings (data folder, platform, screen, keys, prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal float resumeTime;
		internal Coroutine waitingFor;
		internal int lastFrame;
	}

	public static class Engine
	{
		static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> invokes = new List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>>();
		static List<Object> toDestroy = new List<Object>();
		static Queue<Action> posted = new Queue<Action>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
		static bool loading;

		public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		public static Dictionary<string, Dictionary<string, GameObject>> bundlePrefabs = new Dictionary<string, Dictionary<string, GameObject>>();
		public static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int screenWidth = 1136, screenHeight = 640;
		public static bool pointerOverUI;
		public static bool quit;
		public static float time;
		public static int frameCount;
		public static string ResourcesFolder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
		public static string ServerContentFolder { get { return Path.Combine(AppContext.BaseDirectory, "ServerContent"); } }

		/// Raised once a frame after invokes, before tweens.
		public static event Action Ticking;
		/// Raised by Reset so that each stand-in clears its own statics.
		public static event Action Resetting;
		/// Everything printed through Debug goes here too.
		public static event Action<string> Printed;

		public static void Print(string line)
		{
			Console.WriteLine(line);
			if (Printed != null) Printed(line);
		}

		public static void Safe(Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
		}

		public static void Post(Action action) { lock (posted) posted.Enqueue(action); }

		public static void PressKey(KeyCode key) { keysPressed.Add(key); }

		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			MarkAsset(go);
			return go;
		}
		public static void RegisterPrefab(string resourcesPath, GameObject prefab) { prefabs[resourcesPath] = prefab; }
		public static void RegisterBundlePrefab(string bundleFile, string assetName, GameObject prefab)
		{
			if (!bundlePrefabs.ContainsKey(bundleFile)) bundlePrefabs[bundleFile] = new Dictionary<string, GameObject>();
			bundlePrefabs[bundleFile][assetName] = prefab;
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.deltaTime);
			for (int i = 0; i < frames && !quit; i++) Step();
		}

		public static void Step()
		{
			frameCount++;
			time += Time.deltaTime;
			keysDown.Clear();
			// A key counts as held only on the Step after PressKey, so GetKey is true for one
			// frame; in Unity it stays true for as long as the key is held down.
			keysHeld.Clear();
			foreach (KeyCode k in keysPressed) { keysDown.Add(k); keysHeld.Add(k); }
			keysPressed.Clear();
			while (true)
			{
				Action a;
				lock (posted) { if (posted.Count == 0) break; a = posted.Dequeue(); }
				Safe(a);
			}
			List<Component> live = LiveComponents();
			foreach (Component c in live)
				if (!c.started && c.awoken && IsRunning(c)) { c.started = true; Send(c, "Start"); }
			// Only Start and Update are sent; FixedUpdate and LateUpdate, which Unity also calls
			// each frame, never run here.
			foreach (Component c in live)
				if (c.started && IsRunning(c)) Send(c, "Update");
			foreach (Coroutine co in coroutines.ToArray()) StepCoroutine(co, false);
			coroutines.RemoveAll(co => co.done);
			foreach (var inv in invokes.ToArray())
				if (inv.Key <= time + 1e-4f)
				{
					invokes.Remove(inv);
					MonoBehaviour mb = inv.Value.Key;
					// A method name that does not exist ends in a logged NullReferenceException
					// here, whereas Unity logs that the method could not be called.
					if (mb != null) Safe(() => mb.GetType().GetMethod(inv.Value.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(mb, null));
				}
			if (Ticking != null) Safe(Ticking);
			DG.Tweening.DOTween.Step(Time.deltaTime);
			while (toDestroy.Count > 0)
			{
				Object o = toDestroy[0];
				toDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}

		/// Sends OnApplicationQuit to every live component, as Unity does when a run ends.
		public static void Quit()
		{
			foreach (Component c in LiveComponents()) Send(c, "OnApplicationQuit");
		}

		public static void Reset()
		{
			if (Resetting != null) Resetting();
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); prefabs.Clear(); bundlePrefabs.Clear();
			lock (posted) posted.Clear();
			keysHeld.Clear(); keysDown.Clear(); keysPressed.Clear();
			pointerOverUI = false; quit = false; time = 0; frameCount = 0;
			platform = RuntimePlatform.LinuxPlayer; screenWidth = 1136; screenHeight = 640;
			PlayerPrefs.cache = null;
		}

		// ---- objects and lifecycle ----

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static List<GameObject> SceneObjects() { return objects.FindAll(g => !g.destroyed && !g.isAsset); }
		internal static void MarkAsset(GameObject go) { foreach (GameObject g in Subtree(go)) g.isAsset = true; }

		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform c in list[i].transform.children) list.Add(c.gameObject);
			return list;
		}

		internal static string PathOf(GameObject go)
		{
			Transform t = go.transform;
			string path = t.name;
			while ((t = t.parent) != null) path = t.name + "/" + path;
			return path;
		}

		static List<Component> LiveComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in objects)
				if (!go.destroyed && go.activeInHierarchy) list.AddRange(go.components);
			return list;
		}

		static bool IsRunning(Component c)
		{
			Behaviour b = c as Behaviour;
			return !c.destroyed && c.gameObject.activeInHierarchy && (b == null || b.enabled);
		}

		static void Send(Component c, string message)
		{
			Dictionary<string, MethodInfo> table;
			Type type = c.GetType();
			if (!messages.TryGetValue(type, out table)) messages[type] = table = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (!table.TryGetValue(message, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				table[message] = m;
			}
			if (m != null) Safe(() => m.Invoke(c, null));
		}

		/// Builds a scene as a scene file loads: objects and references first, then Awake and
		/// OnEnable for every active object.
		public static void LoadScene(Action build)
		{
			loading = true;
			try { build(); }
			finally { loading = false; }
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy) ActivationChanged(go, true);
		}

		internal static void ComponentAdded(Component c)
		{
			if (!loading && c.gameObject.activeInHierarchy) { Awake(c); Enable(c); }
		}

		static void Awake(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			Send(c, "Awake");
		}

		internal static void Enable(Component c)
		{
			Behaviour b = c as Behaviour;
			if (c.enabledCalled || c.destroyed || (b != null && !b.enabled)) return;
			c.enabledCalled = true;
			Send(c, "OnEnable");
		}

		internal static void Disable(Component c)
		{
			if (!c.enabledCalled) return;
			c.enabledCalled = false;
			Send(c, "OnDisable");
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (loading) return;
			foreach (Component c in go.components.ToArray())
			{
				if (nowActive) { Awake(c); Enable(c); }
				else
				{
					Disable(c);
					if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, null);
				}
			}
		}

		internal static void QueueDestroy(Object o)
		{
			if (!ReferenceEquals(o, null) && !o.destroyed && !toDestroy.Contains(o)) toDestroy.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			Component comp = o as Component;
			if (comp != null)
			{
				// A Transform is left in place with no message, whereas Unity logs an error when
				// asked to destroy one.
				if (comp is Transform) return;
				Disable(comp);
				if (comp.awoken) Send(comp, "OnDestroy");
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
				return;
			}
			GameObject go = o as GameObject;
			if (go == null) { o.destroyed = true; return; }
			List<GameObject> tree = Subtree(go);
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray())
				{
					Disable(c);
					if (c.awoken) Send(c, "OnDestroy");
				}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			foreach (GameObject g in tree)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			coroutines.RemoveAll(co => co.owner.destroyed);
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(co);
			StepCoroutine(co, true);
			return co;
		}

		static void StepCoroutine(Coroutine co, bool first)
		{
			if (co.done || (!first && co.lastFrame == frameCount)) return;
			if (!first && (co.resumeTime > time + 1e-4f || (co.waitingFor != null && !co.waitingFor.done))) return;
			co.lastFrame = frameCount;
			co.waitingFor = null;
			bool more = false;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); }
			if (!more) { co.done = true; return; }
			object current = co.routine.Current;
			if (current is WaitForSeconds) co.resumeTime = time + ((WaitForSeconds)current).seconds;
			else if (current is Coroutine) co.waitingFor = (Coroutine)current;
			else if (current is IEnumerator) co.waitingFor = StartCoroutine(co.owner, (IEnumerator)current, null);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner && (methodName == null || co.methodName == methodName)) co.done = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay)
		{
			invokes.Add(new KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>(time + delay, new KeyValuePair<MonoBehaviour, string>(owner, methodName)));
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			if (parent != null) copy.transform.SetParent(parent, false);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (copy.activeInHierarchy)
				foreach (GameObject g in Subtree(copy))
					if (g.activeInHierarchy) ActivationChanged(g, true);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			bool rect = source.transform is RectTransform;
			GameObject copy = rect ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			copy.tag = source.tag;
			copy.SetActiveSilently(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.parentT = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic ? !f.IsNotSerialized : f.IsDefined(typeof(SerializeField), false)) && !(f.FieldType.IsArray && f.FieldType.GetArrayRank() > 1))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			Type type = value.GetType();
			// A listener on a component of the copied hierarchy is re-pointed, as Unity re-points
			// an inspector-wired call.
			Delegate d = value as Delegate;
			if (d != null && d.Target is Object && map.TryGetValue(d.Target, out mapped)) return Delegate.CreateDelegate(type, mapped, d.Method);
			if (type.IsValueType || value is string || value is Delegate) return value;
			if (value is Array)
			{
				Array src = (Array)value, dst = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map), i);
				return dst;
			}
			if (value is IList && type.IsGenericType)
			{
				IList dst = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) dst.Add(CopyValue(item, map));
				return dst;
			}
			if (type.IsSerializable)
			{
				object dst = Activator.CreateInstance(type, true);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(dst, CopyValue(f.GetValue(value), map));
				return dst;
			}
			return value;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at one sixtieth of a second, so every Step advances time by the same amount;
		/// Unity's deltaTime is measured per frame and varies.
		/// </summary>
		public const float deltaTime = 1f / 60f;
		public static float time { get { return Engine.time; } }
	}

	public enum KeyCode { None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow, A, D, S, W }

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return Engine.keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
	}

	public static class Screen
	{
		public static int width { get { return Engine.screenWidth; } }
		public static int height { get { return Engine.screenHeight; } }
		public static int sleepTimeout = -2;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

	public static class Application
	{
		public static RuntimePlatform platform { get { return Engine.platform; } }
		/// <summary>
		/// Stored but ignored: Step always advances by the fixed deltaTime whatever this holds,
		/// while Unity paces its frames by it.
		/// </summary>
		public static int targetFrameRate { get; set; }
		public static string persistentDataPath { get { Directory.CreateDirectory(Engine.dataPath); return Engine.dataPath; } }
		/// <summary>
		/// Only logs the URL; Unity opens it in the system browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// Logs and sets Engine.quit, which ends Run early; Unity's Quit closes the player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); Engine.quit = true; }
		/// <summary>
		/// Only logs the name; nothing is loaded, unlike Unity, which replaces the current scene.
		/// </summary>
		public static void LoadLevel(string name) { Debug.Log("LoadLevel: " + name); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Engine.Print("Warning: " + message); }
		public static void LogError(object message) { Engine.Print("Error: " + message); }
		public static void LogException(Exception e)
		{
			// Only the first line of the stack trace is printed, where Unity's console keeps the
			// whole trace.
			string trace = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Engine.Print("Exception: " + e.GetType().Name + ": " + e.Message + " " + trace);
		}
	}

	/// Kept as a JSON file in the data folder.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> cache;
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, string> Prefs
		{
			get
			{
				if (cache == null)
					cache = System.IO.File.Exists(File) ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
				return cache;
			}
		}
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static string GetString(string key) { string v; return Prefs.TryGetValue(key, out v) ? v : ""; }
		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			// Each SetString rewrites the file at once, while Unity keeps changes in memory until
			// PlayerPrefs.Save or a normal quit.
			System.IO.File.WriteAllText(File, System.Text.Json.JsonSerializer.Serialize(Prefs));
		}
	}
}
