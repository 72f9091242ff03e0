// Stand-in for the Unity engine: the player loop. The host (example/) registers the scenes it
// builds, loads the first one and runs frames of a fixed 0.02 s of game time; this class does the
// engine's part of each frame: Start, FixedUpdate and physics, Update, coroutines, OnGUI, then
// end-of-frame destruction and scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool building;
		internal static string pendingLevel;
		static readonly List<string> sceneNames = new List<string>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		/// <summary>Set by Application.Quit.</summary>
		public static bool quit;

		/// <summary>Starts a new run: no objects, time zero, PlayerPrefs read from the named file.</summary>
		public static void Reset (string prefsFile) {
			foreach (GameObject go in objects.ToArray()) Kill(go);
			objects.Clear(); destroyQueue.Clear(); coroutines.Clear();
			pendingLevel = null; quit = false;
			Time.time = Time.timeSinceLevelLoad = 0f; Time.timeScale = 1f;
			Random.rng = new System.Random(1);
			Input.held = Input.wasHeld = false;
			GUI.focus = GUI.typed = null; GUI.drawn.Clear();
			RenderSettings.skybox = null;
			PlayerPrefs.Open(prefsFile);
		}

		public static void AddScene (string name, Action build) {
			if (!scenes.ContainsKey(name)) sceneNames.Add(name);
			scenes[name] = build;
		}
		public static void LoadScene (string name) { Load(name); }

		/// <summary>Takes a prefab out of the scene: it is found by nothing until Instantiate copies it.</summary>
		public static void MakePrefab (GameObject go) {
			objects.Remove(go);
			foreach (Transform t in go.transform.children) MakePrefab(t.gameObject);
		}

		/// <summary>The mouse for the next frames, in GUI coordinates (origin top-left).</summary>
		public static void SetMouse (float x, float y, bool down) {
			if (down && !Input.held) Input.pressedAt = new Vector2(x, y);
			Input.held = down;
			Input.mouse = new Vector3(x, Screen.height - y, 0);
		}
		/// <summary>Text for the focused TextField or TextArea in the next frame.</summary>
		public static void Type (string text) { GUI.typed = text; }
		/// <summary>What the last frame drew.</summary>
		public static List<Drawn> Drawn { get { return GUI.drawn; } }

		public static void Frame () {
			float dt = Time.fixedDeltaTime * Time.timeScale;
			Time.deltaTime = dt; Time.time += dt; Time.timeSinceLevelLoad += dt;
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.enabled && !mb.started) { mb.started = true; Call(mb, "Start"); }
			}
			if (Time.timeScale > 0) {
				Broadcast("FixedUpdate");
				Physics.Step();
			}
			Broadcast("Update");
			foreach (Coroutine c in coroutines.ToArray()) {
				if (!c.Resume()) coroutines.Remove(c);
			}
			GUI.drawn.Clear(); GUI.used = false;
			Broadcast("OnGUI");
			GUI.typed = null;
			Input.wasHeld = Input.held;
			foreach (Object o in destroyQueue.ToArray()) Kill(o);
			destroyQueue.Clear();
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				Load(level);
			}
		}

		static void Load (string name) {
			Action build;
			if (!scenes.TryGetValue(name, out build)) {
				Debug.Log("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null && !go.keepOnLoad) Kill(go);
			}
			Application.loadedLevelName = name;
			Time.timeSinceLevelLoad = 0f;
			building = true;
			try { build(); } finally { building = false; }
			foreach (GameObject go in objects.ToArray()) AwakeAll(go);
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.enabled) Call(mb, "OnLevelWasLoaded", sceneNames.IndexOf(name));
			}
		}

		internal static List<GameObject> Active () {
			return objects.FindAll(g => !g.destroyed && g.activeInHierarchy);
		}

		/// <summary>Behaviours of active objects, in creation order.</summary>
		static List<MonoBehaviour> Behaviours () {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in Active()) {
				foreach (Component c in go.components) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed) list.Add(mb);
				}
			}
			return list;
		}

		/// <summary>Sends the message to each behaviour that is enabled when its turn comes.</summary>
		static void Broadcast (string message) {
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, message);
			}
		}

		internal static void Send (GameObject go, string message, object arg) {
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.enabled && !mb.destroyed) Call(mb, message, arg);
			}
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Calls the message by reflection, private ones too, with its argument when it takes one.</summary>
		static void Call (MonoBehaviour mb, string message, object arg = null) {
			string key = mb.GetType().FullName + "." + message;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				m = Array.Find(mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), x => x.Name == message);
				methods[key] = m;
			}
			if (m == null) return;
			try {
				m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (Exception e) {
				LogException(e);
			}
		}

		internal static void LogException (Exception e) {
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string where = string.Empty;
			foreach (StackFrame f in new StackTrace(e).GetFrames()) {
				MethodBase m = f.GetMethod();
				if (m != null && m.DeclaringType != null && !m.DeclaringType.FullName.StartsWith("System")) {
					where = " (in " + m.DeclaringType.Name + "." + m.Name + ")";
					break;
				}
			}
			Console.WriteLine("[error] " + e.GetType().Name + ": " + e.Message + where);
		}

		internal static void AwakeAll (GameObject go) {
			if (building || !go.activeInHierarchy || !objects.Contains(go)) return;
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.awoken) {
					mb.awoken = true;
					Call(mb, "Awake");
				}
			}
			foreach (Transform t in go.transform.children.ToArray()) AwakeAll(t.gameObject);
		}

		internal static GameObject Copy (GameObject original, Transform parent) {
			GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
			copy.tag = original.tag;
			copy.activeSelf = original.activeSelf;
			copy.transform.CopyFrom(original.transform, parent);
			foreach (Component c in original.components) {
				if (c is Transform) continue;
				Component k = (Component)c.Clone();
				k.go = copy;
				copy.components.Add(k);
			}
			foreach (Transform t in original.transform.children) Copy(t.gameObject, copy.transform);
			return copy;
		}

		static void Kill (Object o) {
			o.destroyed = true;
			GameObject go = o as GameObject;
			if (ReferenceEquals(go, null)) {
				((Component)o).go.components.Remove((Component)o);
				return;
			}
			foreach (Transform t in go.transform.children.ToArray()) Kill(t.gameObject);
			foreach (Component c in go.components) c.destroyed = true;
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			objects.Remove(go);
		}
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		object wait;
		float until;

		/// <summary>Runs to the next yield; false once the routine has ended or thrown.</summary>
		internal bool Step () {
			try {
				if (!routine.MoveNext()) return false;
			} catch (Exception e) {
				Engine.LogException(e);
				return false;
			}
			wait = routine.Current;
			WaitForSeconds w = wait as WaitForSeconds;
			if (w != null) until = Time.time + w.seconds;
			return true;
		}

		internal bool Resume () {
			if (owner.destroyed || !owner.gameObject.activeInHierarchy) return false;
			if (wait is WaitForSeconds && Time.time < until) return true;
			WWW w = wait as WWW;
			if (w != null) w.Finish();
			return Step();
		}
	}

	public sealed class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}
}
