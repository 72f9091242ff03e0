/*
 * Runs the jobs that talk to a live Server. Each Run points --server at it, and SignedIn logs in
 * with a profile file. A test can close one run and open another on the same Server to play the
 * other side. Server.Post queries the server directly, so a test can check what a game left
 * behind. Cups counts a tag's cups in the current scene.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs that use the game server stand-in: schedule, messages, online play.</summary>
public class OnlineTests {
	static readonly string Ann = Path.Combine(Run.Data, "ann.json"), Ben = Path.Combine(Run.Data, "ben.json");
	const string FrontCup = "drag 400 300 400 440", Miss = "drag 400 300 400 320";

	static Run SignedIn (Server s, string profile) {
		// texture9 starts the Facebook login with the given profile, then 0.2 s passes for it to
		// finish.
		Run r = new Run("--server", s.Url, "--profile", profile);
		r.Click("texture9");
		r.Do("wait 0.2");
		return r;
	}
	static int Cups (string tag) { return GameObject.FindGameObjectsWithTag(tag).Length; }

	[Fact]
	public void Schedule_ListsEachDaysLocations_AndItsButtonsOpenTheirAddresses () {
		using (Server s = new Server())
		using (Run r = new Run("--server", s.Url)) {
			r.Clicks("texture10", "LANVITOR Schedule");
			while (!r.Shows("Tuesday")) r.Click("R_arrow_button");
			// Each listing has time and place, street, and phone with WEBSITE on separate lines.
			Assert.True(r.Shows("8PM - The Tap Room\n12 Harbour Street\n555 0101 - WEBSITE"));
			Assert.True(r.Shows("9PM - Bounce Bar\n4 Mill Lane\n555 0102 - WEBSITE"));
			Assert.True(r.Shows("http://127.0.0.1:8470/img/taproom.png"));
			Assert.DoesNotContain(Engine.Drawn, d => d.text.Contains("Cup and Anchor"));
			// Four controls are clicked, and three of them log an address, in this order: a maps
			// search on the street, the phone's digits only in a tel link, and the website.
			r.Click("gs_main", 1);
			r.Click("gs_main", 2);
			r.Click("gs_leftalign");
			r.Click("gs_leftalign", 1);
			Assert.Equal(new[] { "https://www.google.com/maps/place/12+Harbour+Street", "tel://5550101", "http://taproom.example" },
				r.Output.Split('\n').Where(l => l.StartsWith("[url] ")).Select(l => l.Substring(6)));
			r.Click("R_arrow_button");
			Assert.True(r.Shows("Wednesday"));
			// Wednesday has no listing with a WEBSITE line.
			Assert.DoesNotContain(Engine.Drawn, d => d.text.EndsWith("WEBSITE"));
		}
	}

	[Fact]
	public void Messages_SixAtATime_NewUntilRead_OpenShowsAll_ReadAfterAStart_RefreshAndLink () {
		using (Server s = new Server(false)) {
			// Eight tab-separated lines, each with title, text, posted time, link, image, address
			// and event time for messages 1 to 8.
			File.WriteAllLines(Path.Combine(s.Dir, "messages.txt"), Enumerable.Range(1, 8).Select(i => "Title " + i + "\tText " + i
				+ "\t2026-12-0" + i + " 10:00:00\thttp://league.example/" + i + "\thttp://127.0.0.1:9/img" + i + ".png\tAddress " + i + "\t2026-12-2" + i + " 20:00"));
			using (Run r = new Run("--server", s.Url)) {
				r.Clicks("texture10", "texture16");
				// Messages are listed newest first, six a page: 8 down to 3, and texture22 moves
				// on to 2 and 1.
				Assert.True(r.Shows("Title 8") && r.Shows("Title 3") && !r.Shows("Title 2"));
				r.Click("texture22");
				Assert.True(r.Shows("Title 2") && !r.Shows("Title 8"));
				r.Clicks("texture21", "Title 8");
				Assert.True(r.Shows("Text 8") && r.Shows("Address:\nAddress 8") && r.Shows("Event Date:\n2026-12-28 20:00"));
				Assert.Contains(Engine.Drawn, d => d.text.StartsWith("http://127.0.0.1:9/img8.png"));
				// Opening message 8 stores its posted time in Message_Date.
				Assert.Equal("2026-12-08 10:00:00", PlayerPrefs.GetString("Message_Date"));
				r.Click("http://league.example/8");
				Assert.Contains("[url] http://league.example/8", r.Output);
				int asked = r.Output.Split('\n').Count(l => l == "[log] getmsgs");
				r.Clicks("back_button", "Refresh");
				// Refresh asks the server once more, which adds exactly one getmsgs log line.
				Assert.Equal(asked + 1, r.Output.Split('\n').Count(l => l == "[log] getmsgs"));

				r.Start("--server", s.Url);
				r.Click("texture10");
				// After a restart, with message 8 read, the main menu shows texture3.
				Assert.True(r.Shows("texture3"));
				// Scrolled down with the lowest message open, the list shrinks on the next refresh.
				r.Clicks("texture3", "texture22", "Title 2");
				string file = Path.Combine(s.Dir, "messages.txt");
				// The file is cut to its first three messages while message 2 is open on the
				// scrolled page. The refresh within 15 s must redraw the list without an
				// IndexOutOfRange.
				File.WriteAllLines(file, File.ReadLines(file).Take(3).ToArray());
				r.Do("wait 15");
				Assert.True(r.Shows("Title 1") && !r.Shows("Title 2"));
				Assert.DoesNotContain("IndexOutOfRange", r.Output);
			}
		}
	}

	[Fact]
	public void Lobby_WithoutSignInLeadsToTheLoginPage_MessagesAndBackWork () {
		using (Run r = new Run("--server", "http://127.0.0.1:9/bpagame.php")) {
			// Without sign-in, Play Online shows a page whose Sign In goes back to the login
			// screen.
			r.Clicks("texture10", "Quickplay", "Multi Player", "Play Online", "Sign In");
			Assert.True(r.Shows("Connect to Play!"));
			r.Clicks("texture10", "Quickplay", "Multi Player", "Play Online", "Messages");
			Assert.True(r.Shows("Refresh"));
			r.Clicks("back_button", "Quickplay", "Multi Player", "Play Online", "back_button");
			Assert.True(r.Shows("Quickplay"));
			Assert.False(r.Gm.nl.enabled);
		}
	}

	[Fact]
	public void OnlinePlay_AChallengesB_TheTurnsGoBackAndForth_AndQuittingAGamePickedFromTheLobbyForfeitsItForGood () {
		using (Server s = new Server()) {
			using (Run a = SignedIn(s, Ann)) {
				// Ann challenges Ben Baker, plays a made front cup and a miss, and ends on the
				// Challenge a friend page.
				a.Clicks("Quickplay", "Multi Player", "Play Online", "Ben Baker");
				Assert.True(a.Level.asyncGame);
				a.Do("click 400 300", "wait 0.3", FrontCup, "wait 4.5", Miss, "wait 4.5", "wait 4.5");
				Assert.True(a.Shows("Challenge a friend"));
			}
			using (Run b = SignedIn(s, Ben)) {
				b.Clicks("texture16", "Your turn against Ann", "Touch To Play now!");
				b.Do("wait 0.02");
				// Ben's scene shows Ann's one made cup: Cup has 9 left, and Cup2 has all 10.
				Assert.Equal(9, Cups("Cup"));
				Assert.Equal(10, Cups("Cup2"));
				b.Do("click 400 300", "wait 0.3", FrontCup, "wait 4.5", Miss, "wait 4.5", "wait 4.5");
				Assert.True(b.Shows("Challenge a friend"));
			}
			using (Run a = SignedIn(s, Ann)) {
				Assert.True(a.Shows("texture16"));
				a.Clicks("Quickplay", "Multi Player", "Play Online", "Ben Baker");
				a.Do("click 400 300", "wait 0.3", Miss, "wait 4.5", Miss, "wait 4.5", "wait 4.5");
				a.Click("Ben");
				a.Do("wait 0.02");
				// After Ann's two misses she opens the game named Ben, and both racks stand at
				// nine, one made cup each.
				Assert.Equal(9, Cups("Cup"));
				Assert.Equal(9, Cups("Cup2"));
				a.Clicks("MENU", "QUIT");
				// Quitting a game opened from the lobby removes it. The server returns nothing for
				// game 1, and neither the lobby nor the messages can open it again.
				Assert.Null(s.Post("method", "get_game", "gameid", "1"));
				a.Clicks("Quickplay", "Multi Player", "Play Online");
				Assert.True(a.Shows("Challenge a friend") && !a.Shows("Ben"));
				a.Clicks("Messages", "Your turn against Ben", "Touch To Play now!");
				Assert.Contains("Download Game ERROR", a.Output);
				Assert.True(a.Shows("Challenge a friend") && !a.Shows("Ben"));
			}
			// Ann has no games left, while Ben's list still begins with a game 2 record for 1001
			// and 1002.
			Assert.Equal(string.Empty, s.Post("method", "get_games", "fbid", "1001"));
			Assert.StartsWith("2\t1001\t1002\t", s.Post("method", "get_games", "fbid", "1002"));
		}
	}

	[Fact]
	public void AGamesCupsRebuttalOvertimeAndCountsSurviveAnUploadAndTheOtherPlayersDownload () {
		using (Server s = new Server()) {
			using (Run a = SignedIn(s, Ann)) {
				a.Clicks("Quickplay", "Multi Player", "Play Online", "Ben Baker");
				LevelManager lm = a.Level;
				// Removes every Cup2 beyond x = 1.7 before the upload.
				foreach (GameObject c in GameObject.FindGameObjectsWithTag("Cup2").Where(c => c.transform.position.x > 1.7f)) Object.Destroy(c);
				a.Do("wait 0.02");
				lm.inRebuttal = true;
				lm.OTNum = 1;
				// Sets rebuttal, overtime 1, last-made counts 4 and 3 and lastState 4, so the
				// upload carries each of them.
				lm.Team1CupsMadeLast = 4;
				lm.Team2CupsMadeLast = 3;
				lm.lastState = 4;
				// A device whose numbers have a decimal comma uploads the same rack.
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				lm.NextStateAfterShowScore();
				// The culture is put back right after the upload, so the rest of the run formats
				// numbers invariantly.
				CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
				a.Do("wait 0.1");
			}
			using (Run b = SignedIn(s, Ben)) {
				b.Clicks("texture16", "Your turn against Ann", "Touch To Play now!");
				b.Do("wait 0.02");
				LevelManager lm = b.Level;
				// Ben sees Ann's rack as his Cup, mirrored to negative x. Adding 0f turns a z of
				// -0 into +0, so it prints 0.00, not -0.00.
				Assert.Equal("-1.51/0.00 -1.65/-0.08 -1.65/0.08 -1.79/-0.16 -1.79/0.00 -1.79/0.16", string.Join(" ", GameObject.FindGameObjectsWithTag("Cup")
					.Select(c => string.Format("{0:0.00}/{1:0.00}", c.transform.position.x, c.transform.position.z + 0f)).OrderBy(p => p)));
				Assert.True(lm.inRebuttal);
				Assert.Equal(1, lm.OTNum);
				// The sides swap: Ann's team-one 4 and team-two 3 arrive as Ben's team-one 3 and
				// team-two 4.
				Assert.Equal(3, lm.Team1CupsMadeLast);
				Assert.Equal(4, lm.Team2CupsMadeLast);
			}
		}
	}
}
