using UnityEngine;

/// <summary>
/// The main menu's "Stat Tracking" and "Standings" pages.
/// </summary>
public class HighScores : MonoBehaviour {

	private int curState;

	public void setState(int st){
		curState = st;
	}

	public void BeginHS(bool reset){
	}
}
