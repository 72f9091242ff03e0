/*
 * Draws one of two menu pages, chosen by calling setState before BeginHS. BeginHS hides the main
 * menu, loads both counts from PlayerPrefs and, on the standings page, starts a request to the
 * game server. OnGUI then draws every frame from the fields: clicking Make or Miss updates the
 * count and writes it back to PlayerPrefs at once, and standings show a loading image until the
 * request ends. The back button returns to the main menu and disables this component, which stops
 * its drawing.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The main menu's "Stat Tracking" page (state 0): Make and Miss count the player's shots at a real
/// table, kept in PlayerPrefs; and its "Standings" page (state 6): the league table from the game
/// server's get_standings.
/// </summary>
public class HighScores : MonoBehaviour {
	public const int STATE_STATS = 0;
	public const int STATE_STANDINGS = 6;

	/// <summary>
	/// Found with GetComponent, so this component must share the GameManager's object.
	/// </summary>
	private GameManager gm;
	private int curState;
	/// <summary>
	/// In-memory copies of the PlayerPrefs counts, loaded in BeginHS and saved on each click.
	/// </summary>
	private int made, missed;
	private bool loading = false;
	private string standingsError;
	//name, points
	private string[] standings = new string[0];

	void Awake () {
		gm = GetComponent<GameManager>();
	}

	public void setState(int st){
		curState = st;
	}

	/// <summary>
	/// Hides the main menu and loads the page's data; reset starts the counts at zero.
	/// </summary>
	public void BeginHS(bool reset){
		gm.NullMenu();
		// Zeroing comes before the reads, so they see 0.
		if(reset){
			PlayerPrefs.SetInt("Shots Made", 0);
			PlayerPrefs.SetInt("Shots Missed", 0);
		}
		// PlayerPrefs.GetInt gives 0 for a key that was never set.
		made = PlayerPrefs.GetInt("Shots Made");
		missed = PlayerPrefs.GetInt("Shots Missed");
		if(curState == STATE_STANDINGS){
			StartCoroutine(GetStandings());
		}
	}

	/// <summary>
	/// A failed request keeps the last standings and stores the error, which OnGUI shows in their
	/// place.
	/// </summary>
	private IEnumerator GetStandings(){
		loading = true;
		WWWForm form = new WWWForm();
		form.AddField("method", "get_standings");
		WWW w = new WWW(gm.url, form);
		yield return w;
		// On success w.error is null, which clears the message left by an earlier failure.
		standingsError = w.error;
		if(w.error == null){
			// An empty answer splits into a single empty string, which draws no rows.
			standings = w.text.Split('\t');
		}
		loading = false;
	}

	void OnGUI(){
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), gm.textures[0]);
		GUI.DrawTexture(new Rect(Screen.width * 0.07f, 0, Screen.width * 0.86f, Screen.height / 4.5f), gm.textures[1]);

		if(curState == STATE_STATS){
			GUI.Label(new Rect(Screen.width * 0.08f, Screen.height * 0.26f, Screen.width * 0.4f, Screen.height * 0.05f), "Stat Tracking", gm.gs_title);
			GUI.Label(new Rect(Screen.width * 0.08f, Screen.height * 0.36f, Screen.width * 0.4f, Screen.height * 0.05f), "Made: " + made, gm.gs_leftalign);
			GUI.Label(new Rect(Screen.width * 0.08f, Screen.height * 0.43f, Screen.width * 0.4f, Screen.height * 0.05f), "Missed: " + missed, gm.gs_leftalign);
			// Integer division truncates: 2 made and 1 missed gives 200 / 3 = 66%; with no shots
			// the division is skipped and 0% is shown.
			GUI.Label(new Rect(Screen.width * 0.08f, Screen.height * 0.5f, Screen.width * 0.4f, Screen.height * 0.05f), "Percentage: " + ((made + missed == 0) ? 0 : made * 100 / (made + missed)) + "%", gm.gs_leftalign);
			if(GUI.Button(new Rect(Screen.width * 0.55f, Screen.height * 0.34f, Screen.width * 0.35f, Screen.height * 0.1f), "Make", gm.make_button)){
				made++;
				PlayerPrefs.SetInt("Shots Made", made);
			}
			if(GUI.Button(new Rect(Screen.width * 0.55f, Screen.height * 0.48f, Screen.width * 0.35f, Screen.height * 0.1f), "Miss", gm.miss_button)){
				missed++;
				PlayerPrefs.SetInt("Shots Missed", missed);
			}
		}else if(curState == STATE_STANDINGS){
			GUI.Label(new Rect(Screen.width * 0.08f, Screen.height * 0.26f, Screen.width * 0.4f, Screen.height * 0.05f), "Standings", gm.gs_title);
			if(loading){
				gm.ShowLoadingTexture(Screen.width * 0.5f - Screen.height * 0.15f, Screen.height * 0.4f, Screen.height * 0.3f, Screen.height * 0.3f, ScaleMode.StretchToFill);
			}else if(standingsError != null){
				GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * 0.4f, Screen.width * 0.8f, Screen.height * 0.05f), "The standings could not be loaded: " + standingsError, gm.gs_center_smaller);
			}else{
				// A row needs both fields, so a trailing name without points is dropped: 5 fields
				// give 2 rows.
				for(int i = 0; i * 2 + 1 < standings.Length; i++){
					GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * (0.35f + 0.05f * i), Screen.width * 0.6f, Screen.height * 0.05f), (i + 1) + ". " + standings[i * 2], gm.gs_leftalign);
					GUI.Label(new Rect(Screen.width * 0.7f, Screen.height * (0.35f + 0.05f * i), Screen.width * 0.2f, Screen.height * 0.05f), standings[i * 2 + 1], gm.gs_main);
				}
			}
		}

		if(GUI.Button(new Rect(Screen.width * 0.02f, Screen.height * 0.88f - gm.GUIShift, Screen.height * 0.1f, Screen.height * 0.1f), string.Empty, gm.back_button)){
			gm.MainMenu();
			// curState is left as it was, so the next BeginHS opens the same page unless setState
			// changes it.
			enabled = false;
		}
	}
}
