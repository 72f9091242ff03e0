/*
 * Draws the lobby only while currentState is 1 and no menu phase is showing, with friends paged
 * four at a time and up to four games waiting on the player. Choosing a friend builds the fields
 * of a new game into asyncGameVars and hands them to GameManager; choosing a game downloads its
 * fields first and then loads the level. After a turn, uploadGame posts the result, returns to the
 * menu scene and refreshes the list through GetGames, which must run before any games can appear.
 * Each request goes through Post to gm.url, and gameid ties a downloaded game to a later forfeit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Turn-based online games with Facebook friends, through the game server at gm.url. The lobby
/// (currentState 1) lists the signed-in player's friends who have the game, to challenge, and the
/// games waiting for the player's move. A game is downloaded before its turn and uploaded after it
/// as the fields LevelManager.Start reads: gameid, pl1 id, pl2 id, t1cups, t2cups, turn, options.
/// </summary>
public class NetworkLobby : MonoBehaviour {
	/// <summary>
	/// Page size of the friend list and the cap on the number of games listed.
	/// </summary>
	private const int FRIENDS_SHOWN = 4;

	public int currentState;
	public int currentFriendPos;
	public LANVITORPlayer[] playerList;
	public string asyncGameVars;

	private GameManager gm;
	/// <summary>
	/// Empty for a new game; downloadGame sets it, and EndGame sends it.
	/// </summary>
	private string gameid = string.Empty;
	//7 fields a game
	private string[] games = new string[0];

	void Awake () {
		gm = GetComponent<GameManager>();
	}

	void OnGUI () {
		if (currentState != 1 || gm.menuPhase != GameManager.MENUPHASE_NULL) {
			return;
		}
		GUI.DrawTexture (new Rect (0f, 0f, Screen.width, Screen.height), gm.textures [0]);
		GUI.DrawTexture (new Rect (Screen.width * 0.07f, 0, Screen.width * 0.86f, Screen.height / 4.5f), gm.textures [1]);

		if (!FB.IsLoggedIn) {
			GUI.Label (new Rect (Screen.width * 0.1f, Screen.height * 0.3f, Screen.width * 0.8f, Screen.height * 0.05f), "Sign in with Facebook to play your friends.", gm.gs_center_smaller);
			if (GUI.Button (new Rect (Screen.width * 0.3f, Screen.height * 0.4f, Screen.width * 0.4f, Screen.height * 0.05f), "Sign In", gm.gs_main_large)) {
				gm.GoToLoginPageFromNetLobby ();
			}
		} else {
			GUI.Label (new Rect (Screen.width * 0.08f, Screen.height * 0.24f, Screen.width * 0.4f, Screen.height * 0.05f), "Challenge a friend", gm.gs_leftalign);
			List<FbFriend> friends = gm.myPlayer1.FbFriends;
			// Shows friends currentFriendPos to currentFriendPos + 3: with 10 friends and position
			// 8, only friends 8 and 9 appear.
			for (int i = currentFriendPos; i < friends.Count && i < currentFriendPos + FRIENDS_SHOWN; i++) {
				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * (0.3f + 0.07f * (i - currentFriendPos)), Screen.width * 0.4f, Screen.height * 0.05f), friends [i].first_name + " " + friends [i].last_name, gm.gs_main_large)) {
					NewGame (friends [i]);
				}
			}
			if (currentFriendPos > 0) {
				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.58f, Screen.width * 0.08f, Screen.width * 0.08f), string.Empty, gm.L_arrow_button)) {
					currentFriendPos -= FRIENDS_SHOWN;
				}
			}
			// The right arrow shows while friends lie beyond this page: with 10 friends it shows
			// at position 4 (8 < 10) but not at 8 (12 ≥ 10).
			if (currentFriendPos + FRIENDS_SHOWN < friends.Count) {
				if (GUI.Button (new Rect (Screen.width * 0.4f, Screen.height * 0.58f, Screen.width * 0.08f, Screen.width * 0.08f), string.Empty, gm.R_arrow_button)) {
					currentFriendPos += FRIENDS_SHOWN;
				}
			}

			GUI.Label (new Rect (Screen.width * 0.55f, Screen.height * 0.24f, Screen.width * 0.4f, Screen.height * 0.05f), "Your turn", gm.gs_leftalign);
			// Only complete seven-field games are listed; an empty answer, one empty string, lists
			// none.
			for (int i = 0; i * 7 + 6 < games.Length && i < FRIENDS_SHOWN; i++) {
				// The opponent is whichever of pl1 and pl2 is not this player.
				string other = (games [i * 7 + 1] == gm.GetFBID ()) ? games [i * 7 + 2] : games [i * 7 + 1];
				if (GUI.Button (new Rect (Screen.width * 0.55f, Screen.height * (0.3f + 0.07f * i), Screen.width * 0.4f, Screen.height * 0.05f), FriendName (other), gm.gs_main_large)) {
					gm.playVsAI = false;
					gm.playOnline = true;
					gm.playLocalMP = false;
					gm.teamsOfOne = true;
					StartCoroutine (downloadGame (games [i * 7]));
				}
			}
		}

		if (GUI.Button (new Rect (Screen.width * 0.55f, Screen.height * 0.88f - gm.GUIShift, Screen.width * 0.4f, Screen.height * 0.05f), "Messages", gm.gs_main_large)) {
			gm.LoadMessagesFromNetLobby ();
		}
		if (GUI.Button (new Rect (Screen.width * 0.02f, Screen.height * 0.88f - gm.GUIShift, Screen.height * 0.1f, Screen.height * 0.1f), string.Empty, gm.back_button)) {
			gm.BackToMainFromNetLobby ();
		}
	}

	private string FriendName (string id) {
		FbFriend f = gm.myPlayer1.FbFriends.Find (x => x.id == id);
		// Someone not in the friend list is shown by their id.
		return (f != null) ? f.first_name : id;
	}

	private WWW Post (params string[] fields) {
		WWWForm form = new WWWForm ();
		// The arguments alternate field name and value.
		for (int i = 0; i < fields.Length; i += 2) {
			form.AddField (fields [i], fields [i + 1]);
		}
		return new WWW (gm.url, form);
	}

	/// <summary>A fresh game against the friend: both racks full, turn 1, this player as pl1.</summary>
	private void NewGame (FbFriend friend) {
		gameid = string.Empty;
		// The fields are an empty game id, pl1, pl2, both racks, turn 1 and seven comma-separated
		// options: rule set, two zeros, bar, sway as 0 or 1, and two more zeros.
		asyncGameVars = string.Empty + "\t" + gm.GetFBID () + "\t" + friend.id + "\t0123456789\t0123456789\t1\t"
			+ gm.currentRuleSet + ",0,0," + gm.currentBar + "," + (gm.cameraSway ? 1 : 0) + ",0,0";
		gm.AsyncGameSetup (friend.id, friend.first_name);
	}

	public IEnumerator GetGames () {
		WWW w = Post ("method", "get_games", "fbid", gm.GetFBID ());
		yield return w;
		if (w.error != null) {
			gm.SetDebugTxt ("Get Games ERROR " + w.error);
		} else {
			games = w.text.Split ('\t');
		}
	}

	public IEnumerator downloadGame (string id) {
		WWW w = Post ("method", "get_game", "gameid", id);
		yield return w;
		if (w.error != null) {
			gm.SetDebugTxt ("Download Game ERROR " + w.error);
			// On failure gameid and asyncGameVars keep their earlier values.
			gm.NullMenu ();
			yield break;
		}
		gameid = id;
		asyncGameVars = w.text;
		string[] vars = asyncGameVars.Split ('\t');
		// vars[1] and vars[2] are pl1 and pl2.
		string other = (vars [1] == gm.GetFBID ()) ? vars [2] : vars [1];
		gm.myPlayer1.SetLocalPlayer ();
		gm.myPlayer2.SetAsyncedPlayer ();
		gm.myPlayer2.FBID = other;
		gm.myPlayer2.SetAllNames (FriendName (other));
		// Any value other than 1 stops OnGUI from drawing the lobby while the level loads.
		currentState = -5;
		gm.LoadLevel ();
	}

	/// <summary>pl2CupsLast and pl1CupsLast are the cups-made-last counts of the game's pl2 and pl1.</summary>
	public IEnumerator uploadGame (string id, int ruleSet, string fbid, string name, int rebuttal, int otNum, string cups, int ended, int pl2CupsLast, int pl1CupsLast) {
		// pl2CupsLast goes out as pl2last and pl1CupsLast as pl1last; the opponent is the id that
		// downloadGame gave myPlayer2.
		WWW w = Post ("method", "upload_game", "gameid", id, "ruleset", ruleSet + "", "fbid", fbid, "name", name,
			"rebuttal", rebuttal + "", "ot", otNum + "", "cups", cups, "ended", ended + "", "pl2last", pl2CupsLast + "", "pl1last", pl1CupsLast + "",
			"opponent", gm.myPlayer2.FBID, "bar", gm.currentBar + "", "sway", (gm.cameraSway ? 1 : 0) + "");
		yield return w;
		gm.SetDebugTxt ("Upload Game " + (w.error ?? w.text));
		gm.LoadNetLobby ("menu");
		Application.LoadLevel ("menu");
		StartCoroutine (GetGames ());
	}

	/// <summary>The player quits the game being played and forfeits it.</summary>
	public void EndGame () {
		// Sends the gameid of the last downloaded game, or an empty one if none was downloaded.
		StartCoroutine (Ended (Post ("method", "end_game", "gameid", gameid, "fbid", gm.GetFBID ())));
	}

	private IEnumerator Ended (WWW w) {
		yield return w;
		gm.SetDebugTxt ("End Game " + (w.error ?? w.text));
		// Refreshes the list, so the forfeited game can drop out.
		StartCoroutine (GetGames ());
	}
}
