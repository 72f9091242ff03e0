/*
 * Plays matches of the main scene started from the command. Match walks the menus into a game and
 * taps to begin. Each test then either drags shots and waits in game seconds, or sets LevelManager
 * fields and states directly. It reads back currentState, cup counts and drawn text. Cup2 holds
 * the cups that count toward Team1CupsMade, and Cup holds the other side's. Layout turns a rack
 * into one sorted line of positions, so whole racks can be compared.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Matches in the "main" scene: jobs played from the start command, then the rules driven through the scene.</summary>
public class MatchTests {
	const string NoServer = "http://127.0.0.1:9/bpagame.php";
	// Arc shots pressed in the centre square and released straight below it (README).
	const string FrontCup = "drag 400 300 400 440", ThirdRowCup = "drag 400 300 400 485", Miss = "drag 400 300 400 320";
	/// <summary>
	/// Values of LevelManager.currentState that the tests compare against or pass to setState.
	/// </summary>
	const int P1B1 = 3, P1B2 = 4, P1B3 = 5, P2B1 = 6, P2B1R = 13, P2B2R = 14, ShowScore = 2, EndGame = 15;

	static Run Match (string mode = "Single Player", string rules = "LANVITOR", params string[] args) {
		// Any extra start arguments come first, then --server NoServer.
		Run r = new Run(args.Concat(new[] { "--server", NoServer }).ToArray());
		r.Clicks("texture10", "Quickplay", mode);
		// Multi Player needs Play Local before the rules page, and Single Player passes one more
		// page with Next.
		if (mode == "Multi Player") r.Click("Play Local"); else r.Click("Next");
		r.Clicks(rules, "Play!");
		// The tap at the centre starts the match, then 0.3 s of game time pass before the caller
		// acts.
		r.Do("click 400 300", "wait 0.3");
		return r;
	}
	static GameObject[] Cups (string tag) { return GameObject.FindGameObjectsWithTag(tag); }
	static void Destroy (Run r, string tag, int n) {
		foreach (GameObject c in Cups(tag).Take(n)) UnityEngine.Object.Destroy(c);
		// One 0.02 s frame passes so the destroyed cups are gone before the caller counts or lays
		// them out.
		r.Do("wait 0.02");
	}
	static string Layout (string tag) {
		// Each cup becomes x/z to two decimals, and the strings are sorted. The six-cup rack reads
		// 1.51/0.00 1.65/-0.08 1.65/0.08 and so on, because a minus sign sorts before a digit.
		return string.Join(" ", Cups(tag).Select(c => string.Format("{0:0.00}/{1:0.00}", c.transform.position.x, c.transform.position.z)).OrderBy(s => s));
	}

	[Fact]
	public void SinglePlayer_ShotTypes_AMadeCup_AMissThatTimesOut_TheOverview_ThenTheAIShoots () {
		using (Run r = Match()) {
			Assert.Equal(P1B1, r.Level.currentState);
			Assert.True(r.Shows("Shot 1/2"));
			r.Clicks("Shot Type: Arc", "Shot Type: Dart", "Shot Type: Bounce");
			Assert.True(r.Shows("Shot Type: Arc"));
			r.Do(FrontCup);
			Assert.False(r.Level.ball1.rigidbody.isKinematic);
			// The thrown ball is still in play at 3.9 s, and shot 2 is up by 4.5 s, so the first
			// ball ends between the two.
			r.Do("wait 3.9");
			Assert.Equal(P1B1, r.Level.currentState);
			r.Do("wait 0.6");
			Assert.True(r.Shows("Shot 2/2"));
			r.Do(Miss, "wait 4.5");
			Assert.True(r.Shows("Cups Made: 1"));
			// The made front cup leaves 9 of the ten Cup2 cups.
			Assert.Equal(9, Cups("Cup2").Length);
			// After the second ball, 3.7 s more bring player two's turn with the ball held
			// kinematic. By 0.4 s later the AI has thrown it.
			r.Do("wait 3.7");
			Assert.Equal(P2B1, r.Level.currentState);
			Assert.True(r.Level.ball1.rigidbody.isKinematic);
			r.Do("wait 0.4");
			Assert.False(r.Level.ball1.rigidbody.isKinematic);
			Assert.Contains("AISHOT", r.Output);
		}
	}

	[Fact]
	public void TheAI_ShootsHalfASecondIntoEachBall_AtEachDifficulty () {
		using (Run r = Match()) {
			for (int difficulty = 0; difficulty < 3; difficulty++) {
				r.Gm.myPlayer2.AIDifficulty = difficulty;
				// setState and ResetBallPos(1, 2) restart the AI's first ball for each difficulty.
				// The ball is still kinematic at 0.44 s and thrown by 0.54 s.
				r.Level.setState(P2B1);
				r.Level.ResetBallPos(1, 2);
				r.Do("wait 0.44");
				Assert.True(r.Level.ball1.rigidbody.isKinematic);
				r.Do("wait 0.1");
				Assert.False(r.Level.ball1.rigidbody.isKinematic);
				r.Do("wait 4");
			}
		}
	}

	[Fact]
	public void ShotTypes_ArcIsSteep_DartIsFlatAndFast_BounceIsSlowAndAimsAtTheTable () {
		using (Run r = Match()) {
			foreach (string type in new[] { "Arc", "Dart", "Bounce" }) {
				r.Level.setState(P1B1);
				r.Level.ResetBallPos(1, 1);
				// The same 120-pixel drag is used for every type, then one frame passes so the
				// velocity is set.
				r.Do("wait 0.4", "drag 400 300 400 420", "wait 0.02");
				Vector3 v = r.Level.ball1.rigidbody.velocity;
				// Arc leaves at about 45 degrees (rise over run 0.8 to 1.2). Dart is nearly level
				// and faster than 5 forward. Bounce is under 3 forward and below 45 degrees.
				if (type == "Arc") Assert.InRange(v.y / v.x, 0.8f, 1.2f);
				if (type == "Dart") Assert.True(v.x > 5f && Mathf.Abs(v.y) < 0.5f);
				if (type == "Bounce") Assert.True(v.x < 3f && v.y / v.x < 1f);
				r.Do("wait 4.5");
				// Clicking the shown type advances it, Arc to Dart to Bounce, ready for the next
				// pass.
				r.Click("Shot Type: " + type);
			}
		}
	}

	[Fact]
	public void BothBallsMade_GiveTheBallsBack_TwoInOneCupScoresExtraCups_OnlyABallThatBouncedInEarnsOne () {
		using (Run r = Match()) {
			LevelManager lm = r.Level;
			GameObject[] cups = Cups("Cup2");
			lm.setState(P1B2);
			// Both balls of the turn land. ShowScore and NextStateAfterShowScore then hand the
			// turn back to P1B1, with 2 made and 8 cups left.
			lm.CupMade(cups[0]);
			lm.CupMade(cups[1]);
			lm.setState(ShowScore);
			lm.NextStateAfterShowScore();
			r.Do("wait 0.02");
			Assert.Equal(P1B1, lm.currentState);
			Assert.Equal(2, lm.Team1CupsMade);
			Assert.Equal(8, Cups("Cup2").Length);

			lm.setState(P1B2);
			lm.CupMade(cups[2]);
			// Both balls go into one cup: made rises from 2 to 5 and the rack drops from 8 to 5,
			// so the one cup counts as three.
			lm.CupMade(cups[2]);
			lm.setState(ShowScore);
			r.Do("wait 0.02");
			Assert.Equal(5, lm.Team1CupsMade);
			Assert.Equal(5, Cups("Cup2").Length);
		}
		using (Run r = Match()) {
			// A miss and then the front cup: only the one made cup is counted.
			r.Do(Miss, "wait 4.5", FrontCup, "wait 4.5");
			Assert.True(r.Shows("Cups Made: 1"));
			Assert.Equal(9, Cups("Cup2").Length);
		}
		using (Run r = Match()) {
			r.Do("drag 400 300 400 560", "wait 4.5");
			// Clicking Arc and then Dart leaves the type on Bounce for the second drag, which is
			// released off to the side at 480,560.
			r.Clicks("Shot Type: Arc", "Shot Type: Dart");
			r.Do("drag 400 300 480 560", "wait 4.5");
			// After both drags, 2 cups are made and 8 remain.
			Assert.True(r.Shows("Cups Made: 2"));
			Assert.Equal(8, Cups("Cup2").Length);
		}
		using (Run r = Match("Single Player", "WSOBP")) {
			r.Level.setState(P1B1);
			r.Level.ResetBallPos(1, 1);
			// Under WSOBP this bounce shot alone counts 2 of Cup2, play moves on to P1B2, and Cup
			// keeps all ten.
			r.Clicks("Shot Type: Arc", "Shot Type: Dart");
			r.Do("wait 0.4", "drag 400 300 480 560", "wait 4.5");
			Assert.Equal(P1B2, r.Level.currentState);
			Assert.Equal(2, r.Level.Team1CupsMade);
			Assert.Equal(8, Cups("Cup2").Length);
			Assert.Equal(10, Cups("Cup").Length);
		}
	}

	[Fact]
	public void ReRack_At4_7And9MadeCups () {
		using (Run r = Match()) {
			LevelManager lm = r.Level;
			lm.setState(P1B2);
			// With four cups gone, the six left are re-racked into a 1-2-3 triangle at x 1.51,
			// 1.65 and 1.79.
			Destroy(r, "Cup2", 4);
			lm.Team1CupsMade = 4;
			lm.setState(P1B1);
			Assert.Equal("1.51/0.00 1.65/-0.08 1.65/0.08 1.79/-0.16 1.79/0.00 1.79/0.16", Layout("Cup2"));
			lm.setState(P1B2);
			// At seven made, three cups remain in a 1-2 shape at 1.65 and 1.79. At nine made, one
			// cup remains at 1.79.
			Destroy(r, "Cup2", 3);
			lm.Team1CupsMade = 7;
			lm.setState(P1B1);
			Assert.Equal("1.65/0.00 1.79/-0.08 1.79/0.08", Layout("Cup2"));
			lm.setState(P1B2);
			Destroy(r, "Cup2", 2);
			lm.Team1CupsMade = 9;
			lm.setState(P1B1);
			Assert.Equal("1.79/0.00", Layout("Cup2"));
		}
		using (Run r = Match("Single Player", "WSOBP")) {
			LevelManager lm = r.Level;
			Destroy(r, "Cup2", 6);
			// With six made under WSOBP, one CupMade brings the count to seven. The rack is
			// rebuilt into three cups on the move to P1B2, with no ShowScore in between.
			lm.Team1CupsMade = lm.Team1CupsMadeLast = 6;
			lm.setState(P1B1);
			lm.CupMade(Cups("Cup2")[0]);
			lm.setState(P1B2);
			r.Do("wait 0.02");
			Assert.Equal("1.65/0.00 1.79/-0.08 1.79/0.08", Layout("Cup2"));
		}
	}

	/// <summary>Local players, player one on nine cups makes the tenth: player two shoots his rebuttal.</summary>
	static Run TenthCup () {
		Run r = Match("Multi Player");
		// Keeps one Cup2 and records nine made, so the next made front cup is the tenth.
		foreach (GameObject c in Cups("Cup2").Skip(1)) UnityEngine.Object.Destroy(c);
		r.Level.Team1CupsMade = r.Level.Team1CupsMadeLast = 9;
		// Front cup, then a miss, then one more 4.5 s wait for the state to reach rebuttal.
		r.Do(FrontCup, "wait 4.5", Miss, "wait 4.5", "wait 4.5");
		Assert.True(r.Level.inRebuttal);
		Assert.Equal(P2B1R, r.Level.currentState);
		Assert.True(r.Shows("IN REBUTTAL"));
		return r;
	}

	[Fact]
	public void Rebuttal_AMadeCupKeepsTheShooterGoing_AMissEndsTheGame_MadeLeadsToOvertime_AndATapGoesBackToTheMenu () {
		using (Run r = TenthCup()) {
			// Player two makes one of Cup, ten to nine, misses, and moves to P2B2R.
			r.Do(FrontCup, "wait 4.5", Miss, "wait 4.5", "wait 4.5");
			Assert.Equal(P2B2R, r.Level.currentState);
			Assert.Equal(9, Cups("Cup").Length);
			// A miss on the second rebuttal ball ends the game, and a tap on GAME OVER loads the
			// menu scene.
			r.Do(Miss, "wait 4.5", "wait 0.1");
			Assert.Equal(EndGame, r.Level.currentState);
			Assert.True(r.Shows("GAME OVER"));
			r.Do("click 400 300");
			Assert.Equal("menu", Application.loadedLevelName);
			Assert.True(r.Shows("Quickplay"));
		}
		using (Run r = TenthCup()) {
			LevelManager lm = r.Level;
			// Player two is left with one Cup and nine made. Making it ties at ten and starts
			// overtime 1, with a three-cup 1-2 rack on each side.
			foreach (GameObject c in Cups("Cup").Skip(1)) UnityEngine.Object.Destroy(c);
			lm.Team2CupsMade = lm.Team2CupsMadeLast = 9;
			r.Do(FrontCup, "wait 4.5", Miss, "wait 4.5", "wait 4.5");
			Assert.True(r.Shows("1 OT"));
			Assert.False(lm.inRebuttal);
			Assert.Equal("-1.65/0.00 -1.79/-0.08 -1.79/0.08", Layout("Cup"));
			Assert.Equal(3, Cups("Cup2").Length);
		}
	}

	[Fact]
	public void RuleSet1_OneBallToOpen_CupsCheckedAfterEveryBall_BothMadeEarnTheExtraShot () {
		using (Run r = Match("Multi Player", "WSOBP")) {
			Assert.Equal(P1B2, r.Level.currentState);
			r.Do(Miss, "wait 4.5", "wait 4.5");
			Assert.Equal(P2B1, r.Level.currentState);
			r.Do(Miss, "wait 4.5", Miss, "wait 4.5", "wait 4.5");
			Assert.Equal(P1B1, r.Level.currentState);
			r.Do(FrontCup, "wait 4.5");
			Assert.Equal(9, Cups("Cup2").Length);
			r.Do(ThirdRowCup, "wait 4.5", "wait 4.5");
			Assert.Equal(P1B3, r.Level.currentState);
			Assert.True(r.Shows("Extra Shot"));
		}
	}

	[Fact]
	public void LocalMultiplayer_PlayerTwoDragsHisOwnShots_AndHisBounceShotGoesToTheTable () {
		using (Run r = Match("Multi Player")) {
			r.Do(Miss, "wait 4.5", Miss, "wait 4.5", "wait 4.5");
			Assert.Equal(P2B1, r.Level.currentState);
			Assert.True(r.Shows("Player Two"));
			r.Clicks("Shot Type: Arc", "Shot Type: Dart");
			// Player two's drag throws toward negative x, the opposite way to player one.
			r.Do("drag 400 300 400 500", "wait 0.02");
			Assert.True(r.Level.ball1.rigidbody.velocity.x < 0f);
			r.Do("wait 1.5");
			// The type set by two clicks from Arc is Bounce, and the ball's bounce flag is set
			// within 1.5 s.
			Assert.True(r.Level.ball1.GetComponent<BallScript>().bounce);
		}
	}

	[Fact]
	public void Pause_StopsTheTime_HowToPlayPages_BackToGame_AndQuit () {
		using (Run r = Match()) {
			r.Click("MENU");
			// Opening the pause menu stops game time, and Back To Game restores it to 1.
			Assert.Equal(0f, Time.timeScale);
			r.Click("How To Play");
			Assert.True(r.Shows("htp0"));
			r.Click("Continue");
			Assert.True(r.Shows("htp1"));
			r.Click("Skip");
			Assert.True(r.Shows("How To Play"));
			// Continue steps through the pages htp0 to htp6, and the last page has no Skip.
			r.Clicks("How To Play", "Continue", "Continue", "Continue");
			Assert.True(r.Shows("htp6"));
			Assert.False(r.Shows("Skip"));
			r.Clicks("Continue", "Back To Game");
			Assert.Equal(1f, Time.timeScale);
			r.Clicks("MENU", "QUIT");
			Assert.Equal("menu", Application.loadedLevelName);
			Assert.True(r.Shows("Quickplay"));
		}
	}

	static float Roll (Run r) {
		float z = r.Level.transform.eulerAngles.z;
		// eulerAngles.z lies in 0 to 360, so a roll of 3 degrees either way reads 3 or 357. min(z,
		// 360 - z) turns both into 3.
		return Math.Min(z, 360f - z);
	}

	[Fact]
	public void DrunkenSway_RollsTheCameraMoreAsCupsAreMade_AndNotWhenOff () {
		using (Run r = Match()) {
			// Sway is off by default, so four made cups leave the camera level.
			r.Level.Team1CupsMade = 4;
			r.Do("wait 1");
			Assert.Equal(0f, Roll(r), 2);
		}
		using (Run r = new Run("--server", NoServer)) {
			// Clicking Drunken Sway is Off turns sway on before the match starts.
			r.Clicks("texture10", "Options", "Drunken Sway is Off", "back_button", "Quickplay", "Single Player", "Next", "Play!");
			r.Do("click 400 300", "wait 1");
			Assert.Equal(0f, Roll(r), 2);
			r.Level.Team1CupsMade = 4;
			r.Do("wait 1");
			// With sway on, a match with no cups made has no roll, and four made cups give between
			// 1 and 10 degrees.
			Assert.InRange(Roll(r), 1f, 10f);
		}
	}

	[Fact]
	public void Tournament_TheTimedMatchCountsDownToEXP_ThenEnds_AndTheScoreboardAddsTheCups () {
		using (Run r = new Run("--server", NoServer)) {
			r.Clicks("texture10", "Tournament Mode", "New Tournament", "Next", "Next", "Play!");
			Assert.True(r.Shows("Tournament Match"));
			// The match clock starts at 05:00 and shows EXP after 300 s. The next missed ball then
			// ends the game.
			Assert.True(r.Shows("05:00"));
			r.Do("click 400 300", "wait 0.3", "wait 300");
			Assert.True(r.Shows("EXP"));
			r.Do(Miss, "wait 4.5");
			Assert.True(r.Shows("GAME OVER"));
			r.Do("click 400 300");
			Assert.True(r.Shows("Round: 2"));
			TournamentManager tm = r.Gm.tm;
			// The player is team -1 in the teams list, and the scoreboard credits the player with
			// 6 to 10 cups for the match.
			Assert.InRange(tm.cupsMade[tm.teams.IndexOf(-1)], 6, 10);
		}
	}

	/// <summary>A saved tournament at that round: the player (-1) and ten teams with their cups.</summary>
	static void Resume (Run r, int round, string cups) {
		// Starts fresh, then writes a save of four tab-separated fields: 0, the round, the team
		// list with -1 first, and the cups in the same order.
		r.Start("--server", NoServer);
		PlayerPrefs.SetString("TourneySave", "0\t" + round + "\t-1,0,1,2,3,4,5,6,7,8,9\t" + cups);
		r.Clicks("texture10", "Tournament Mode", "Saved Tournament", "Next");
	}

	[Fact]
	public void Tournament_RoundsOneToSixAreTimed_TheSemifinalAndFinalMeetTheRankedTeamUntimed_AndTheEnd () {
		using (Run r = new Run("--server", NoServer)) {
			// Round 6 is still a plain timed matchup, not a finals match.
			Resume(r, 6, "100,90,80,70,60,50,40,30,20,10,5");
			Assert.True(r.Shows("Matchup:"));
			r.Click("Play!");
			Assert.False(r.Level.tourneyFinalsMatch);

			// The player's 70 cups place fourth, behind 100, 90 and 80. This gives the semifinal
			// against Cup Crushers, whose clock reads 00:0 two seconds in.
			Resume(r, 7, "70,100,90,80,60,50,40,30,20,10,5");
			Assert.True(r.Shows("Semifinal Matchup:"));
			Assert.True(r.Shows("Cup Crushers"));
			r.Click("Play!");
			Assert.True(r.Level.tourneyFinalsMatch);
			r.Do("click 400 300", "wait 2");
			Assert.Contains(Engine.Drawn, d => d.text.StartsWith("00:0"));

			// At 95 the player is second, behind 100, and gets the final.
			Resume(r, 8, "95,100,90,80,60,50,40,30,20,10,5");
			Assert.True(r.Shows("Final Matchup:"));
			Assert.True(r.Shows("Cup Crushers"));

			// In round 9, 110 cups top the table for the win, while 95 in second place ends the
			// tournament.
			Resume(r, 9, "110,100,90,80,60,50,40,30,20,10,5");
			Assert.True(r.Shows("Congrats! You won!"));
			Resume(r, 9, "95,100,90,80,60,50,40,30,20,10,5");
			Assert.True(r.Shows("Sorry, You didn't make it to the Finals\n GAME OVER"));
		}
	}
}
