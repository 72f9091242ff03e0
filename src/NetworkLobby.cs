using UnityEngine;
using System.Collections;

/// <summary>
/// Turn-based online games with Facebook friends.
/// </summary>
public class NetworkLobby : MonoBehaviour {

	public int currentState;
	public int currentFriendPos;
	public LANVITORPlayer[] playerList;
	public string asyncGameVars;

	public IEnumerator GetGames(){
		yield break;
	}

	public IEnumerator downloadGame(string id){
		yield break;
	}

	public IEnumerator uploadGame(string gameid, int ruleSet, string fbid, string name, int rebuttal, int otNum, string cups, int ended, int pl2CupsLast, int pl1CupsLast){
		yield break;
	}

	public void EndGame(){
	}
}
