/*
 * Runs a single-player tournament as a state machine drawn in OnGUI. NewTournament builds the
 * field, the venue screen leads to the score table, and each Next then Play pair picks an
 * opponent, calls gm.LoadLevel and parks in STATE_SLEEP. ShowScores, when called with a match
 * result, adds cups for every team and reopens the score table. Each entry into STATE_SHOWSCORES
 * saves to PlayerPrefs and re-ranks teams into sizeArray, which the table, the semifinal and final
 * pairings and the win check all read. teams and cupsMade are parallel: slot i of each belongs to
 * the same team.
 */
using UnityEngine;
using System.Collections.Generic;
public class TournamentManager : MonoBehaviour {
	/// <summary>
	/// Sibling GameManager on the same GameObject, fetched in Start; supplies textures, GUI styles,
	/// venue logos and addresses, and both players.
	/// </summary>
	GameManager gm;
	public List<string> teamNames;

	public string yourTeamName;
	/// <summary>
	/// Index into teams, not into teamNames, of the next opponent; its name is
	/// teamNames[teams[currentOpponent]].
	/// </summary>
	int currentOpponent;
	/// <summary>
	/// Venue index copied from gm.currentBar when the venue screen's Next is pressed; NewTournament
	/// sets it to -1.
	/// </summary>
	int location;
	/// <summary>
	/// Starts at 1; rounds 1 to 6 are exhibition games, 7 the semifinal, 8 the final, and a value
	/// above 8 ends the tournament.
	/// </summary>
	int round;

	public string savedTourney;
	/// <summary>
	/// Entries are indexes into teamNames, except -1, which marks the player's own team; GetTeams
	/// puts it at slot 0.
	/// </summary>
	public List<int> teams;
	public List<int> cupsMade;
	/// <summary>
	/// Indexes into teams and cupsMade ordered by cupsMade, most cups first; not saved, rebuilt by
	/// SortArrays.
	/// </summary>
	public List<int> sizeArray;

	
	const int STATE_NULL = -1;
	const int STATE_SELECTVENUE = 0;
	const int STATE_SHOWSCORES = 1;
	const int STATE_SHOWEXB = 2;
	const int STATE_SHOWSEMI = 3;
	const int STATE_SHOWFINAL = 4;
	const int STATE_SLEEP = 8;
	const int STATE_SHOWGAMEOVER = 10;
	const int STATE_WON = 11;
	
	/// <summary>
	/// Holds one of the STATE_ constants; change it through setState so the save and re-sort tied
	/// to STATE_SHOWSCORES take place.
	/// </summary>
	public int curState;
	
	
	
	void Start(){
		gm = this.GetComponent<GameManager>();
		savedTourney = PlayerPrefs.GetString("TourneySave");
		teams = new List<int>();
		cupsMade = new List<int>();
		sizeArray = new List<int>();
		// Starts hidden: nothing is drawn until NewTournament or LoadTournament sets a visible
		// state.
		setState(STATE_NULL);
	}
	
