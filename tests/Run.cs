/*
 * Test helpers that run the example program in-process and host a local game server. Run captures
 * console output, starts the program with its own temporary PlayerPrefs file and sends it text
 * commands, clicking drawn controls by their centre. Server picks a free loopback port, can seed a
 * temporary data folder with the example .txt files, and answers form posts directly. Both undo
 * their setup on Dispose, and test parallelization is disabled for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A run of the example from its start command, with its own PlayerPrefs file and its output captured.</summary>
public class Run : IDisposable {
	/// <summary>
	/// Four levels up from the build output folder to reach the example's data.
	/// </summary>
	public static readonly string Data = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../example/data"));
	/// <summary>
	/// Kept static so Dispose can restore the real console after output was redirected.
	/// </summary>
	static readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();
	public readonly string Prefs = Path.Combine(Path.GetTempPath(), "prefs" + Guid.NewGuid().ToString("N") + ".json");

	public Run (params string[] args) {
		Console.SetOut(output);
		Start(args);
	}
	public void Start (params string[] args) {
		// The prefs option is appended after the caller's arguments.
		Program.Start(args.Concat(new[] { "--prefs", Prefs }).ToArray());
		Do("wait 0.1");
	}
	public void Dispose () {
		Console.SetOut(console);
		File.Delete(Prefs);
	}

	public string Output { get { return output.ToString(); } }
	public void Do (params string[] commands) { foreach (string c in commands) Program.Run(c); }
	public GameManager Gm { get { return GameObject.FindWithTag("GameManager").GetComponent<GameManager>(); } }
	public LevelManager Level { get { return Camera.main.GetComponent<LevelManager>(); } }
	public bool Shows (string text) { return Engine.Drawn.Any(d => d.text == text); }

	/// <summary>Clicks the nth control drawn with that text, or else with that style (buttons without text).</summary>
	public void Click (string what, int nth = 0) {
		// Text matches come before style matches, and nth indexes the joined sequence, so
		// ElementAt throws if there are too few.
		Drawn d = Engine.Drawn.Where(x => x.text == what).Concat(Engine.Drawn.Where(x => x.kind == "Button" && x.style == what)).ElementAt(nth);
		// Invariant culture keeps a dot as the decimal sign; a rect at x 10 with width 40 is
		// clicked at x 30.
		Do(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", d.rect.x + d.rect.width / 2, d.rect.y + d.rect.height / 2));
	}
	public void Clicks (params string[] what) { foreach (string w in what) Click(w); }
}

/// <summary>The game server stand-in on a free port of this machine, with its data in a new folder.</summary>
public class Server : IDisposable {
	public readonly string Dir = Directory.CreateTempSubdirectory("data").FullName;
	public readonly string Url;
	readonly GameServer server;

	public Server (bool exampleData = true) {
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		// Port 0 makes the system assign a free port, and the listener is stopped before
		// GameServer uses it.
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		if (exampleData) foreach (string f in Directory.GetFiles(Run.Data, "*.txt")) File.Copy(f, Path.Combine(Dir, Path.GetFileName(f)));
		server = new GameServer(port, Dir);
		server.Start();
		Url = "http://127.0.0.1:" + port + "/bpagame.php";
	}
	public string Post (params string[] fields) {
		Dictionary<string, string> f = new Dictionary<string, string>();
		// Arguments alternate name and value; a repeated name keeps its last value.
		for (int i = 0; i < fields.Length; i += 2) f[fields[i]] = fields[i + 1];
		return server.Answer(f);
	}
	public void Dispose () {
		server.Stop();
		Directory.Delete(Dir, true);
	}
}
