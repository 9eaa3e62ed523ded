// Stand-in for the Unity engine's player loop (Unity is a host, not rebuilt): the host's frame step,
// messages sent by name, Invoke and delayed Destroy in scaled time, box triggers, scene loading,
// time, touches, the screen and PlayerPrefs kept in a text file in the working folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal record struct Later(float due, Object owner, Action act);

		// Host-side: the live objects, in the order they were made, and the scene builders by name.
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<Later> later = new List<Later>();
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Host-side: one frame of 0.02 s times Time.timeScale.
		public static void Step() {
			Time.deltaTime = Time.smoothDeltaTime = Time.fixedDeltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) {
				if (!b.started && Runs(b)) {
					b.started = true;
					Send(b, "Start", null);
				}
			}
			Run("FixedUpdate");
			Triggers();
			Run("Update");
			List<Later> due = later.FindAll(l => l.due <= Time.time);
			later.RemoveAll(l => l.due <= Time.time);
			foreach (Later l in due) {
				if (l.owner != null) l.act();
			}
			Run("LateUpdate");
			if (Application.next != null) {
				Application.loadedLevelName = Application.next;
				Application.next = null;
				foreach (GameObject o in objects.ToArray()) Object.Destroy(o);
				later.Clear();
				touching.Clear();
				scenes[Application.loadedLevelName]();
			}
		}

		static bool Runs(Behaviour b) {
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		// The components of type T on objects active in the hierarchy, taken before any is called.
		static List<T> Live<T>() where T : Component {
			var list = new List<T>();
			foreach (GameObject o in objects) {
				if (!o.activeInHierarchy) continue;
				foreach (Component c in o.components) {
					if (c is T) list.Add((T)c);
				}
			}
			return list;
		}

		static void Run(string message) {
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) {
				if (b.started && Runs(b)) Send(b, message, null);
			}
		}

		// Two enabled boxes on active objects that overlap get OnTriggerEnter2D on both objects the
		// first frame, OnTriggerExit2D when they part.
		static void Triggers() {
			List<BoxCollider2D> boxes = Live<BoxCollider2D>().FindAll(b => b.enabled);
			var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < boxes.Count; i++) {
				for (int j = i + 1; j < boxes.Count; j++) {
					if (boxes[i].gameObject != boxes[j].gameObject && Overlap(boxes[i], boxes[j])) now.Add((boxes[i], boxes[j]));
				}
			}
			foreach (var pair in now) {
				if (!touching.Contains(pair)) Tell(pair, "OnTriggerEnter2D");
			}
			foreach (var pair in touching) {
				if (!now.Contains(pair)) Tell(pair, "OnTriggerExit2D");
			}
			touching = now;
		}

		static bool Overlap(BoxCollider2D a, BoxCollider2D b) {
			Vector3 p = a.transform.position;
			Vector3 q = b.transform.position;
			return Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y;
		}

		static void Tell((BoxCollider2D, BoxCollider2D) pair, string message) {
			if (pair.Item1.gameObject != null) pair.Item1.gameObject.SendMessage(message, pair.Item2);
			if (pair.Item2.gameObject != null) pair.Item2.gameObject.SendMessage(message, pair.Item1);
		}

		// Reaches a method of any visibility by name, as Unity's messages do; an error in a script is
		// logged and the frame goes on.
		internal static void Send(Component c, string name, object value) {
			var key = (c.GetType(), name);
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[key] = m;
			}
			if (m == null || c.destroyed) return;
			try {
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
			}
		}
	}

	public static class Application {
		internal static string next;
		public static string loadedLevelName { get; internal set; }

		// The scene is replaced at the end of the frame.
		public static void LoadLevel(string name) { next = name; }
	}

	public static class Time {
		public static float timeScale = 1;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; internal set; }
	}

	public static class Screen {
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
	}

	public enum TouchPhase { Began }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input {
		// Host-side: the fingers on the screen this frame.
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	// Kept in PlayerPrefs.txt in the working folder, read and written on each call.
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";

		static Dictionary<string, string> Load() {
			var prefs = new Dictionary<string, string>();
			if (File.Exists(file)) {
				foreach (string line in File.ReadAllLines(file)) {
					string[] parts = line.Split('\t', 2);
					prefs[parts[0]] = parts[1];
				}
			}
			return prefs;
		}

		static void Save(string key, string value) {
			Dictionary<string, string> prefs = Load();
			if (value == null) prefs.Remove(key); else prefs[key] = value;
			var lines = new List<string>();
			foreach (var pair in prefs) lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(file, lines);
		}

		static string Get(string key, char type) {
			string value;
			return Load().TryGetValue(key, out value) && value[0] == type ? value.Substring(1) : null;
		}

		public static int GetInt(string key) { return int.Parse(Get(key, 'i') ?? "0"); }
		public static string GetString(string key) { return Get(key, 's') ?? ""; }
		public static void SetInt(string key, int value) { Save(key, "i" + value); }
		public static void SetString(string key, string value) { Save(key, "s" + value); }
		public static bool HasKey(string key) { return Load().ContainsKey(key); }
		public static void DeleteKey(string key) { Save(key, null); }
	}
}