	void Update () {
	
	}
	
	
	void OnGUI(){
		// Full-screen background for every visible state; STATE_NULL and STATE_SLEEP draw nothing,
		// leaving the screen to the menu or the match.
		if(curState !=STATE_NULL && curState != STATE_SLEEP){
			GUI.DrawTexture( new Rect((Screen.width*0), 0, (Screen.width*1.0f), (Screen.height*1.0f)), gm.textures[0], ScaleMode.StretchToFill );
		}
		switch (curState){
		case STATE_SELECTVENUE:
			GUI.DrawTexture( new Rect(Screen.width*0.07f,0, Screen.width*0.86f, Screen.height/4.5f), gm.textures[1]);
			GUI.DrawTexture( new Rect(Screen.width*0.2f,Screen.height*(0.29f), Screen.width*0.6f, Screen.height*0.24f), gm.textures[18], ScaleMode.StretchToFill );
			GUI.Label(new Rect(Screen.width*.205f,Screen.height*(0.24f-.000f),Screen.width*0.4f,Screen.height*0.05f), "Select Venue", gm.gs_leftalign );
			
			
			
			// The arrow buttons step through venues and wrap: left from 0 lands on the last logo,
			// right from the last lands on 0.
			if(GUI.Button(new Rect(Screen.width*0.2f,Screen.height*(0.37f),Screen.width*0.08f,Screen.width*0.08f),"",gm.L_arrow_button)){
				gm.currentBar--;
				if(gm.currentBar < 0) gm.currentBar = gm.barLogos.Count-1;
			}
			GUI.DrawTexture( new Rect(Screen.width*0.32f,Screen.height*(0.3f),Screen.width*0.35f,Screen.height*0.2f), gm.barLogos[gm.currentBar], ScaleMode.ScaleToFit );
			GUI.Label(new Rect(Screen.width*.22f,Screen.height*0.41f,Screen.width*0.35f,Screen.height*0.2f), gm.address[gm.currentBar], gm.gs_arial_black );
			if(GUI.Button(new Rect(Screen.width*0.72f,Screen.height*(0.37f),Screen.width*0.08f,Screen.width*0.08f),"",gm.R_arrow_button)){
				gm.currentBar++;
				if(gm.currentBar > gm.barLogos.Count-1)
					gm.currentBar = 0;
			}
			
			
			
			GUI.Label(new Rect(Screen.width*.205f,Screen.height*(0.55f),Screen.width*0.4f,Screen.height*0.05f), "Select Rule Type", gm.gs_leftalign );
			// The selected rule set gets texture 19 and the other texture 20, so the pair swaps to
			// show which one is active.
			if(gm.currentRuleSet == 0){
				GUI.DrawTexture( new Rect(Screen.width*(0.24f),Screen.height*(0.6f),Screen.width*0.2f,Screen.height*0.05f), gm.textures[19], ScaleMode.StretchToFill );
				GUI.DrawTexture( new Rect(Screen.width*(0.58f),Screen.height*(0.6f),Screen.width*0.2f,Screen.height*0.05f), gm.textures[20], ScaleMode.StretchToFill );
			} else {
				GUI.DrawTexture( new Rect(Screen.width*(0.24f),Screen.height*(0.6f),Screen.width*0.2f,Screen.height*0.05f), gm.textures[20], ScaleMode.StretchToFill );
				GUI.DrawTexture( new Rect(Screen.width*(0.58f),Screen.height*(0.6f),Screen.width*0.2f,Screen.height*0.05f), gm.textures[19], ScaleMode.StretchToFill );
			}
			
			// Buttons styled with gs_main laid over the same rects make the drawn textures
			// clickable.
			if(GUI.Button(new Rect(Screen.width*(0.24f),Screen.height*(0.6f),Screen.width*0.2f,Screen.height*0.05f), "", gm.gs_main)){
				gm.currentRuleSet = 0;
			}
			
			if(GUI.Button(new Rect(Screen.width*(0.58f),Screen.height*(0.6f),Screen.width*0.2f,Screen.height*0.05f), "", gm.gs_main)){
				gm.currentRuleSet = 1;
			}
			GUI.Label(new Rect(Screen.width*(0.24f),Screen.height*(0.6f),Screen.width*0.2f,Screen.height*0.05f), "LANVITOR", gm.gs_arial_white );
			GUI.Label(new Rect(Screen.width*(0.58f),Screen.height*(0.6f),Screen.width*0.2f,Screen.height*0.05f), "WSOBP", gm.gs_arial_white );
			
			
			if(GUI.Button(new Rect(Screen.width*0.3f,Screen.height*(0.8f),Screen.width*0.4f,Screen.height*0.1f), "",gm.gray_button)){
				location = gm.currentBar;
				setState(STATE_SHOWSCORES);
			}
			GUI.Label(new Rect(Screen.width*0.3f,Screen.height*(0.8f),Screen.width*0.4f,Screen.height*0.1f), "Next", gm.gs_White_Center);
						
			if(GUI.Button(new Rect(0.02f*Screen.width,Screen.height*.88f-gm.GUIShift,Screen.height * 0.1f,Screen.height * 0.1f),"",gm.back_button)){
				BackToMainMenu();
			}
		break;
		
		case STATE_SHOWGAMEOVER:
			GUIScores();
			GUI.Label(new Rect(0,Screen.height*(0.7f),Screen.width*1.0f,Screen.height*0.1f),
			"Sorry, You didn't make it to the Finals\n GAME OVER", gm.gs_Red_Center);
			if(GUI.Button(new Rect(Screen.width*0.25f,Screen.height*0.8f,Screen.width*0.5f,Screen.height*0.05f),"QUIT", gm.gs_main)){
				BackToMainMenu();
			}
		break;
		
		case STATE_WON:
			GUIScores();
			GUI.Label(new Rect(0,Screen.height*(0.7f),Screen.width*1.0f,Screen.height*0.1f),
			"Congrats! You won!", gm.gs_Red_Center);
			if(GUI.Button(new Rect(Screen.width*0.25f,Screen.height*0.8f,Screen.width*0.5f,Screen.height*0.05f),"QUIT", gm.gs_main)){
				BackToMainMenu();
			}
		break;
		
		case STATE_SHOWSCORES:
		
			GUIScores();
		GUI.Label(new Rect(Screen.width*(0.3f),Screen.height*(0.05f),Screen.width*0.4f,Screen.height*0.05f),
			"Round: " + round, gm.gs_title);
			
			if(GUI.Button(new Rect((Screen.width*0.3f),Screen.height*(0.8f),Screen.width*0.4f,Screen.height*0.1f), "",gm.gray_button)){
				if(round <= 6){
					// Random.Range with int arguments excludes the upper bound, so this picks slot
					// 1 to teams.Count-1 and never slot 0, the player; with 11 teams that is 1 to
					// 10.
					currentOpponent = Random.Range(1,teams.Count);
					setState(STATE_SHOWEXB);
				} else if(round <= 7){
					// Semifinal: the player must rank in the top four of sizeArray, pairing 1st
					// with 4th and 2nd with 3rd, so a player at sizeArray[1] meets the team at
					// sizeArray[2].
					if(teams[sizeArray[0]] == -1){
						currentOpponent = sizeArray[3];
						setState(STATE_SHOWSEMI);
					} else if(teams[sizeArray[1]] == -1){
						currentOpponent = sizeArray[2];
						setState(STATE_SHOWSEMI);
					} else if(teams[sizeArray[2]] == -1){
						currentOpponent = sizeArray[1];
						setState(STATE_SHOWSEMI);
					} else if(teams[sizeArray[3]] == -1){
						currentOpponent = sizeArray[0];
						setState(STATE_SHOWSEMI);
					} else {
						setState(STATE_SHOWGAMEOVER);
					}
				} else if(round <= 8){
					// Final: the player must rank first or second and meets the other of the two.
					if(teams[sizeArray[0]] == -1){
						currentOpponent = sizeArray[1];
						setState(STATE_SHOWFINAL);
					} else if(teams[sizeArray[1]] == -1){
						currentOpponent = sizeArray[0];
						setState(STATE_SHOWFINAL);
					} else {
						setState(STATE_SHOWGAMEOVER);
					}
				} else {
					// Past round 8 the tournament is won only if the player leads the table.
					if(teams[sizeArray[0]] == -1) setState(STATE_WON);
					else setState(STATE_SHOWGAMEOVER);
					
				}
			}
			GUI.Label(new Rect(Screen.width*(0.3f),Screen.height*(0.8f),Screen.width*0.4f,Screen.height*0.1f), "Next", gm.gs_White_Center);
						
			if(GUI.Button(new Rect(0.02f*Screen.width,Screen.height*.88f-gm.GUIShift,Screen.height * 0.1f,Screen.height * 0.1f),"",gm.back_button)){
				BackToMainMenu();
			}
		break;
			
		
		case STATE_SHOWSEMI:
			GUI.DrawTexture( new Rect(Screen.width*(0.07f),0, Screen.width*0.86f, Screen.height/4.5f), gm.textures[1]);
			GUI.Label(new Rect(0,Screen.height*(0.3f),Screen.width*1.0f,Screen.height*0.05f),
			"Semifinal Matchup:", gm.gs_main);
			if(GUI.Button(new Rect((0.02f)*Screen.width,Screen.height*.88f-gm.GUIShift,Screen.height * 0.1f,Screen.height * 0.1f),"",gm.back_button)){
				// Going back re-enters the score table, which saves and re-sorts again with the
				// round unchanged.
				setState(STATE_SHOWSCORES);
			}
			ShowNextGameInfo();
			
			break;
		case STATE_SHOWFINAL:
			GUI.DrawTexture( new Rect(Screen.width*(0.07f),0, Screen.width*0.86f, Screen.height/4.5f), gm.textures[1]);
			GUI.Label(new Rect(0,Screen.height*(0.3f),Screen.width*1.0f,Screen.height*0.05f),
			"Final Matchup:", gm.gs_main);
			if(GUI.Button(new Rect((0.02f)*Screen.width,Screen.height*.88f-gm.GUIShift,Screen.height * 0.1f,Screen.height * 0.1f),"",gm.back_button)){
				setState(STATE_SHOWSCORES);
			}
			ShowNextGameInfo();
			break;
		
		case STATE_SHOWEXB:
			GUI.DrawTexture( new Rect(Screen.width*(0.07f),0, Screen.width*0.86f, Screen.height/4.5f), gm.textures[1]);
			GUI.Label(new Rect(0,Screen.height*(0.3f),Screen.width*1.0f,Screen.height*0.05f),
			"Matchup:", gm.gs_main);
			if(GUI.Button(new Rect((0.02f)*Screen.width,Screen.height*.88f-gm.GUIShift,Screen.height * 0.1f,Screen.height * 0.1f),"",gm.back_button)){
				setState(STATE_SHOWSCORES);
			}
			ShowNextGameInfo();
		
		break;
		
		}

		
	}
	
	
	void ShowNextGameInfo(){
			GUI.Label(new Rect(0,Screen.height*(0.4f),Screen.width*1.0f,Screen.height*0.05f),
			yourTeamName, gm.gs_Red_Center);
			GUI.Label(new Rect(0,Screen.height*(0.5f),Screen.width*1.0f,Screen.height*0.05f),
			"VS", gm.gs_main);
			GUI.Label(new Rect(0,Screen.height*(0.6f),Screen.width*1.0f,Screen.height*0.05f),
			teamNames[teams[currentOpponent]], gm.gs_main);
			if(GUI.Button(new Rect((Screen.width*0.3f),Screen.height*(0.8f),Screen.width*0.4f,Screen.height*0.1f), "", gm.gray_button)){
				// Play hands the match to GameManager and advances round before sleeping, so the
				// table shown after ShowScores already carries the next round number.
				gm.SetAIGame();
				
				gm.myPlayer2.SetAllNames(teamNames[teams[currentOpponent]]);
				gm.LoadLevel();
				round++;
				setState(STATE_SLEEP);
			}
			
			GUI.Label(new Rect(Screen.width*(0.3f),Screen.height*(0.8f),Screen.width*0.4f,Screen.height*0.1f), "Play!", gm.gs_White_Center);
	}
	
