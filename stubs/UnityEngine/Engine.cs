// Stands in for the Unity player loop: the Engine driver (scenes, frames, input, lifecycle, coroutines, destroy queue)
// and the player services Time, Input, Application, Screen, Debug, PlayerPrefs, Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static bool quit;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static bool building;
		internal static string pending;
		internal static AsyncOperation loading;
		static List<Coroutine> routines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void LoadScene(string name)
		{
			if (!scenes.ContainsKey(name)) throw new ArgumentException("no scene \"" + name + "\"");
			foreach (GameObject g in objects.ToArray())
				if (g.keep && g.transform.parent != null && !g.transform.parent.gameObject.keep) g.transform.SetParent(null);
			foreach (GameObject g in Roots()) if (!g.keep) kill(g);
			Application.loadedLevelName = name;
			Time.levelStart = Time.time;
			building = true;
			try { scenes[name](); }
			finally { building = false; }
			foreach (GameObject g in Roots()) sync(g);
		}

		public static void Frame()
		{
			Time.frameCount++;
			Time.time = Time.frameCount * Time.deltaTime;
			if (pending != null)
			{
				string name = pending;
				pending = null;
				LoadScene(name);
				if (loading != null) loading.isDone = true;
				loading = null;
			}
			List<Behaviour> all = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<Behaviour>().ToList();
			foreach (Behaviour b in all)
				if (b.isOn && !b.destroyed && !b.started)
				{
					b.started = true;
					if (send(b, "Start") is IEnumerator e && b is MonoBehaviour mb) startCoroutine(mb, e);
				}
			foreach (Behaviour b in all) if (b.isOn && b.started && !b.destroyed) send(b, "Update");
			foreach (Coroutine c in routines.ToArray())
			{
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { routines.Remove(c); c.done = true; }
				else if (c.frame < Time.frameCount && c.ready) step(c);
			}
			foreach (Behaviour b in all) if (b.isOn && b.started && !b.destroyed) send(b, "LateUpdate");
			foreach (var d in doomed.ToArray())
				if (d.Value <= Time.time + 1e-4f) { doomed.Remove(d); kill(d.Key); }
			PlayerPrefs.flush();
		}

		public static void Run(float seconds)
		{
			for (int i = Mathf.RoundToInt(seconds * 60); i > 0; i--) Frame();
		}

		// The object last clicked: the pointer stays over it until the next click or mouse command.
		static GameObject hovered;

		/// <summary>
		/// Sends the mouse messages straight to go's enabled components, with no raycast and no
		/// collider needed, whereas Unity sends them only to the collider under the pointer.
		/// </summary>
		public static void Click(GameObject go)
		{
			if (hovered != go) exit();
			hovered = go;
			foreach (Component c in go.comps.ToArray()) click(c, "OnMouseDown");
			Frame();
			foreach (Component c in go.comps.ToArray()) { click(c, "OnMouseUp"); click(c, "OnMouseUpAsButton"); }
			Frame();
		}
		static void exit()
		{
			if (hovered) foreach (Component c in hovered.comps.ToArray()) click(c, "OnMouseExit");
			hovered = null;
		}
		static void click(Component c, string m)
		{
			if (c.gameObject.activeInHierarchy && c is Behaviour b && b.enabled) send(c, m);
		}

		public static void Mouse(float x, float y, string action)
		{
			exit();
			Camera cam = Camera.main;
			Input.mousePosition = cam ? cam.WorldToScreenPoint(new Vector3(x, y, 0)) : new Vector3(x, y, 0);
			if (action == "down") Input.mouseDown = Input.mouseHeld = true;
			else if (action == "up") { Input.mouseHeld = false; Input.mouseUp = true; }
			// On a phone the pointer is the first finger.
			bool phone = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
			if (phone && action != "up")
				Input.touches = touches(new Vector3[] { Input.mousePosition });
			Frame();
			Input.mouseDown = Input.mouseUp = false;
			if (phone && action == "up")
				Input.touches = new Touch[0];
			still();
		}

		// Fingers held at these world points for one frame (none: all lifted).
		public static void Fingers(params Vector3[] points)
		{
			exit();
			Camera cam = Camera.main;
			Input.touches = touches(Array.ConvertAll(points, p => cam ? cam.WorldToScreenPoint(p) : p));
			// The pointer follows the first finger, as Unity simulates the mouse with touches.
			if (points.Length > 0) Input.mousePosition = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0);
			Frame();
			still();
		}

		// Until the next command the fingers are held still.
		static void still()
		{
			for (int i = 0; i < Input.touches.Length; i++) { Input.touches[i].phase = TouchPhase.Stationary; Input.touches[i].deltaPosition = new Vector2(); }
		}

		static Touch[] touches(Vector3[] screen)
		{
			Touch[] t = new Touch[screen.Length];
			for (int i = 0; i < t.Length; i++)
			{
				t[i].position = new Vector2(screen[i].x, screen[i].y);
				if (i < Input.touches.Length)
				{
					t[i].phase = TouchPhase.Moved;
					t[i].deltaPosition = t[i].position - Input.touches[i].position;
				}
			}
			return t;
		}

		public static void Key(KeyCode key)
		{
			Input.keysDown.Add(key);
			Frame();
			Input.keysDown.Clear();
			Input.keysUp.Add(key);
			Frame();
			Input.keysUp.Clear();
		}

		public static void Reset()
		{
			foreach (GameObject g in Roots()) kill(g);
			routines.Clear();
			doomed.Clear();
			Time.time = Time.levelStart = 0;
			Time.frameCount = 0;
			pending = null;
			loading = null;
			quit = false;
			Application.loadedLevelName = "";
			PlayerPrefs.memoryOnly();
			Input.keysDown.Clear();
			Input.keysUp.Clear();
			Input.mouseDown = Input.mouseHeld = Input.mouseUp = false;
			Input.mousePosition = Vector3.zero;
			Input.touches = new Touch[0];
			Random.rnd = new System.Random(1);
		}

		public static GameObject Find(string path)
		{
			int i = path.IndexOf('/');
			string first = i < 0 ? path : path.Substring(0, i);
			GameObject root = Roots().Find(g => g.name == first);
			if (root == null || i < 0) return root;
			Transform t = root.transform.Find(path.Substring(i + 1));
			return t == null ? null : t.gameObject;
		}

		public static List<GameObject> Roots()
		{
			return objects.FindAll(g => g.transform.parent == null);
		}

		// Message methods by reflection, any access level; exceptions are logged as Unity's console does.
		internal static object send(Component c, string name, object arg = null, bool message = false)
		{
			MethodInfo m;
			Type type = c.GetType();
			if (!methods.TryGetValue((type, name), out m))
			{
				for (Type t = type; m == null && t != typeof(Component); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= (message ? 1 : 0));
				methods[(type, name)] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e)
			{
				Console.WriteLine("Exception in " + type.Name + "." + name + ": " + e.InnerException);
				return null;
			}
		}

		internal static void sync(GameObject g)
		{
			if (building || g.destroyed) return;
			bool act = g.activeInHierarchy;
			foreach (Component c in g.comps.ToArray()) c.sync(act);
			foreach (Transform t in g.transform.children.ToArray()) sync(t.gameObject);
		}

		internal static void destroyLater(Object o, float t)
		{
			if (o is GameObject || o is Component) doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
			else o.destroyed = true;
		}

		internal static void kill(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (Transform t in g.transform.children.ToArray()) kill(t.gameObject);
				foreach (Component c in g.comps.ToArray()) end(c);
				g.destroyed = true;
				if (g.transform._parent != null) g.transform._parent.children.Remove(g.transform);
				objects.Remove(g);
			}
			else if (o is Component c && !(c is Transform))
			{
				end(c);
				c.gameObject.comps.Remove(c);
			}
			else if (!(o is Component)) o.destroyed = true;
		}
		static void end(Component c)
		{
			if (c.isOn) { c.isOn = false; send(c, "OnDisable"); }
			if (c.awoken) send(c, "OnDestroy");
			c.destroyed = true;
		}

		internal static GameObject cloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name);
			g.active = src.active;
			map[src] = g;
			map[src.transform] = g.transform;
			Transform t = g.transform, st = src.transform;
			t._parent = parent;
			if (parent != null) parent.children.Add(t);
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in src.comps)
				if (!(c is Transform))
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.gameObject = g;
					g.comps.Add(n);
					map[c] = n;
				}
			foreach (Transform ch in st.children) cloneTree(ch.gameObject, t, map);
			return g;
		}

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, frame = Time.frameCount };
			c.stack.Push(routine);
			routines.Add(c);
			step(c);
			return c;
		}

		static void step(Coroutine c)
		{
			c.until = 0;
			c.wait = null;
			while (c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Console.WriteLine("Exception in coroutine of " + c.owner.GetType().Name + ": " + e);
					break;
				}
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
				if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
				else c.wait = y as YieldInstruction;
				c.frame = Time.frameCount;
				return;
			}
			c.done = true;
			routines.Remove(c);
		}
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		internal bool isDone;
	}
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float until;
		internal int frame;
		internal bool done;
		internal YieldInstruction wait;
		internal bool ready
		{
			get { return Time.time + 1e-4f >= until && !(wait is Coroutine c && !c.done) && !(wait is AsyncOperation a && !a.isDone); }
		}
	}

	public static class Time
	{
		public static float time;
		internal static int frameCount;
		internal static float levelStart;
		/// <summary>
		/// Fixed at 1/60 s, and Frame sets time to frameCount times it, so Run(1) moves time by
		/// exactly one second, whereas in Unity both follow the real frame time.
		/// </summary>
		public static float deltaTime { get { return 1f / 60; } }
		public static float timeSinceLevelLoad { get { return time - levelStart; } }
	}

	/// <summary>
	/// There is no Ended or Canceled phase here, so a lifted finger just leaves Input.touches,
	/// whereas Unity reports it as Ended for one frame.
	/// </summary>
	public enum TouchPhase { Began, Moved, Stationary }
	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		Escape, Minus, K,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
	}

	public static class Input
	{
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		internal static bool mouseDown, mouseHeld, mouseUp;
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		/// <summary>
		/// Only the left button, 0, is ever down here, while Unity also reports the right and
		/// middle buttons.
		/// </summary>
		public static bool GetMouseButton(int b) { return b == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && mouseUp; }
		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
		/// <summary>
		/// The name is parsed as a member of this KeyCode enum with case ignored, whereas Unity's
		/// string overload takes its own key names, such as "space" or "left shift".
		/// </summary>
		public static bool GetKeyDown(string name) { return Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k); }
		public static bool GetKeyUp(KeyCode k) { return keysUp.Contains(k); }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android }

	public static class Application
	{
		public static RuntimePlatform platform = Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.WindowsEditor;
		public static int targetFrameRate;
		public static string loadedLevelName = "";
		public static string dataPath { get { return Directory.GetCurrentDirectory(); } }
		public static bool isLoadingLevel { get { return Engine.pending != null; } }
		public static void LoadLevel(string name) { Engine.pending = name; }
		/// <summary>
		/// The scene loads at the start of the next Frame, which also marks the operation done,
		/// whereas Unity may spread an async load over several frames.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			Engine.pending = name;
			return Engine.loading = new AsyncOperation();
		}
		public static void Quit()
		{
			Engine.quit = true;
			Console.WriteLine("Application.Quit");
		}
		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL " + url); }
	}

	public static class Screen
	{
		public static int width = env("SCREEN_WIDTH", 1024), height = env("SCREEN_HEIGHT", 768);
		static int env(string name, int value) { return int.TryParse(Environment.GetEnvironmentVariable(name), out int v) ? v : value; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
	}

	public static class PlayerPrefs
	{
		static string file = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "game.playerprefs";
		static Dictionary<string, string> prefs;
		static bool dirty;

		static Dictionary<string, string> all
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, string>();
				if (file != null && File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						string[] p = line.Split('\t');
						prefs[Uri.UnescapeDataString(p[0])] = Uri.UnescapeDataString(p[1]);
					}
				return prefs;
			}
		}
		internal static void memoryOnly()
		{
			file = null;
			prefs = null;
		}

		public static string GetString(string key, string defaultValue = "") { return all.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value)
		{
			all[key] = value;
			dirty = true;
		}
		public static void Save()
		{
			dirty = true;
			flush();
		}
		/// <summary>
		/// Frame calls this at the end of every frame, so changes reach the tab-separated file
		/// within a frame, whereas Unity writes PlayerPrefs to disk only on Save or when the
		/// application quits.
		/// </summary>
		internal static void flush()
		{
			if (!dirty || file == null) return;
			dirty = false;
			File.WriteAllLines(file, all.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		internal TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		/// <summary>
		/// Only text files (.xml, .txt, .csv) under Resources beside the program are found, each as
		/// a TextAsset, so any other T gives null, whereas Unity loads any asset type from the
		/// project's Resources folders.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			foreach (string ext in new[] { ".xml", ".txt", ".csv" })
			{
				string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) } as T;
			}
			return null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
