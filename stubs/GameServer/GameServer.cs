// Stand-in for the game's web server (a PHP page answering form posts with a `method` field and
// tab-separated answers), not rebuilt: a console program on 127.0.0.1.
//   GameServer PORT DATADIR
// Data that a person gives it are tab-separated files in DATADIR, one record a line (missing files
// are empty lists): locations.txt (name, address, phone, image url, weekday 0-6, website, time),
// messages.txt (title, text, date yyyy-MM-dd HH:mm:ss, link, image url, address, event date) and
// standings.txt (name, points). Games, and the "Your turn" messages it writes, live in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public class GameServer {
	class Game {
		public int id, turn;
		public string pl1, pl2, t1cups, t2cups, options, move;
		public bool ended;
		public string Fields () { return string.Join("\t", id, pl1, pl2, t1cups, t2cups, turn, options); }
	}

	readonly HttpListener listener = new HttpListener();
	readonly string dir;
	readonly Dictionary<int, Game> games = new Dictionary<int, Game>();
	readonly List<string[]> written = new List<string[]>();

	public GameServer (int port, string dir) {
		this.dir = dir;
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	public static void Main (string[] args) {
		new GameServer(int.Parse(args[0]), args[1]).Start();
		Console.WriteLine("game server on http://127.0.0.1:" + args[0] + "/ with data in " + args[1]);
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start () {
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}
	public void Stop () { listener.Close(); }

	void Serve () {
		while (listener.IsListening) {
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); } catch (Exception) { return; }
			string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
			Dictionary<string, string> form = body.Split('&', StringSplitOptions.RemoveEmptyEntries)
				.Select(p => p.Split('=', 2)).ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p.Length > 1 ? p[1] : string.Empty));
			string answer;
			lock (games) answer = Answer(form);
			if (answer == null) {
				ctx.Response.StatusCode = 404;
				answer = "not found";
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}

	List<string[]> Records (string file, int fields) {
		string path = Path.Combine(dir, file);
		if (!File.Exists(path)) return new List<string[]>();
		return File.ReadAllLines(path).Where(l => l.Trim().Length > 0)
			.Select(l => l.Split('\t').Concat(Enumerable.Repeat(string.Empty, fields)).Take(fields).ToArray()).ToList();
	}
	static string Join (IEnumerable<string[]> records) { return string.Join("\t", records.Select(r => string.Join("\t", r))); }

	/// <summary>The answer to one form post; null for an unknown or ended game.</summary>
	public string Answer (Dictionary<string, string> f) {
		string v;
		Func<string, string> get = k => f.TryGetValue(k, out v) ? v : string.Empty;
		Game g;
		int id;
		int.TryParse(get("gameid"), out id);
		switch (get("method")) {
			case "get_locations": return Join(Records("locations.txt", 7));
			case "get_standings": return Join(Records("standings.txt", 2));
			case "get_msgs":
				string dt = get("dt");
				return Join(Records("messages.txt", 7).Concat(written.Where(m => m[0] == get("fbid")).Select(m => m.Skip(1).ToArray()))
					.OrderByDescending(m => m[2], StringComparer.Ordinal)
					.Select(m => m.Append(string.CompareOrdinal(m[2], dt) > 0 ? "1" : "0").ToArray()));
			case "get_games":
				return Join(games.Values.Where(x => !x.ended && x.move == get("fbid")).Select(x => new[] { x.Fields() }));
			case "get_game":
				return games.TryGetValue(id, out g) && !g.ended ? g.Fields() : null;
			case "end_game":
				if (!games.TryGetValue(id, out g)) return null;
				g.ended = true;
				return "ok";
			case "upload_game":
				if (id == -1) {
					g = new Game { id = games.Count + 1, pl1 = get("fbid"), pl2 = get("opponent"), t2cups = "0123456789", turn = 1 };
					g.options = "0,0,0," + get("bar") + "," + get("sway");
					games[g.id] = g;
				} else if (!games.TryGetValue(id, out g) || g.ended) {
					return null;
				}
				string[] keep = g.options.Split(',');
				if (get("fbid") == g.pl1) g.t1cups = get("cups"); else g.t2cups = get("cups");
				g.options = string.Join(",", get("ruleset"), get("rebuttal"), get("ot"), keep[3], keep[4], get("pl1last"), get("pl2last"));
				g.turn++;
				g.move = get("fbid") == g.pl1 ? g.pl2 : g.pl1;
				g.ended = get("ended") == "1";
				if (!g.ended) {
					written.Add(new[] { g.move, "Your turn against " + get("name"), get("name") + " has played. It's your move.",
						DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), g.id.ToString(), "LANVITOR_GAME", string.Empty, string.Empty });
				}
				return g.id.ToString();
			default: return null;
		}
	}
}