	void BackToMainMenu(){
		setState(STATE_NULL);
		gm.MainMenu();
	}
	
	void BackToNetworkMenu(){
		setState(STATE_NULL);
		gm.MainMenuNetworkMenu();
	}
	
	/// <summary>
	/// Lists teams in ranking order, one row per sizeArray entry spaced 5% of screen height apart;
	/// the player's row uses the red styles and yourTeamName instead of a teamNames lookup.
	/// </summary>
	void GUIScores(){
		GUI.Label(new Rect(0,Screen.height*(0.1f),Screen.width*0.5f,Screen.height*0.05f),
			"Team", gm.gs_main);
	GUI.Label(new Rect(Screen.width*(0.5f),Screen.height*(0.1f),Screen.width*0.5f,Screen.height*0.05f),
			"Cups", gm.gs_main);
	for(int i = 0; i < sizeArray.Count; i++){
		if(teams[sizeArray[i]] != -1){
		GUI.Label(new Rect(Screen.width*(0.08f),Screen.height*(0.15f+0.05f*i),Screen.width*0.5f,Screen.height*0.05f),
			teamNames[teams[sizeArray[i]]] + ":", gm.gs_leftalign);
		GUI.Label(new Rect(Screen.width*(0.5f),Screen.height*(0.15f+0.05f*i),Screen.width*0.5f,Screen.height*0.05f),
			cupsMade[sizeArray[i]] + "", gm.gs_main);
		} else {
		GUI.Label(new Rect(Screen.width*(0.08f),Screen.height*(0.15f+0.05f*i),Screen.width*0.5f,Screen.height*0.05f),
			yourTeamName + ":", gm.gs_leftalign_red);
		GUI.Label(new Rect(Screen.width*(0.5f),Screen.height*(0.15f+0.05f*i),Screen.width*0.5f,Screen.height*0.05f),
			cupsMade[sizeArray[i]] + "", gm.gs_Red_Center);
		}
	}
	}

