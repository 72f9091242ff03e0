// Stand-in for the Facebook SDK for Unity (a sign-in service, not rebuilt). The signed-in user is
// a Graph-API-shaped JSON profile file that the host names; with none, a login is cancelled.
// Every answer comes on a later frame, as the SDK's do.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Facebook;
using SimpleJSON;
using UnityEngine;

namespace Facebook {
	public enum HttpMethod { GET, POST, DELETE }
	public delegate void InitDelegate ();
	public delegate void HideUnityDelegate (bool isUnityShown);
	public delegate void FacebookDelegate (FBResult result);
}

public class FBResult {
	public string Error;
	public string Text = string.Empty;
	public Texture2D Texture;
	public override string ToString () { return "FBResult: " + (Error ?? Text); }
}

public static class FB {
	static string profile;
	static int posts;
	static MonoBehaviour answerer;

	/// <summary>Set by the host: the signed-in user's profile file, or null. A run starts signed out.</summary>
	public static string ProfileFile {
		set { profile = value; IsLoggedIn = false; UserId = string.Empty; }
	}
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }

	class Answerer : MonoBehaviour { }

	static void Answer (IEnumerator routine) {
		if (!answerer) {
			GameObject go = new GameObject("Facebook");
			Object.DontDestroyOnLoad(go);
			answerer = go.AddComponent<Answerer>();
		}
		answerer.StartCoroutine(routine);
	}
	static IEnumerator Later (System.Action answer) {
		yield return null;
		answer();
	}

	public static void Init (InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
		Answer(Later(() => onInitComplete()));
	}

	public static void Login (string scope, FacebookDelegate callback) {
		Answer(Later(() => {
			if (profile != null && File.Exists(profile)) {
				UserId = (string)JSON.Parse(File.ReadAllText(profile))["id"];
				IsLoggedIn = true;
			}
			callback(new FBResult());
		}));
	}

	public static void Logout () {
		IsLoggedIn = false;
		UserId = string.Empty;
	}

	/// <summary>/me answers the profile, a picture query a blank texture, a post to /me/feed a post id.</summary>
	public static void API (string query, HttpMethod method, FacebookDelegate callback, WWWForm formData = null) {
		Answer(Later(() => {
			FBResult r = new FBResult();
			if (!IsLoggedIn) r.Error = "not signed in";
			else if (query.Contains("/picture")) r.Texture = new Texture2D(1, 1) { name = "fb:" + UserId + "/picture" };
			else if (query == "/me/feed" && method == HttpMethod.POST) r.Text = "{\"id\":\"" + UserId + "_" + (++posts) + "\"}";
			else if (query.StartsWith("/me")) r.Text = File.ReadAllText(profile);
			else r.Error = "unsupported query " + query;
			callback(r);
		}));
	}

	public static void Feed (string toId, string link, string linkName, string linkCaption, string linkDescription,
		string picture, string mediaSource, string actionName, string actionLink, string reference,
		Dictionary<string, string[]> properties, FacebookDelegate callback) {
		API("/me/feed", HttpMethod.POST, callback);
	}
}

public static class FbDebug {
	public static void Log (string msg) { Debug.Log(msg); }
	public static void Error (string msg) { Debug.Log("[fb error] " + msg); }
}

public static class Util {
	public static string GetPictureURL (string id, int? width = null, int? height = null) {
		return "/" + id + "/picture?width=" + width + "&height=" + height;
	}
}
