// Stand-in for the Unity engine: time, input, screen, application, player prefs, logging, HTTP,
// networking run locally, and the plain components (audio, particles, camera, renderer) the
// scripts hold.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine {
	/// <summary>Game time advances a fixed 0.02 s a frame, scaled by timeScale.</summary>
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 and read-only in this stub, unlike Unity, where fixedDeltaTime can be set
		/// and 0.02 is only its default.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeScale = 1f;
	}

	public static class Screen {
		/// <summary>
		/// Always 800 by 600 in this stub, unlike Unity, where Screen.width and Screen.height give
		/// the real window or display size.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 600; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>Mouse only: mousePosition has its origin bottom-left; there are no touches.</summary>
	public static class Input {
		internal static Vector3 mouse;
		internal static Vector2 pressedAt;
		internal static bool held, wasHeld;
		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButtonDown (int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButton (int button) { return button == 0 && held; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && !held && wasHeld; }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
	}

	public static class Application {
		public static string loadedLevelName { get; internal set; }
		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadLevel (string name) { Engine.pendingLevel = name; }
		/// <summary>
		/// Only prints the address in this stub, unlike Unity, which opens it in the browser or in
		/// the app that handles it.
		/// </summary>
		public static void OpenURL (string url) { Console.WriteLine("[url] " + url); }
		public static void Quit () { Engine.quit = true; }
	}

	/// <summary>Kept in the file the host names, written at every change.</summary>
	public static class PlayerPrefs {
		static string file;
		static Dictionary<string, string> values = new Dictionary<string, string>();

		internal static void Open (string path) {
			file = path;
			values = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
		}
		static void Save () {
			// Rewrites the whole file on every Set in this stub, unlike Unity, which writes prefs
			// to disk on quit or when PlayerPrefs.Save is called.
			if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
		}
		public static string GetString (string key) {
			string v;
			return values.TryGetValue("s:" + key, out v) ? v : string.Empty;
		}
		public static void SetString (string key, string value) { values["s:" + key] = value; Save(); }
		public static int GetInt (string key) {
			string v;
			return values.TryGetValue("i:" + key, out v) ? int.Parse(v) : 0;
		}
		public static void SetInt (string key, int value) { values["i:" + key] = value.ToString(); Save(); }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine("[log] " + message); }
	}

	public static class SystemInfo {
		/// <summary>Stable per machine.</summary>
		public static string deviceUniqueIdentifier {
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
		}
	}

	public sealed class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField (string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField (string name, int value) { AddField(name, value.ToString()); }
	}

	/// <summary>Real HTTP; a coroutine that yields it resumes once the answer is in.</summary>
	public sealed class WWW {
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		readonly string url;
		readonly Task<HttpResponseMessage> request;
		string body, fault;
		bool done;

		public WWW (string url) : this(url, null) { }
		public WWW (string url, WWWForm form) {
			this.url = url;
			try {
				request = form == null ? http.GetAsync(url) : http.PostAsync(url, new FormUrlEncodedContent(form.fields));
			} catch (Exception e) {
				fault = e.Message;
				done = true;
			}
		}
		internal void Finish () {
			if (done) return;
			done = true;
			try {
				HttpResponseMessage r = request.GetAwaiter().GetResult();
				body = r.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				if (!r.IsSuccessStatusCode) fault = (int)r.StatusCode + " " + r.ReasonPhrase;
			} catch (Exception e) {
				fault = e.Message;
			}
		}
		public string text { get { Finish(); return body ?? string.Empty; } }
		public string error { get { Finish(); return fault; } }
		/// <summary>A blank placeholder named after the address.</summary>
		public Texture2D texture { get { Finish(); return new Texture2D(1, 1) { name = url }; } }
	}

	public struct NetworkPlayer { }
	public struct NetworkViewID {
		internal int id;
	}
	public enum RPCMode { Server, Others, All, OthersBuffered = 5, AllBuffered = 6 }
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPCAttribute : Attribute { }

	public static class Network {
		static int lastID;
		public static NetworkViewID AllocateViewID () { return new NetworkViewID { id = ++lastID }; }
	}

	/// <summary>There are no other peers: modes that include the sender run the [RPC] method here at once.</summary>
	public class NetworkView : Behaviour {
		public void RPC (string name, RPCMode mode, params object[] args) {
			if (mode != RPCMode.All && mode != RPCMode.AllBuffered) return;
			foreach (Component c in gameObject.components.ToArray()) {
				var m = c.GetType().GetMethod(name);
				if (m != null && m.IsDefined(typeof(RPCAttribute), false)) m.Invoke(c, args);
			}
		}
	}

	public class Material : Object { }
	public class Texture : Object { }
	public class Texture2D : Texture {
		public Texture2D (int width, int height) { name = string.Empty; }
	}
	public static class RenderSettings {
		public static Material skybox;
	}
	public class MeshRenderer : Component {
		public Material material;
	}
	public class AudioSource : Behaviour {
		public float volume = 1f;
		public bool isPlaying;
		public void Play () { isPlaying = true; }
	}
	public class ParticleSystem : Component { }
	public class Camera : Behaviour {
		public static Camera main {
			get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go ? go.GetComponent<Camera>() : null; }
		}
	}
	public class TouchScreenKeyboard {
		public string text;
	}
}
