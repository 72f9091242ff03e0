/*
 * Drives the main menu's Stat Tracking and Standings pages through a Run: controls are clicked by
 * their drawn text, and Shows checks what was drawn. The first test counts makes and misses across
 * a restart. The second needs a live Server for the table and an address with no server for the
 * error line.
 */
using UnityEngine;
using Xunit;

/// <summary>The main menu's Stat Tracking and Standings pages.</summary>
public class HighScoresTests {
	[Fact]
	public void StatTracking_CountsMakesAndMisses_KeptAcrossAStart_AndBackDisablesIt () {
		using (Run r = new Run("--server", "http://127.0.0.1:9/bpagame.php")) {
			r.Clicks("texture10", "Stat Tracking");
			Assert.False(r.Shows("Quickplay"));
			Assert.True(r.Shows("Made: 0") && r.Shows("Missed: 0") && r.Shows("Percentage: 0%"));
			r.Clicks("Make", "Make", "Make", "Miss");
			// Three makes and one miss give 3 / 4 = 75%.
			Assert.True(r.Shows("Made: 3") && r.Shows("Missed: 1") && r.Shows("Percentage: 75%"));

			// Starting again on the same server must bring back the counts, not reset them to
			// zero.
			r.Start("--server", "http://127.0.0.1:9/bpagame.php");
			r.Clicks("texture10", "Stat Tracking");
			Assert.True(r.Shows("Made: 3"));
			r.Click("back_button");
			Assert.True(r.Shows("Quickplay"));
			Assert.False(r.Gm.hs.enabled);
		}
	}

	[Fact]
	public void Standings_LoadingWhileTheAnswerComes_ThenTheServersTable_AndAnErrorLineWithoutServer () {
		using (Server s = new Server())
		using (Run r = new Run("--server", s.Url)) {
			r.Click("texture10");
			// A press and a release at 200,350 fall on separate frames. The frame after the
			// release still draws the loading line, and one more frame brings in the table.
			Engine.SetMouse(200, 350, true);
			Engine.Frame();
			Engine.SetMouse(200, 350, false);
			Engine.Frame();
			Assert.Contains(Engine.Drawn, d => d.text.StartsWith("loading"));
			Engine.Frame();
			Assert.True(r.Shows("1. Cup Crushers") && r.Shows("42") && r.Shows("3. Rack Attack") && r.Shows("30"));
			r.Click("back_button");
			Assert.True(r.Shows("Quickplay"));
		}
		using (Run r = new Run("--server", "http://127.0.0.1:9/bpagame.php")) {
			r.Clicks("texture10", "Standings");
			Assert.Contains(Engine.Drawn, d => d.text.StartsWith("The standings could not be loaded: "));
		}
	}
}