	/// <summary>
	/// Writes location, round, teams and cupsMade separated by tabs, with list items joined by
	/// commas; location 2, round 3, teams [-1,4,7] and cups [12,9,6] give 2\t3\t-1,4,7\t12,9,6.
	/// </summary>
	public void SaveTournament(){
		string sav = "";

		sav += location + "\t" + round + "\t";
		
		foreach(int i in teams)
			sav += i + ",";

		// Drops the trailing comma left by the loop before the next tab is added.
		sav= sav.Substring(0, sav.Length - 1) + "\t";

		foreach(int i in cupsMade)
			sav += i + ",";
		
		sav= sav.Substring(0, sav.Length - 1);
		
		
		Debug.Log("Saving Tourney " + sav);
		PlayerPrefs.SetString("TourneySave", sav);
	}
	
	/// <summary>
	/// setState may run before the lists are cleared because STATE_SELECTVENUE triggers no save or
	/// sort.
	/// </summary>
	public void NewTournament(){
		Debug.Log("New Tournament");
		setState(STATE_SELECTVENUE);
		teams.Clear();
		location = -1;
		cupsMade.Clear();
		round = 1;

		GetTeams();
	}
	
	/// <summary>
	/// Slot 0 is the player (-1); then ten distinct teamNames indexes are drawn, stepping i back
	/// whenever a draw repeats, giving 11 teams in all, each starting at 0 cups.
	/// </summary>
	void GetTeams(){
		teams.Add(-1);
		cupsMade.Add(0);
		int team = 0;
		for(int i =  0; i < 10; i++){
			team = Random.Range(0,teamNames.Count);
			if(!teams.Contains(team)){
				teams.Add(team);
				cupsMade.Add(0);
			} else i--;
		}
	}
	
