// The host's part of the engine: reads the options, loads the first scene and runs frames driven
// by the commands on standard input (click, drag, type, wait, screen, quit). A click, drag or
// typing ends with one more frame, so that the screen shows what it led to.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	public static string server;
	public static bool debugMode;

	public static void Main (string[] args) {
		Start(args);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) Run(line);
	}

	/// <summary>--server URL, --profile FILE, --prefs FILE, --debug, --scene menu|lobby</summary>
	public static void Start (params string[] args) {
		string prefs = "playerprefs.json", profile = null, scene = "menu";
		server = "http://127.0.0.1:8470/bpagame.php";
		debugMode = false;
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
				case "--server": server = args[++i]; break;
				case "--profile": profile = args[++i]; break;
				case "--prefs": prefs = args[++i]; break;
				case "--debug": debugMode = true; break;
				case "--scene": scene = args[++i]; break;
				default: throw new ArgumentException("unknown option " + args[i]);
			}
		}
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset(prefs);
		FB.ProfileFile = profile;
		Engine.AddScene("menu", Scenes.MenuScene);
		Engine.AddScene("main", Scenes.MainScene);
		Engine.AddScene("lobby", Scenes.LobbyScene);
		Engine.LoadScene(scene);
	}

	public static void Run (string line) {
		string[] a = line.Trim().Split(' ');
		float[] n = Array.ConvertAll(a, s => { float f; return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f; });
		switch (a[0]) {
			case "click":
				Engine.SetMouse(n[1], n[2], true); Engine.Frame();
				Engine.SetMouse(n[1], n[2], false); Engine.Frame();
				Engine.Frame();
				break;
			case "drag":
				Engine.SetMouse(n[1], n[2], true); Engine.Frame();
				for (int i = 1; i <= 5; i++) {
					Engine.SetMouse(n[1] + (n[3] - n[1]) * i / 5, n[2] + (n[4] - n[2]) * i / 5, true);
					Engine.Frame();
				}
				Engine.SetMouse(n[3], n[4], false); Engine.Frame();
				Engine.Frame();
				break;
			case "type":
				Engine.Type(line.Trim().Substring(4).TrimStart().Replace("\\n", "\n"));
				Engine.Frame();
				Engine.Frame();
				break;
			case "wait":
				for (int i = (int)Math.Round(n[1] / Time.fixedDeltaTime); i > 0 && !Engine.quit; i--) Engine.Frame();
				break;
			case "screen":
				foreach (Drawn d in Engine.Drawn) Console.WriteLine(d);
				break;
			case "quit":
				Engine.quit = true;
				break;
			case "":
				break;
			default:
				Console.WriteLine("unknown command: " + a[0]);
				break;
		}
	}
}
