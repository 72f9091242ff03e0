/*
 * Drives the menu scene from the start command. Each test starts a Run, clicks through the login
 * and menu pages, and checks drawn text, fields reached through r.Gm, prefs and logged output.
 * Calling r.Start again keeps prefs, so several tests check that a setting or a save comes back
 * after a restart. Ann is a profile file under Run.Data, passed with --profile for the Facebook
 * sign-in.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs of the "menu" scene, each run from the start command.</summary>
public class MenuTests {
	static readonly string Ann = Path.Combine(Run.Data, "ann.json");
	const string NoServer = "http://127.0.0.1:9/bpagame.php";

	[Fact]
	public void Start_ShowsTheLoginScreen_AndAsksTheServerForMessagesAndLocations () {
		// Needs a live Server, which supplies the first message and 3 * 7 = 21 locations.
		using (Server s = new Server())
		using (Run r = new Run("--server", s.Url)) {
			Assert.True(r.Shows("Connect to Play!"));
			Assert.Equal("League night", r.Gm.msgs[0]);
			Assert.Equal(3 * 7, r.Gm.locations.Count);
		}
	}

	[Fact]
	public void Start_WithoutServer_LogsTheErrors_AndTheMenusWork () {
		using (Run r = new Run("--server", NoServer)) {
			// Both start-up requests fail against NoServer and are logged, and the menus still
			// work.
			Assert.Contains("Get Messages ERROR", r.Output);
			Assert.Contains("Get Locations ERROR", r.Output);
			r.Clicks("texture10", "Quickplay");
			Assert.True(r.Shows("Single Player"));
		}
	}

	[Fact]
	public void Facebook_SignsInAsTheProfile_ThenByItselfAtTheNextStart_AndOutFromOptions () {
		using (Run r = new Run("--server", NoServer, "--profile", Ann)) {
			// texture9 starts the Facebook login, and 0.2 s lets the sign-in complete.
			r.Click("texture9");
			r.Do("wait 0.2");
			Assert.True(r.Shows("Welcome, Ann"));
			Assert.True(r.Shows("fb:1001/picture"));
			// Ben is the only friend loaded for Ann.
			Assert.Equal(new[] { "Ben" }, r.Gm.myPlayer1.FbFriends.Select(f => f.first_name));

			// A restart with the same profile signs in again without a click.
			r.Start("--server", NoServer, "--profile", Ann);
			r.Do("wait 0.2");
			Assert.True(r.Shows("Welcome, Ann"));
			// Signing out clears both the login and the AutoSignIn pref.
			r.Clicks("Options", "Sign out of Facebook");
			Assert.False(FB.IsLoggedIn);
			Assert.Equal(0, PlayerPrefs.GetInt("AutoSignIn"));
			Assert.True(r.Shows("Sign into Facebook"));
		}
	}

	[Fact]
	public void Login_WithoutProfile_IsCancelled_AndLocalPlayLeadsToTheMainMenu () {
		using (Run r = new Run("--server", NoServer)) {
			// With no --profile the login is cancelled, and the login screen stays.
			r.Click("texture9");
			r.Do("wait 0.2");
			Assert.Contains("Login cancelled by Player", r.Output);
			Assert.True(r.Shows("Connect to Play!"));
			r.Click("texture10");
			Assert.True(r.Shows("Quickplay"));
		}
	}

	[Fact]
	public void Options_Sound_Difficulty_SwayAndNameKeptAcrossAStart_Credits () {
		using (Run r = new Run("--server", NoServer)) {
			r.Clicks("texture10", "Options", "Sound is On");
			// The sound button switches the menu audio's volume between 0 and 1.
			Assert.Equal(0f, r.Gm.soundManager.audio.volume);
			r.Click("Sound is Off");
			Assert.Equal(1f, r.Gm.soundManager.audio.volume);
			// Difficulty cycles Easy, Medium, Hard and back to Easy.
			r.Clicks("Difficulty: Easy", "Difficulty: Medium", "Difficulty: Hard");
			Assert.True(r.Shows("Difficulty: Easy"));
			r.Clicks("Drunken Sway is Off", "PlayerOne");
			// After this typed text, the name field holds PlayerOneB0b.
			r.Do("type B0b_by!9876543210");
			Assert.True(r.Shows("PlayerOneB0b"));
			r.Clicks("Credits");
			Assert.True(r.Shows("Programmer"));
			r.Clicks("back_button", "back_button");
			// Leaving Options through both back buttons stores the field's name on player one.
			Assert.Equal("PlayerOneB0b", r.Gm.myPlayer1.plName);

			// After a restart, the sway setting and the name are both read back.
			r.Start("--server", NoServer);
			r.Clicks("texture10", "Options");
			Assert.True(r.Shows("Drunken Sway is On"));
			Assert.True(r.Shows("PlayerOneB0b"));
		}
	}

	[Fact]
	public void Quickplay_SinglePlayerAgainstTheAI_ThenAMatchOfTwoLocalPlayers () {
		using (Run r = new Run("--server", NoServer)) {
			r.Clicks("texture10", "Quickplay", "Single Player", "L_arrow_button");
			// The left arrow shows table1 on the table page and logo2 on the next page.
			Assert.True(r.Shows("table1"));
			r.Clicks("R_arrow_button", "Next", "L_arrow_button");
			Assert.True(r.Shows("logo2"));
			r.Clicks("R_arrow_button", "WSOBP", "Play!");
			Assert.Equal("main", Application.loadedLevelName);
			Assert.Equal(10, GameObject.FindGameObjectsWithTag("Cup").Length);
			Assert.Equal(10, GameObject.FindGameObjectsWithTag("Cup2").Length);
			// WSOBP is rule set 1, and player two is an AI opponent.
			Assert.Equal(1, r.Level.ruleSet);
			Assert.Equal("Player Two", r.Level.playerList[1].plName);
			Assert.True(r.Level.playerList[1].isAI);

			// Quitting to the menu and choosing Play Local gives two local players, neither of
			// them AI.
			r.Clicks("MENU", "QUIT", "Quickplay", "Multi Player", "Play Local", "Play!");
			Assert.Equal("main", Application.loadedLevelName);
			Assert.True(r.Level.localMP);
			Assert.True(r.Level.playerList.All(p => p.isLocal && !p.isAI));
		}
	}

	[Fact]
	public void Tournament_NoSave_New_Scoreboard_Matchup_Play_AndTheSaveResumes () {
		using (Run r = new Run("--server", NoServer)) {
			r.Clicks("texture10", "Tournament Mode", "Saved Tournament");
			// Saved Tournament with no save logs a FormatException, and the pages stay usable.
			Assert.Contains("[error] FormatException", r.Output);
			r.Clicks("New Tournament", "back_button");
			Assert.True(r.Shows("Quickplay"));
			r.Clicks("Tournament Mode", "New Tournament", "Next");
			Assert.True(r.Shows("Round: 1"));
			// Eleven left-aligned names ending in a colon appear: the player and the ten teams on
			// the scoreboard.
			Assert.Equal(11, Engine.Drawn.Count(d => d.text.EndsWith(":") && d.style.StartsWith("gs_leftalign")));
			r.Clicks("Next", "back_button");
			Assert.True(r.Shows("Round: 1"));
			// The team order is kept here to compare after the restart.
			int[] teams = r.Gm.tm.teams.ToArray();
			r.Clicks("Next", "Play!");
			Assert.Equal("main", Application.loadedLevelName);
			Assert.True(r.Level.tourneyGame);

			// Playing saved the tournament, so a restart resumes at round 1 with the same teams.
			r.Start("--server", NoServer);
			r.Clicks("texture10", "Tournament Mode", "Saved Tournament");
			Assert.True(r.Shows("Round: 1"));
			Assert.Equal(teams, r.Gm.tm.teams);
		}
	}

	[Fact]
	public void Schedule_OpensOnTodayAndTheArrowsCycle_MessagesOpenAndGoBack () {
		string[] days = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
		// DayOfWeek counts Sunday as 0, which matches the order of the days array.
		int today = (int)DateTime.Now.DayOfWeek;
		using (Run r = new Run("--server", NoServer)) {
			r.Clicks("texture10", "LANVITOR Schedule");
			Assert.True(r.Shows(days[today]));
			r.Click("R_arrow_button");
			Assert.True(r.Shows(days[(today + 1) % 7]));
			r.Clicks("L_arrow_button", "L_arrow_button");
			// Two left clicks from today + 1 land on yesterday, (today + 6) % 7, which wraps
			// Sunday back to Saturday.
			Assert.True(r.Shows(days[(today + 6) % 7]));
			r.Clicks("back_button", "texture3");
			Assert.True(r.Shows("Messages"));
			r.Click("back_button");
			Assert.True(r.Shows("Quickplay"));
		}
	}

	[Fact]
	public void Banner_IsShownOnTheMenus_AndHiddenOnceAMatchLoads () {
		using (Run r = new Run("--server", NoServer)) {
			Assert.Contains("[ads] banner shown", r.Output);
			r.Clicks("texture10", "Quickplay", "Single Player", "Next", "Play!");
			// Once the match scene loads, the last banner hidden line comes after the last banner
			// shown line.
			Assert.True(r.Output.LastIndexOf("[ads] banner hidden") > r.Output.LastIndexOf("[ads] banner shown"));
		}
	}

	[Fact]
	public void DebugMode_Tutorial_Credits_NotificationTest_AndCheckIn () {
		using (Run r = new Run("--server", NoServer, "--debug", "--profile", Ann)) {
			// In debug mode a text area containing NewGM is drawn at start.
			Assert.Contains(Engine.Drawn, d => d.kind == "TextArea" && d.text.Contains("NewGM"));
			r.Click("texture9");
			r.Do("wait 0.2");
			r.Click("Tut Example");
			// Seven Continue clicks run through the tutorial and back to the main menu.
			for (int i = 0; i < 7; i++) r.Click("Continue");
			Assert.True(r.Shows("Quickplay"));
			r.Click("Credits");
			Assert.True(r.Shows("Programmer"));
			r.Clicks("back_button", "back_button", "Notification Test", "Register device");
			// The registration ID is token- followed by SystemInfo.deviceUniqueIdentifier.
			Assert.True(r.Shows("Registration ID: token-" + SystemInfo.deviceUniqueIdentifier));
			r.Clicks("Send Message", "Turn off AutoSignIn", "Back");
			Assert.Contains("[push] to all", r.Output);
			Assert.Equal(0, PlayerPrefs.GetInt("AutoSignIn"));

			r.Clicks("texture27", "R_arrow_button");
			Assert.True(r.Shows("4 Mill Lane\nPort Ellis"));
			r.Click("Beer Pong with Beer Velridex Anonymous");
			// The typed text starts with a space, so the check-in text gains " tonight".
			r.Do("type  tonight");
			r.Click("Check In");
			r.Do("wait 0.1");
			// The logged server answer carries the new check-in id, and the page then names the
			// bar checked into.
			Assert.Contains("Response:\n {\"id\":\"1001_1\"}", r.Output);
			Assert.Contains(Engine.Drawn, d => d.text.Contains("signed into \nBounce Bar."));
		}
	}
}