	/// <summary>
	/// Reverses SaveTournament: field 0 is the venue, field 1 the round, fields 2 and 3 the comma
	/// lists; int.Parse throws on a field that is not an integer, and fewer than four tab fields
	/// fail on the index.
	/// </summary>
	public void LoadTournament(){
		Debug.Log("Loading Tournament" + PlayerPrefs.GetString("TourneySave"));
		
		teams.Clear();
		cupsMade.Clear();

		string sav = PlayerPrefs.GetString("TourneySave");
		// "\t"[0] is the tab character, so Split gets a single char separator.
		string[] splitArr = sav.Split("\t"[0]);
		location = int.Parse(splitArr[0]);
		round = int.Parse(splitArr[1]);

		foreach(string s in splitArr[2].Split(","[0])){
			teams.Add(int.Parse(s));
		}
		foreach(string s in splitArr[3].Split(","[0])){
			cupsMade.Add(int.Parse(s));
		}
		// Entering STATE_SHOWSCORES rebuilds sizeArray, which is not stored in the save, before
		// the table draws, and re-saves the loaded data.
		setState(STATE_SHOWSCORES);
		Debug.Log("Loading Tournament done");
	}
	
	public int GetState(){
		return curState;
	}
	
	public int GetRound(){
		return round;
	}
	/// <summary>
	/// Only STATE_SHOWSCORES has side effects: it copies the player's full name from gm.myPlayer1,
	/// saves the tournament and re-ranks teams before switching.
	/// </summary>
	public void setState(int st){
		if(st == STATE_SHOWSCORES){
		yourTeamName = gm.myPlayer1.plNameFull;
		
		
		SaveTournament();
		SortArrays();
		}
		curState = st;
	}
	
	public void NextRound(){
	Debug.Log("NextRound");
		round++;
	}
	
	/// <summary>
	/// c1 is the player's cups and c2 the opponent's; each adds the larger of its value and 6, so 4
	/// counts as 6 and 9 as 9, while every other team gets a random 6 to 10 because the int upper
	/// bound 11 is excluded.
	/// </summary>
	public void ShowScores(int c1, int c2){
		Debug.Log("ShowScores called from Other location");
		for(int i = 0; i < teams.Count; i++){
		if(teams[i] == -1){
			cupsMade[i] += Mathf.Max (c1,6);
		} else if (i == currentOpponent){
			cupsMade[i] += Mathf.Max (c2,6);
		}else{
			cupsMade[i] += Random.Range (6,11);
		}}

			
		setState(STATE_SHOWSCORES);
		gm.NullMenu();
	}
	
	/// <summary>
	/// Selection sort of indexes: each pass adds the unplaced index with the most cups. Strict &gt;
	/// keeps the earlier index on ties, so cups [12,9,12] give sizeArray [0,2,1].
	/// </summary>
	void SortArrays(){
		Debug.Log ("SortingArrays");
		sizeArray.Clear();
		for(int i = 0; i < cupsMade.Count; i++){
			int max = -1;
			int ind = -1;
			for(int j = 0; j < cupsMade.Count; j++){
				// Skips indexes already placed, so each index appears once.
				if(sizeArray.Contains(j)) continue;
				if(cupsMade[j] > max){
					max = cupsMade[j];
					ind = j;
				}
			}
			sizeArray.Add(ind);
		}
	}
	
}
