/*
 * Tests the library pieces in two ways. The lobby scene's map browser and chat are driven through
 * a Run. DrawLine and GetFbFriendsIDs are called directly after Engine.Reset(null), with no scene
 * loaded. Every Run points --server at NoServer, so the lobby starts without server data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The library parts: the map browser and lobby chat of the "lobby" scene, DrawLine and GetFbFriendsIDs.</summary>
public class LibraryTests {
	const string NoServer = "http://127.0.0.1:9/bpagame.php";

	/// <summary>Clicks a browser entry at the left, clear of the login screen's buttons.</summary>
	static void Pick (Run r, string entry) {
		// Finds the first drawn item whose text matches exactly and clicks at x = 100, halfway
		// down its rect. InvariantCulture keeps a decimal point in the command on any machine.
		Drawn d = Engine.Drawn.First(x => x.text == entry);
		r.Do(string.Format(CultureInfo.InvariantCulture, "click 100 {0}", d.rect.y + d.rect.height / 2));
	}

	[Fact]
	public void MapBrowser_FifteenAtATime_ScrollsOpensAFolderGoesBackUp_AndAPickedMapShowsInTheLobby () {
		// A dot in the folder's own path hides none of its folders.
		string dir = Path.Combine(Path.GetTempPath(), "maps." + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "arena"));
		File.WriteAllText(Path.Combine(dir, "arena", "pit.map"), string.Empty);
		File.WriteAllText(Path.Combine(dir, "notes.txt"), string.Empty);
		// Sixteen maps plus the arena folder are more than a page of fifteen rows, so level13.map
		// appears only after scrolling. notes.txt is not a .map file and is never listed.
		for (int i = 0; i < 16; i++) File.WriteAllText(Path.Combine(dir, "level" + i.ToString("00") + ".map"), string.Empty);
		using (Run r = new Run("--scene", "lobby", "--server", NoServer)) {
			// No saved folder, or one since deleted: nothing to list, and nothing thrown.
			Assert.DoesNotContain("[error]", r.Output);
			((FileIO)UnityEngine.Object.FindObjectOfType(typeof(FileIO))).ProcessDir(Path.Combine(dir, "gone"));
			r.Click("Pick Map");
			Assert.DoesNotContain(Engine.Drawn, d => d.text.StartsWith("Current Directory"));

			// The browser opens on a folder only when LastDir is saved and the scene is started
			// again.
			PlayerPrefs.SetString("LastDir", dir);
			r.Start("--scene", "lobby", "--server", NoServer);
			r.Click("Pick Map");
			Assert.True(r.Shows("Current Directory: " + dir));
			// The browser's rows are the Buttons 780 wide, so counting them gives the size of one
			// page.
			Assert.Equal(15, Engine.Drawn.Count(d => d.kind == "Button" && d.rect.width == 780));
			Assert.True(r.Shows("/arena") && !r.Shows("/notes.txt") && !r.Shows("/level13.map"));
			// The control drawn as \/ moves down a page: level13.map appears and the .. entry is
			// gone.
			r.Click("\\/");
			Assert.True(r.Shows("/level13.map") && !r.Shows(".."));
			Pick(r, "/arena");
			Assert.True(r.Shows("Current Directory: " + Path.Combine(dir, "arena")) && r.Shows("/pit.map"));
			Pick(r, "..");
			Assert.True(r.Shows("Current Directory: " + dir));
			// Picking a map closes the browser, and the lobby shows the map's name without its
			// extension.
			Pick(r, "/level03.map");
			Assert.True(r.Shows("level03"));
			Assert.DoesNotContain(Engine.Drawn, d => d.text.StartsWith("Current Directory"));
		}
		Directory.Delete(dir, true);
	}

	[Fact]
	public void LobbyChat_SendsWithSendOrEnter_AsNameAndText_NotWhenEmpty_AndKeepsTheLastSix () {
		using (Run r = new Run("--scene", "lobby", "--server", NoServer)) {
			// The clicks at 710,570 and 500,570, followed by Enter on an empty field, must add no
			// chat line.
			r.Do("click 710 570", "click 500 570", "type \\n");
			Assert.DoesNotContain(Engine.Drawn, d => d.text.StartsWith("Player One:"));
			r.Do("type hello", "click 710 570", "type hi there\\n");
			Assert.True(r.Shows("Player One: hello") && r.Shows("Player One: hi there"));
			// m3 to m7 bring the total to seven lines with hello and hi there. Only six are kept,
			// so hello, the oldest, drops out.
			for (int i = 3; i <= 7; i++) r.Do("type m" + i + "\\n");
			Assert.Equal(6, Engine.Drawn.Count(d => d.text.StartsWith("Player One:")));
			Assert.False(r.Shows("Player One: hello"));
			Assert.True(r.Shows("Player One: m7"));
		}
	}

	[Fact]
	public void DrawLine_DrawsBetweenTheTwoPoints_AndLeavesTheMatrixAndColourAsTheyWere () {
		Engine.Reset(null);
		Color gray = new Color(0.5f, 0.5f, 0.5f, 1f);
		GUI.color = gray;
		// From (10,20) to (40,60) the line runs 30 across and 40 down, 50 long. Its drawn box must
		// span x 10 to 40 and y 20 to 60, give or take the width.
		Drawing.DrawLine(new Vector2(10, 20), new Vector2(40, 60), new Color(1f, 0f, 0f, 1f), 1f);
		Rect r = Engine.Drawn.Single(d => d.kind == "DrawTexture").rect;
		// The 1-pixel width widens the box of the slanted line by less than a pixel.
		Assert.InRange(r.x, 9f, 10f);
		Assert.Equal(20f, r.y, 3);
		Assert.Equal(40f, r.x + r.width, 3);
		Assert.InRange(r.y + r.height, 60f, 61f);
		// DrawLine must leave GUI.matrix at identity and GUI.color at the gray set before the
		// call.
		Assert.Equal(Matrix4x4.identity.ToString(), GUI.matrix.ToString());
		Assert.Equal(gray.ToString(), GUI.color.ToString());
		// GUI.color is shared static state, so it is put back to white for the tests that follow.
		GUI.color = Color.white;
	}

	[Fact]
	public void GetFbFriendsIDs_JoinsTheIdsWithCommas_SkipsNullIds_AndGivesEmptyForNoFriends () {
		Engine.Reset(null);
		LANVITORPlayer p = new GameObject("Player").AddComponent<LANVITORPlayer>();
		// The middle friend has a null id and is skipped. The result is 1002,1003, with no empty
		// field between the commas.
		p.FbFriends = new List<FbFriend> { new FbFriend { id = "1002" }, new FbFriend(), new FbFriend { id = "1003" } };
		Assert.Equal("1002,1003", p.GetFbFriendsIDs());
		p.FbFriends.Clear();
		Assert.Equal(string.Empty, p.GetFbFriendsIDs());
	}
}
