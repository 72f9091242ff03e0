/*
 * Runs the whole menu front end with Unity's immediate-mode GUI. A single integer, menuPhase,
 * picks which screen OnGUI draws on each pass, and button handlers move between screens by
 * assigning it. Start keeps one GameManager alive across scene loads, scales fonts to the screen,
 * wires up sibling components and begins Facebook sign-in or device registration. Coroutines post
 * forms to the game server and split the tab-separated replies into flat string arrays. OnGUI
 * reads these as fixed-width records of eight fields for messages and seven for venues. Facebook
 * callbacks fill myPlayer1's identity, friends and picture, and Update re-polls messages and games
 * every fifteen seconds while a menu is showing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SimpleJSON;

public class GameManager : MonoBehaviour {
	/// <summary>
	/// Screen ids held in menuPhase. The shared background and header are drawn only for ids of
	/// MENUPHASE_LOGIN (0) or higher, so the negative ids hide them. NULL_BEGIN is turned back into
	/// LOGIN by OnLevelWasLoaded. NULL hands the screen over to other components and stops Update's
	/// polling. NOTIFICATIONS draws its own full-screen box.
	/// </summary>
	public const int MENUPHASE_NULL_BEGIN = -2;
	public const int MENUPHASE_NULL = -1;
	public const int MENUPHASE_LOGIN = 0;
	public const int MENUPHASE_MAINMENU = 1;
	public const int MENUPHASE_QUICKPLAY = 2;
	public const int MENUPHASE_TOURNAMENTMENU = 3;
	public const int MENUPHASE_OPTIONS = 4;
	public const int MENUPHASE_LOADING = 5;

	public const int MENUPHASE_MULTIPLAYER = 10;
	public const int MENUPHASE_NOTIFICATIONS = -20;

	public const int MENUPHASE_LEVELSELECT = 31;
	public const int MENUPHASE_TABLESELECT = 69;
	public const int MENUPHASE_MESSAGES = 81;
	public const int MENUPHASE_MESSAGE = 82;

	public const int MENUPHASE_CREDITS = 14;
	public const int MENUPHASE_CHECKIN = 18;
	public const int MENUPHASE_CHECKIN_SUCCESS = 19;

	/// <summary>
	/// The seven schedule ids are consecutive, so menuPhase - MENUPHASE_SCHEDULE_S gives a day
	/// offset from 0 (Sunday) to 6 (Saturday) in DayOfWeek order. The arrows step and wrap with ++
	/// and --, and the day name and venue filter both come from this offset. For example, Wednesday
	/// is 43, and 43 - 40 = 3 indexes "Wednesday".
	/// </summary>
	public const int MENUPHASE_SCHEDULE_S = 40;
	public const int MENUPHASE_SCHEDULE_M = 41;
	public const int MENUPHASE_SCHEDULE_T = 42;
	public const int MENUPHASE_SCHEDULE_W = 43;
	public const int MENUPHASE_SCHEDULE_TH = 44;
	public const int MENUPHASE_SCHEDULE_F = 45;
	public const int MENUPHASE_SCHEDULE_SA = 46;

	/// <summary>
	/// Tutorial pages are consecutive so that Continue can advance with menuPhase++ until
	/// MENUPHASE_TUT_6, whose Continue returns to the main menu.
	/// </summary>
	public const int MENUPHASE_TUT_0 = 50;
	public const int MENUPHASE_TUT_1 = 51;
	public const int MENUPHASE_TUT_2 = 52;
	public const int MENUPHASE_TUT_3 = 53;
	public const int MENUPHASE_TUT_4 = 54;
	public const int MENUPHASE_TUT_5 = 55;
	public const int MENUPHASE_TUT_6 = 56;

	public bool debugMode = false;
	private string debugTxt = string.Empty;
	/// <summary>
	/// Font sizes for these styles are recomputed in Start from the screen diagonal, so any size
	/// set in the inspector is overwritten.
	/// </summary>
	public GUIStyle gs_main, gs_main_large,gs_title,gs_leftalign,gs_leftalign_red,gs_leftalign_wordwrap,gs_center_smaller, gs_White_Center, gs_White_Center_sm, gs_Red_Center, gs_Red_Center_sm, gs_arial_white, gs_arial_black, gs_stamp_large, gs_stamp_small;
	public GUIStyle back_button, miss_button, make_button, gray_button, R_arrow_button, L_arrow_button;
	public AdManager adManager;
	/// <summary>
	/// Pixels subtracted from the y position of the bottom-row controls. Start sets it to a tenth
	/// of the screen height when ADS_ON is set, which lifts those controls clear of the bottom
	/// strip.
	/// </summary>
	public int GUIShift = 0;

	private string titleStr = string.Empty;
	private string message = string.Empty;
	public int menuPhase = MENUPHASE_LOGIN;

	/// <summary>
	/// True once this instance has survived Start's single-instance check. When it is already true,
	/// the tag search is skipped entirely.
	/// </summary>
	public bool origGM = false;
	/// <summary>
	/// Game-mode flags read by other components. The Single Player, Play Local, Play Online and
	/// message play handlers set all four together, while AsyncGameSetup changes only playOnline.
	/// </summary>
	public bool playVsAI = true;
	public bool playOnline = false;
	public bool playLocalMP = false;
	public bool teamsOfOne = false;

	//only exist until load into main
	public Texture2D[] textures;
	/// <summary>
	/// myPlayer1 holds the local player's names and Facebook identity. myPlayer2 is the opponent:
	/// its AI difficulty follows the Options screen, and AsyncGameSetup fills in its id and name.
	/// </summary>
	public LANVITORPlayer myPlayer1, myPlayer2;
	public NetworkLobby nl;
	/// <summary>
	/// One thumbnail slot per message record, allocated empty by GetMessages at msgs.Length / 8.
	/// The message list fills null slots lazily through GetImage. Its length is also used as the
	/// message count when bounding the list and the open-message screen.
	/// </summary>
	public Texture2D[] msg_imgs;
	/// <summary>
	/// True while Facebook init or login is pending. While it is set, the login screen shows a
	/// spinner instead of the connect panel, and it adds a Cancel button once loginTime reaches ten
	/// seconds.
	/// </summary>
	public bool FBLoggingin = false;

	/// <summary>
	/// Tab-split server reply in which message n occupies entries n*8 to n*8+7. Fields read here
	/// are: +0 title, +1 body, +2 the value saved as Message_Date when the message is read, +3 game
	/// id or link, +4 image URL or the LANVITOR_GAME marker, +5 address, +6 event date, and +7 "1"
	/// while unread.
	/// </summary>
	public string[] msgs = new string[1];
	private string ta = "Message Text";
	private string inputtedPlayerName;

	private ECPNManager ecpnManager;
	private TouchScreenKeyboard keyboard;

	private Texture lastResponseTexture;
	private string lastResponse;

	/// <summary>
	/// Time.time at which the last GetMessages finished. Update starts the next poll once fifteen
	/// seconds have passed since then.
	/// </summary>
	private float getMessagesTime;
	public SoundManager soundManager;
	public HighScores hs;
	/// <summary>
	/// Server endpoint for both form posts in this class. The "method" field chooses get_msgs or
	/// get_locations.
	/// </summary>
	public string url = "http://203.0.113.10/gameserver/bpagame.php";
	private bool showMessages = false;
	private bool showMessage = false;
	/// <summary>
	/// currentMessage is the message index shown on MENUPHASE_MESSAGE. messageScroller is the index
	/// of the message in the top row of the list.
	/// </summary>
	private int currentMessage = 0;
	private int messageScroller = 0;

	public bool soundOn = true;
	private int notify_on = 1;
	public bool ADS_ON = true;
	public Texture2D[] loadingTextures;
	public List<Texture2D> barLogos, tableDesign;

	/// <summary>
	/// Venue data held in parallel lists indexed by currentBar. The arrows wrap on barLogos.Count,
	/// while barNames, barPageIDs and address are read at that same index, so each must hold at
	/// least as many entries as barLogos.
	/// </summary>
	public List<string> barNames, barPageIDs;
	public int currentBar =0, currentTable = 0;
	public List<Material> SkyboxTextures;
	public List<Material> TableSkin;
	public List<string> address;

	/// <summary>
	/// Tab-split venue schedule from GetLocations, seven entries per venue. The fields are: +0
	/// first display line, +1 address text used for the map search, +2 phone text, +3 image URL, +4
	/// day offset as text, +5 website, and +6 the hour shown before "PM". locationsTxt holds the
	/// downloaded images in the same venue order.
	/// </summary>
	public List<string> locations;
	public List<Texture2D> locationsTxt;
	public List<string> ruleSets;
	/// <summary>
	/// currentRuleSet is 0 or 1, chosen by the two buttons on the venue screen. difficulty cycles
	/// from 0 to 2 on the Options screen.
	/// </summary>
	public int currentRuleSet = 0, difficulty = 0;

	public TournamentManager tm;
	/// <summary>
	/// Status text that the user edits on the check-in screen and that CallFBCheckIn posts as the
	/// message field.
	/// </summary>
	private string checkInMessage = "Beer Pong with Beer Velridex Anonymous";
	public bool cameraSway = true;


	/// <summary>
	/// Parameters for the Facebook feed dialog opened by CallFBFeed.
	/// </summary>
	public string FeedToId = "";
	private string FeedLink = "fb://YOUR_FEED_LINK_ID";
	private string FeedLinkName = "";
	private string FeedLinkCaption = "";
	private string FeedLinkDescription = "";
	public string FeedPicture = "";
	public string FeedMediaSource = "";
	public string FeedActionName = "";
	public string FeedActionLink = "";
	public string FeedReference = "";
	public bool IncludeFeedProperties = true;
	
	private Dictionary<string, string[]> FeedProperties = new Dictionary<string, string[]> ();

	/// <summary>
	/// showNewMessageIcon is set by GetMessages when the first record is unread, and recomputed
	/// over all records by IsNewMessageLeft. loginTime accumulates frame time while a login is
	/// pending. isCheckingIn hides the Check In button until Callback runs. gettingMsgs is true
	/// while a message request is in flight.
	/// </summary>
	private bool showNewMessageIcon = false;
	private float loginTime = 0;
	private bool isCheckingIn = false;
	private bool showFailureMsg = false;
	private bool gettingMsgs = false;

	/// <summary>
	/// Unity calls this after a scene finishes loading. Returning to the menu scene in the
	/// NULL_BEGIN state reopens the login screen, which forwards straight to the main menu when a
	/// session exists, and then refreshes messages.
	/// </summary>
	void OnLevelWasLoaded(){
		if (Application.loadedLevelName == "menu" && menuPhase == MENUPHASE_NULL_BEGIN) {
			menuPhase = MENUPHASE_LOGIN;
			StartCoroutine (GetMessages ());
		}
	}

	// Use this for initialization
	void Start () {
		// Each scene can hold its own GameManager. The first one to run Start finds only itself
		// among objects tagged GameManager, so it is kept across scene loads. A later copy finds
		// two and destroys itself.
		if (origGM != true) {
			SetDebugTxt ("GM search");
			GameObject[] gms = GameObject.FindGameObjectsWithTag ("GameManager");

			if (gms.Length == 1) {
				DontDestroyOnLoad (this.gameObject);
				origGM = true;
				SetDebugTxt ("NewGM");
			} else {
				SetDebugTxt ("delGM");
				Destroy (this.gameObject);
			}
		}

		// The gameplay scene hides the menu, and MENUPHASE_NULL also stops Update from polling the
		// server.
		if (Application.loadedLevelName == "main") {
			menuPhase = MENUPHASE_NULL;
		}

		if (ADS_ON == true) {
			GUIShift = (int)(Screen.height*0.1f);
		}

		// Font sizes scale with the screen diagonal in pixels. For example, 1920x1080 gives h =
		// 2202, so gs_main becomes 2202/26 = 84 and gs_arial_black becomes 2202/60 = 36 with
		// integer division.
		int h = (int)Mathf.Sqrt(Mathf.Pow(Screen.height,2) + Mathf.Pow(Screen.width,2));
		gs_main.fontSize = h/26;
		gs_main_large.fontSize = h/20;
		gs_title.fontSize = h/18;
		gs_leftalign.fontSize = h/26;
		gs_leftalign_red.fontSize = h/26;
		gs_leftalign_wordwrap.fontSize = h/26;
		gs_center_smaller.fontSize = h/28;
		gs_White_Center.fontSize = h/18;
		gs_White_Center_sm.fontSize = h/22;
		gs_Red_Center.fontSize = h/26;
		gs_Red_Center_sm.fontSize = h/28;
		gs_arial_white.fontSize = h/50;
		gs_arial_black.fontSize = h/60;

		gs_stamp_large.fontSize = h/18;
		gs_stamp_small.fontSize = h/36;

		// Most of these collaborators are components on this same GameObject, while ECPNManager is
		// searched for anywhere in the scene. Later code calls them directly, so each must be
		// present.
		adManager = GetComponent<AdManager> ();
		nl = GetComponent<NetworkLobby> ();
		soundManager = GetComponent<SoundManager> ();
		hs = GetComponent<HighScores> ();
		ecpnManager = FindObjectOfType(typeof(ECPNManager)) as ECPNManager;
		tm = GetComponent<TournamentManager> ();

		// The saved name picks the local display names, falling back to "Player One" when the
		// PlayerPrefs key is unset and reads as empty. plNameFull is read from the same key below,
		// with the same fallback.
		myPlayer1.plName = PlayerPrefs.GetString("Player Name");
		if (myPlayer1.plName == string.Empty) {
			myPlayer1.SetAllNames ("Player One");
		} else {
			myPlayer1.SetAllNames(myPlayer1.plName);
		}
		myPlayer2.SetAllNames ("Player Two");

		// With AutoSignIn saved as 1, which the Facebook button sets, SDK init runs SetInit, which
		// resumes a session or starts a login. Otherwise the device is registered for
		// notifications under myPlayer1's current id.
		if (FB.IsLoggedIn != true) {
			if ( PlayerPrefs.GetInt("AutoSignIn") == 1) {
				FBLoggingin = true;
				FB.Init(SetInit, OnHideUnity);
			} else {
				ecpnManager.RequestDeviceToken(myPlayer1.GetFBID());
			}
		}

		myPlayer1.plNameFull = PlayerPrefs.GetString("Player Name");
		if (myPlayer1.plNameFull == string.Empty) {
			myPlayer1.plNameFull = "Player One";
		}

		// Both schedule lists are recreated before GetLocations appends to them, so the schedule
		// screen lists no venues until the server answers.
		locations = new List<string> ();
		locationsTxt = new List<Texture2D> ();
		StartCoroutine(GetMessages ());
		StartCoroutine (GetLocations ());
		// Sway is stored as 1 or 0 under the key "SwayCmera". An unset key reads 0, so sway starts
		// off on first launch whatever the field's default.
		cameraSway = PlayerPrefs.GetInt ("SwayCmera") == 1;
	}

	/// <summary>
	/// Polls for messages and lobby games while a menu is visible. The gettingMsgs check stops a
	/// second request from starting while one is in flight. Because getMessagesTime is set only
	/// when GetMessages finishes, a slow reply pushes the next poll back instead of stacking
	/// requests.
	/// </summary>
	void Update(){
		if (menuPhase != MENUPHASE_NULL) {
			if (gettingMsgs == false) {
				if (getMessagesTime + 15.0f <= Time.time) {
					StartCoroutine (GetMessages ());
					StartCoroutine (nl.GetGames ());
				}
			}
		}
	}

	/// <summary>
	/// Posts the editable status to the user's feed, with the selected venue's page id as the
	/// place. Callback receives the result, clears isCheckingIn and, on success, opens the check-in
	/// success screen.
	/// </summary>
	private void CallFBCheckIn(){
		SetDebugTxt ("Checking In");
		WWWForm wwwf = new WWWForm();

		wwwf.AddField ("message", checkInMessage);
		wwwf.AddField ("place", barPageIDs[currentBar]);
		
		FB.API ("/me/feed", Facebook.HttpMethod.POST, Callback, wwwf);
	}

	/// <summary>
	/// Opens the Facebook feed dialog with the Feed* fields and no extra properties. Its result
	/// goes through the same Callback as check-in, so a success here also switches to the check-in
	/// success screen.
	/// </summary>
	private void CallFBFeed(){
		Dictionary<string, string[]> feedProperties = null;

		FB.Feed(
			this.myPlayer1.GetFBID(), FeedLink, FeedLinkName,
			FeedLinkCaption, FeedLinkDescription, FeedPicture,
			FeedMediaSource, FeedActionName, FeedActionLink, FeedReference,
			feedProperties, Callback
			);
	}

	/// <summary>
	/// Shared result handler. An error shows the retry message on the check-in screen, and success
	/// moves to MENUPHASE_CHECKIN_SUCCESS. In both cases isCheckingIn is cleared so the Check In
	/// button comes back.
	/// </summary>
	private void Callback (FBResult result) 
	{
		if (string.IsNullOrEmpty (result.Error) == false) {
			Debug.Log ("Check in Error Response:\n" + result.Error + " " + result.Text + " " + result.ToString());
			showFailureMsg = true;
		} else {
			Debug.Log ("Cehck in Success Response:\n" + result.Error + " " + result.Text + " " + result.ToString());
			showFailureMsg = false;
			menuPhase = MENUPHASE_CHECKIN_SUCCESS;
		}

		isCheckingIn = false;
	}

	/// <summary>
	/// Unity can call OnGUI several times per frame, so all screen state lives in fields, and a
	/// button's if-block runs only on the event that clicked it. Controls drawn later appear on
	/// top, which is why each image button's text label is drawn after its empty-text button.
	/// </summary>
	void OnGUI(){
		//Logo
		if (menuPhase >= MENUPHASE_LOGIN) {
			// Full-screen background and header for every non-negative phase. The invisible button
			// over the right side of the header opens the league web page.
			GUI.DrawTexture (new Rect (0f, 0f, Screen.width, Screen.height), textures [0]);
			GUI.DrawTexture (new Rect (Screen.width * 0.07f, 0, Screen.width * 0.86f, Screen.height / 4.5f), textures [1]);

			if (GUI.Button (new Rect (Screen.width * 0.6f, 0, Screen.width * 0.4f, Screen.height / 4.5f), string.Empty, gs_main)) {
				OpenWebPage ("http://www.pongleague.example");
			}

			// The message icon appears only on the main menu, once a reply has put text in
			// msgs[0]. textures[16] marks unread messages and textures[3] is the plain icon. Its
			// clickable area is the invisible button drawn in the main-menu case.
			if (menuPhase == MENUPHASE_MAINMENU && msgs.Count() >= 0 && msgs[0] != string.Empty) {
				if(showNewMessageIcon == true){
					GUI.DrawTexture (new Rect (Screen.width * 0.8f, Screen.height * 0.3f, Screen.width * 0.1f, Screen.width * 0.1f), textures [16],ScaleMode.StretchToFill); //NEW
				}else{
					GUI.DrawTexture (new Rect (Screen.width * 0.8f, Screen.height * 0.3f, Screen.width * 0.1f, Screen.width * 0.1f), textures [3],ScaleMode.StretchToFill); //Messages
				}
			}

			// While signed in, the main menu greets the player by first name. The profile picture
			// stays null until MyPictureCallback stores it, and until then a placeholder is drawn
			// further right.
			if (FB.IsLoggedIn == true && menuPhase == MENUPHASE_MAINMENU) {
				//sign in
				if (myPlayer1.plName != null) {
					GUI.Label (new Rect (Screen.width * 0.17f, Screen.height * 0.24f, Screen.width * 0.3f, Screen.height * 0.05f), "Welcome, " + myPlayer1.plName, gs_leftalign);
				}
				if (myPlayer1.profilePicFB != null) {
					GUI.DrawTexture (new Rect (Screen.width * (0.08f), Screen.height * 0.23f, Screen.width * (0.08f), Screen.width * (0.08f)), myPlayer1.profilePicFB);
				} else {
					GUI.DrawTexture (new Rect (Screen.width * (0.5f), Screen.height * 0.23f, Screen.width * (0.1f), Screen.width * (0.1f)), textures [6], ScaleMode.ScaleToFit);
				}
			}
		}

//Debug
		if(debugMode){
			GUI.TextArea (new Rect(Screen.width*0.62f, Screen.height*0.5f, Screen.width*0.3f, Screen.height*0.2f), debugTxt);
		}

//Select Menu Phase
		switch (menuPhase) {
			case MENUPHASE_LOADING:
				//draw images, show buttons
				ShowLoadingTexture(Screen.width*0.5f-Screen.height*0.15f, Screen.height*0.4f, Screen.height*0.3f, Screen.height*0.3f, ScaleMode.StretchToFill);
				GUI.Label (new Rect (Screen.width * 0.35f, Screen.height * 0.3f, Screen.width * 0.3f, Screen.height * 0.05f), "Loading...", gs_title);
				break;

			case MENUPHASE_CHECKIN:
				GUI.DrawTexture (new Rect (Screen.width * 0.2f, Screen.height * 0.29f, Screen.width * 0.6f, Screen.height * 0.24f), textures [18]);
				GUI.Label (new Rect (Screen.width * 0.205f, Screen.height * 0.24f, Screen.width * 0.4f, Screen.height * 0.05f), "Select Venue", gs_leftalign);
				
				// The arrows wrap currentBar across barLogos: left from 0 goes to Count-1, and
				// right from the last goes to 0. With three venues, repeated left presses give 0,
				// 2, 1, 0.
				if (GUI.Button (new Rect (Screen.width * 0.2f, Screen.height * 0.37f, Screen.width * 0.08f, Screen.width * 0.08f), string.Empty, L_arrow_button)) {
					currentBar--;
					if (currentBar < 0) {
						currentBar = barLogos.Count-1;
					}
				}
				GUI.DrawTexture (new Rect (Screen.width * 0.32f, Screen.height * 0.3f, Screen.width * 0.35f, Screen.height * 0.2f), barLogos [currentBar],ScaleMode.ScaleToFit);
				GUI.Label (new Rect (Screen.width * 0.22f, Screen.height * 0.41f, Screen.width * 0.55f, Screen.height * 0.2f), address [currentBar], gs_arial_black);
				
				if (GUI.Button (new Rect (Screen.width * 0.72f, Screen.height * 0.37f, Screen.width * 0.08f, Screen.width * 0.08f), string.Empty, R_arrow_button)) {
					currentBar++;
					if (currentBar > barLogos.Count-1) {
						currentBar = 0;
					}
				}

				if (showFailureMsg == true) {
					GUI.Label (new Rect (Screen.width * 0.1f, Screen.height * 0.85f-GUIShift, Screen.width * 0.8f, Screen.height * 0.05f), "An error occured. Please try again.", gs_center_smaller);
				}

				//checkInMessage 
				GUI.Label (new Rect (Screen.width * 0.1f, Screen.height * 0.47f, Screen.width * 0.35f, Screen.height * 0.2f), "Your Status:", gs_leftalign);
				GUI.Label (new Rect (Screen.width * 0.15f, Screen.height * 0.5f, Screen.width * 0.35f, Screen.height * 0.2f), "Touch to edit:", gs_arial_black);
				checkInMessage = GUI.TextField(new Rect(Screen.width*0.1f, Screen.height*0.6f, Screen.width*0.8f, Screen.height*0.1f), checkInMessage, gs_center_smaller);

				// isCheckingIn is set before the request so a second tap cannot post twice. A
				// spinner replaces the button until Callback clears the flag.
				if (isCheckingIn == false) {
					if (GUI.Button (new Rect (Screen.width * 0.3f, Screen.height * 0.9f-GUIShift, Screen.width * 0.4f, Screen.height * 0.1f), string.Empty, gray_button)) {
						try {
							isCheckingIn = true;
							CallFBCheckIn ();
							SetDebugTxt ("Feed dialog called");
						} catch (Exception e) {
							Debug.Log (e.Message);
						}
					}
					GUI.Label (new Rect (Screen.width * 0.3f, Screen.height * 0.9f-GUIShift, Screen.width * 0.4f, Screen.height * 0.1f), "Check In", gs_White_Center);
				}else{
					ShowLoadingTexture(Screen.width * 0.3f, Screen.height * 0.8f-GUIShift, Screen.width * 0.4f, Screen.height * 0.1f, ScaleMode.ScaleToFit);
				}
				
				if (GUI.Button (new Rect (Screen.width * 0.02f, Screen.height * 0.88f-GUIShift, Screen.height * 0.1f, Screen.height * 0.1f), string.Empty, back_button)) {
					menuPhase = MENUPHASE_MAINMENU;
				}
				break;
			case MENUPHASE_CHECKIN_SUCCESS:
				if (myPlayer1.profilePicFB != null) {
					GUI.DrawTexture (new Rect (Screen.width * 0.4f, Screen.height * 0.24f, Screen.width * 0.2f, Screen.width * 0.2f), myPlayer1.profilePicFB);
				}
				// Shows the name of the venue chosen on the check-in screen, read from barNames at
				// the same currentBar index.
				GUI.Label (new Rect (Screen.width * 0.1f, Screen.height * 0.35f, Screen.width * 0.8f, Screen.height * 0.4f), "You have successfully signed into \n"+barNames[currentBar]+".\n\nPlease show this screen to your host tonght\n in order to earn 1 extra point!", gs_main);
				
				if (GUI.Button (new Rect (Screen.width * 0.3f, Screen.height * 0.8f, Screen.width * 0.4f, Screen.height * 0.1f), string.Empty, gray_button)) {
					menuPhase = MENUPHASE_MAINMENU;
				}
				GUI.Label (new Rect (Screen.width * 0.3f, Screen.height * 0.8f, Screen.width * 0.4f, Screen.height * 0.1f), "Continue", gs_White_Center);
				break;

			case MENUPHASE_TUT_0:
			case MENUPHASE_TUT_1:
			case MENUPHASE_TUT_2:
			case MENUPHASE_TUT_3:
			case MENUPHASE_TUT_4:
			case MENUPHASE_TUT_5:
			case MENUPHASE_TUT_6:
				GUI.DrawTexture (new Rect (Screen.width * 0.1f, Screen.height * 0.2f, Screen.width * 0.8f, Screen.height * 0.6f), textures [15]);
				// Every tutorial page shares this background and text, with the page's menuPhase
				// value printed inside it.
				GUI.Label (new Rect (Screen.width * 0.1f, Screen.height * 0.35f, Screen.width * 0.8f, Screen.height * 0.4f), "INFO INFO INFO\n" + menuPhase + "INFO INFO INFO\nINFO INFO INFO\nINFO INFO INFO\nINFO INFO INFO\n", gs_main);
				if (GUI.Button (new Rect (Screen.width * 0.3f, Screen.height * 0.8f, Screen.width * 0.4f, Screen.height * 0.1f), string.Empty, gray_button)) {
					if (menuPhase == MENUPHASE_TUT_6) {
						menuPhase = MENUPHASE_MAINMENU;
					} else {
						menuPhase++;
					}
				}
				GUI.Label (new Rect (Screen.width * 0.3f, Screen.height * 0.8f, Screen.width * 0.4f, Screen.height * 0.1f), "Continue", gs_White_Center);
				break;
				
			// The login screen has three states. An existing session forwards to the main menu on
			// the next draw. A pending login shows the spinner and adds frame time to loginTime,
			// offering Cancel from ten seconds on. Otherwise the connect panel is shown. loginTime
			// is reset only by CallFBLogin.
			case MENUPHASE_LOGIN:
				//logged in
				if (FB.IsLoggedIn == true) {
					menuPhase = MENUPHASE_MAINMENU;
					FBLoggingin = false;
				} else if (FBLoggingin == true) {
					ShowLoadingTexture(Screen.width*0.5f-Screen.height*0.15f, Screen.height*0.4f, Screen.height*0.3f, Screen.height*0.3f, ScaleMode.StretchToFill);
					loginTime += Time.deltaTime;

					if(loginTime >= 10.0f){
						if (GUI.Button (new Rect (Screen.width * 0.35f, Screen.height * 0.75f, Screen.width * 0.3f, Screen.height * 0.05f), "Cancel Login", gs_title)) {
							FBLoggingin = false;
							FB.Logout();
						}
					}

					GUI.Label (new Rect (Screen.width * 0.35f, Screen.height * 0.3f, Screen.width * 0.3f, Screen.height * 0.05f), "Loading...", gs_title);
				} else if (FB.IsLoggedIn == false) {
					GUI.DrawTexture(new Rect(Screen.width*0.1f, Screen.height*0.25f, Screen.width*0.8f, Screen.height*0.55f), textures[8]);
					GUI.Label(new Rect(Screen.width*0.3f, Screen.height*0.28f, Screen.width*0.4f, Screen.height*0.05f), "Connect to Play!", gs_White_Center);
					GUI.Label(new Rect(Screen.width*0.14f, Screen.height*0.34f, Screen.width*0.72f, Screen.height*0.05f), "Connect with Facebook to continue your current games, and start new games with your friends.", gs_arial_white);
					GUI.Label(new Rect(Screen.width*0.3f, Screen.height*0.54f, Screen.width*0.4f, Screen.height*0.05f), "Or", gs_White_Center);
					GUI.Label(new Rect(Screen.width*0.14f, Screen.height*0.72f, Screen.width*0.72f, Screen.height*0.05f), "*We will never post to Facebook on your behalf without your consent.", gs_arial_white);

					//Button 1 FB
					GUI.DrawTexture(new Rect(Screen.width*0.23f, Screen.height*0.42f, Screen.width*0.55f, Screen.height*0.08f), textures[9]);
					if (GUI.Button(new Rect(Screen.width*0.23f, Screen.height*0.42f, Screen.width*0.55f, Screen.height*0.08f), string.Empty, gs_main)) {
						// Saving AutoSignIn as 1 makes Start sign in by itself on later launches.
						// Signing out on the Options screen sets it back to 0.
						PlayerPrefs.SetInt("AutoSignIn", 1);
						FBLoggingin = true;
						FB.Init (SetInit, OnHideUnity);
					}			

					//Button 2 Local
					GUI.DrawTexture(new Rect(Screen.width*0.23f, Screen.height*0.63f, Screen.width*0.55f, Screen.height*0.08f), textures[10]);
					// Playing without Facebook goes straight to the main menu. Server requests
					// then use GetFBID's device-id fallback.
					if (GUI.Button(new Rect(Screen.width*0.23f, Screen.height*0.63f, Screen.width*0.55f, Screen.height*0.08f), string.Empty, gs_main)) {
						menuPhase = MENUPHASE_MAINMENU;
					}		
				}
				break;
			
			case MENUPHASE_MAINMENU:
				//messages btn
				if (GUI.Button (new Rect (Screen.width * 0.8f, Screen.height * 0.3f, Screen.width * 0.1f, Screen.width * 0.1f), string.Empty, gs_main)) {
					menuPhase = MENUPHASE_MESSAGES;
				}
				if (debugMode == true) {
					if(GUI.Button ( new Rect (Screen.width * 0.58f, Screen.height * 0.4f, Screen.width * 0.40f, Screen.height * 0.05f), "Tut Example", gs_main_large)){
						menuPhase = MENUPHASE_TUT_0;
					}
				}
				if (GUI.Button ( new Rect (Screen.width * 0.08f, Screen.height * 0.32f, Screen.width * 0.4f, Screen.height * 0.05f), "Quickplay", gs_main_large)) {
					menuPhase = MENUPHASE_QUICKPLAY;
				}
				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.4f, Screen.width * 0.4f, Screen.height * 0.05f), "Tournament Mode", gs_main_large)) {
					menuPhase = MENUPHASE_TOURNAMENTMENU;
				}
				// Stats and standings are handed to the HighScores component by enabling it and
				// setting its state. menuPhase is left as it is.
				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.48f, Screen.width * 0.4f, Screen.height * 0.05f), "Stat Tracking", gs_main_large)) {
					SetDebugTxt("Stat");
					hs.enabled = true;
					hs.setState(HighScores.STATE_STATS);
					hs.BeginHS(false);
				}
				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.56f, Screen.width * 0.4f, Screen.height * 0.05f), "Standings", gs_main_large)) {
					SetDebugTxt("Stat_standings");
					hs.enabled = true;
					hs.setState(HighScores.STATE_STANDINGS);
					hs.BeginHS(false);
				}
				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.64f, Screen.width * 0.4f, Screen.height * 0.05f), "Options", gs_main_large)) {
					menuPhase = MENUPHASE_OPTIONS;
				}
				// Opens the schedule on today's weekday from the device clock. Each DayOfWeek
				// value maps to the schedule id with the same offset.
				if (GUI.Button (new Rect (Screen.width * 0.58f, Screen.height * 0.64f, Screen.width * 0.40f, Screen.height * 0.05f), "LANVITOR Schedule", gs_main_large)) {
					DateTime d = System.DateTime.Now;
					if ((d.DayOfWeek) == DayOfWeek.Sunday) {
						menuPhase = MENUPHASE_SCHEDULE_S;
					} else if ((d.DayOfWeek) == DayOfWeek.Monday) {
						menuPhase = MENUPHASE_SCHEDULE_M;
					} else if ((d.DayOfWeek) == DayOfWeek.Tuesday) {
						menuPhase = MENUPHASE_SCHEDULE_T;
					} else if ((d.DayOfWeek) == DayOfWeek.Wednesday) {
						menuPhase = MENUPHASE_SCHEDULE_W;
					} else if ((d.DayOfWeek) == DayOfWeek.Thursday) {
						menuPhase = MENUPHASE_SCHEDULE_TH;
					} else if ((d.DayOfWeek) == DayOfWeek.Friday) {
						menuPhase = MENUPHASE_SCHEDULE_F;
					} else if ((d.DayOfWeek) == DayOfWeek.Saturday) {
						menuPhase = MENUPHASE_SCHEDULE_SA;
					}
				}
				
				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.64f, Screen.width * 0.4f, Screen.height * 0.05f), "Options", gs_main_large)) {
					menuPhase = MENUPHASE_OPTIONS;
				}
				if (debugMode == true) {
					if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.72f, Screen.width * 0.4f, Screen.height * 0.05f), "Credits", gs_main_large)) {
						menuPhase = MENUPHASE_CREDITS;
					}
					if (GUI.Button (new Rect (Screen.width * 0.22f, Screen.height * 0.76f, Screen.width * 0.4f, Screen.height * 0.05f), "FB Test", gs_leftalign)) {
						SetDebugTxt("FB");
						menuPhase = MENUPHASE_NULL;
						LoadLevel ("InteractiveConsole");
					}
					if (GUI.Button (new Rect (Screen.width * 0.22f, Screen.height * 0.84f, Screen.width * 0.4f, Screen.height * 0.05f), "Notification Test", gs_leftalign)) {
						menuPhase = MENUPHASE_NOTIFICATIONS;
					}
				}
//LANVITOR STUFF
				GUI.DrawTexture (new Rect (Screen.width * 0.05f, Screen.height * 0.9f-GUIShift, Screen.width * 0.4f, Screen.height * 0.08f), textures [28]);
				if (GUI.Button (new Rect (Screen.width * 0.05f, Screen.height * 0.9f-GUIShift, Screen.width * 0.4f, Screen.height * 0.08f), string.Empty, gs_main)) {
					OpenFacebookPage ("YOUR_FACEBOOK_PAGE_ID", "page");
				}
				// The check-in screen is reachable only in debugMode with an active Facebook
				// session.
				if (debugMode == true && FB.IsLoggedIn == true) {
					GUI.DrawTexture (new Rect (Screen.width * 0.55f, Screen.height * 0.9f-GUIShift, Screen.width * 0.4f, Screen.height * 0.08f), textures [27]);
					if (GUI.Button (new Rect (Screen.width * 0.55f, Screen.height * 0.9f-GUIShift, Screen.width * 0.4f, Screen.height * 0.08f), string.Empty, gs_main)) {
						menuPhase = MENUPHASE_CHECKIN;
					}
				}
				break;
				
			case MENUPHASE_QUICKPLAY:
				// Single player chooses AI mode, then leads through table select and venue select.
				// The Play! button on the venue screen loads the game scene.
				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.28f, Screen.width * 0.4f, Screen.height * 0.05f), "Single Player", gs_main_large)) {
					SetAIGame();
					menuPhase = MENUPHASE_TABLESELECT;
				}
				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.36f, Screen.width * 0.4f, Screen.height * 0.05f), "Multi Player", gs_main_large)) {
					menuPhase = MENUPHASE_MULTIPLAYER;
				}
				if (GUI.Button (new Rect (Screen.width * 0.02f, Screen.height * 0.88f-GUIShift, Screen.height * 0.1f, Screen.height * 0.1f), string.Empty, back_button)) {
					menuPhase = MENUPHASE_MAINMENU;
				}
				break;
				
			case MENUPHASE_TOURNAMENTMENU:
				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.28f, Screen.width * 0.43f, Screen.height * 0.05f), "New Tournament", gs_main_large)) {
					tm.NewTournament ();
					NullMenu ();
				}
				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.36f, Screen.width * 0.45f, Screen.height * 0.05f), "Saved Tournament", gs_main_large)) {
					tm.LoadTournament ();
					NullMenu ();
				}
				if (GUI.Button (new Rect (Screen.width * 0.02f, Screen.height * 0.88f-GUIShift, Screen.height * 0.1f, Screen.height * 0.1f), string.Empty, back_button)) {
					menuPhase = MENUPHASE_MAINMENU;
				}
				break;
				
			case MENUPHASE_MULTIPLAYER:
				// Local multiplayer continues to venue select. Online passes "menu" to
				// LoadNetLobby, which hides this GUI so NetworkLobby takes over the screen.
				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.28f, Screen.width * 0.35f, Screen.height * 0.05f), "Play Local", gs_main_large)) {
					playVsAI = false;
					playOnline = false;
					playLocalMP = true;
					teamsOfOne = true;
					menuPhase = MENUPHASE_LEVELSELECT;
				}
				
				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.36f, Screen.width * 0.35f, Screen.height * 0.05f), "Play Online", gs_main_large)) {
					playVsAI = false;
					playOnline = true;
					playLocalMP = false;
					teamsOfOne = true;
					LoadNetLobby ("menu");
				}
				if (GUI.Button (new Rect (Screen.width * 0.02f, Screen.height * 0.88f-GUIShift, Screen.height * 0.1f, Screen.height * 0.1f), string.Empty, back_button)) {
					menuPhase = MENUPHASE_QUICKPLAY;
				}
				break;
				
			case MENUPHASE_OPTIONS:
				if (!FB.IsLoggedIn){
					if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.28f, Screen.width * 0.30f, Screen.height * 0.05f), "Sign into Facebook", gs_main_large)) {
						menuPhase = MENUPHASE_LOGIN;
					}
				}else{
					if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.28f, Screen.width * 0.40f, Screen.height * 0.05f), "Sign out of Facebook", gs_main_large)) {
						// Signing out clears the Facebook identity and friend list and turns auto
						// sign-in off. plName takes the full name, while plNameFull is emptied, so
						// the Player Name field below starts blank.
						PlayerPrefs.SetInt("AutoSignIn", 0);
						FB.Logout ();
						myPlayer1.FBID = string.Empty;
						myPlayer1.plName = myPlayer1.plNameFull;
						myPlayer1.plNameFull = string.Empty;
						myPlayer1.profileNameFB = string.Empty;
						myPlayer1.profileNameFBFull = string.Empty;
						myPlayer1.FBPicURL = string.Empty;
						myPlayer1.FbFriends = new List<FbFriend>{};
					}
				}

				// Sound is muted or restored through the volume of soundManager's audio source.
				// The setting is not saved between launches.
				if (soundOn) {
					if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.36f, Screen.width * 0.40f, Screen.height * 0.05f), "Sound is On", gs_main_large)) {
						soundOn = !soundOn;
						soundManager.audio.volume = 0.0f;
					}
				} else {
					if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.36f, Screen.width * 0.40f, Screen.height * 0.05f), "Sound is Off", gs_main_large)) {
						soundOn = !soundOn;
						soundManager.audio.volume = 1.0f;
					}
				}

				// Difficulty cycles Easy (0), Medium (1), Hard (2), then back to 0, so this button
				// never reaches GetDifficultyStr's "Pro". Each change is copied to
				// myPlayer2.AIDifficulty straight away.
				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.44f, Screen.width * 0.40f, Screen.height * 0.05f), "Difficulty: " + GetDifficultyStr (difficulty), gs_main_large)) {
					difficulty++;
					if (difficulty > 2) {
						difficulty = 0;
					}
					myPlayer2.AIDifficulty = difficulty;
				}

				// The sway toggle is saved to PlayerPrefs at once as 1 or 0, the value Start reads
				// back.
				if(cameraSway){
					if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.52f, Screen.width * 0.40f, Screen.height * 0.05f), "Drunken Sway is On", gs_main_large)) {
						cameraSway = !cameraSway;
						PlayerPrefs.SetInt("SwayCmera", (0));
					}
				}else{
					if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.52f, Screen.width * 0.40f, Screen.height * 0.05f), "Drunken Sway is Off", gs_main_large)) {
						cameraSway = !cameraSway;
						PlayerPrefs.SetInt("SwayCmera", (1));
					}
				}

				if (GUI.Button (new Rect (Screen.width * 0.08f, Screen.height * 0.6f, Screen.width * 0.40f, Screen.height * 0.05f), "Credits", gs_main_large)) {
					menuPhase = MENUPHASE_CREDITS;
				}
				// Offline name entry. On each draw, everything except ASCII letters and digits is
				// stripped and the result is cut to 12 characters, so "Big Al!" becomes "BigAl".
				// The name is applied and saved only when the player leaves through Back.
				if (!FB.IsLoggedIn) {
					GUI.Label (new Rect (Screen.width * (0.08f), Screen.height * 0.68f, Screen.width * 0.2f, Screen.height * 0.05f), "Player Name: ", gs_main_large);
					myPlayer1.plNameFull = GUI.TextField (new Rect (Screen.width * 0.45f, Screen.height * 0.68f, Screen.width * 0.5f, Screen.height * 0.05f), myPlayer1.plNameFull, gs_main_large);
					myPlayer1.plNameFull = Regex.Replace(myPlayer1.plNameFull, "[^a-zA-Z0-9]", string.Empty);
					if(myPlayer1.plNameFull.Length >= 12){
						myPlayer1.plNameFull = myPlayer1.plNameFull.Substring (0, 12);
					}
				}
				if (GUI.Button (new Rect (Screen.width * 0.02f, Screen.height * 0.88f-GUIShift, Screen.height * 0.1f, Screen.height * 0.1f), string.Empty, back_button)) {
					menuPhase = MENUPHASE_MAINMENU;

					if (!FB.IsLoggedIn) {
						myPlayer1.SetAllNames (myPlayer1.plNameFull);
						PlayerPrefs.SetString("Player Name", myPlayer1.plNameFull);
					}
				}
				break;

			case MENUPHASE_CREDITS:
				GUI.Label (new Rect (Screen.width * 0.08f, Screen.height * 0.29f, Screen.width * 0.2f, Screen.height * 0.05f), "Programmer", gs_stamp_large);
				GUI.Label (new Rect (Screen.width * 0.08f, Screen.height * 0.35f, Screen.width * 0.2f, Screen.height * 0.05f), "Jordan Ellis", gs_leftalign_red);
				GUI.Label (new Rect (Screen.width * 0.08f, Screen.height * 0.43f, Screen.width * 0.2f, Screen.height * 0.05f), "Art+Design", gs_stamp_large);
				GUI.Label (new Rect (Screen.width * 0.08f, Screen.height * 0.49f, Screen.width * 0.2f, Screen.height * 0.05f), "Sam Porter", gs_leftalign_red);
				
				GUI.Label (new Rect (Screen.width * 0.08f, Screen.height * 0.59f, Screen.width * 0.2f, Screen.height * 0.05f), "Special Thanks To:", gs_leftalign);
				GUI.Label (new Rect (Screen.width * 0.08f, Screen.height * 0.63f, Screen.width * 0.2f, Screen.height * 0.05f), "Casey Ellis", gs_leftalign_red);
				GUI.DrawTexture (new Rect (Screen.width * 0.25f, Screen.height * 0.79f-GUIShift, Screen.width * 0.58f, Screen.height * 0.2f), textures [24], ScaleMode.ScaleToFit);
				
				// Credits returns to Options, where the Credits button shown outside debug mode
				// lives.
				if (GUI.Button (new Rect (Screen.width * 0.02f, Screen.height * 0.88f-GUIShift, Screen.height * 0.1f, Screen.height * 0.1f), string.Empty, back_button)) {
					menuPhase = MENUPHASE_OPTIONS;
				}
				break;

			case MENUPHASE_SCHEDULE_S:
			case MENUPHASE_SCHEDULE_M:
			case MENUPHASE_SCHEDULE_T:
			case MENUPHASE_SCHEDULE_W:
			case MENUPHASE_SCHEDULE_TH:
			case MENUPHASE_SCHEDULE_F:
			case MENUPHASE_SCHEDULE_SA:
				GUI.DrawTexture (new Rect (Screen.width * 0.15f, Screen.height * 0.29f, Screen.width * 0.71f, Screen.height * 0.63f), textures [18]);
				GUI.Label (new Rect (Screen.width * 0.15f, Screen.height * 0.24f, Screen.width * 0.4f, Screen.height * 0.05f), "Select Day", gs_leftalign);
				
				if (GUI.Button (new Rect (Screen.width * 0.075f, Screen.height * 0.37f, Screen.width * 0.08f, Screen.width * 0.08f), string.Empty, L_arrow_button)) {
					menuPhase--;
					if (menuPhase < MENUPHASE_SCHEDULE_S) {
						menuPhase = MENUPHASE_SCHEDULE_SA;
					}
				}

				string[] day = {"Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday"};
				// The day title is indexed by the schedule offset, so Sunday is 0 and Saturday is
				// 6.
				GUI.Label (new Rect (Screen.width * 0.4f, Screen.height * 0.24f, Screen.width * 0.3f, Screen.height * 0.05f), day [menuPhase - MENUPHASE_SCHEDULE_S], gs_title);

				int notPos = 0;
				// Walks the venue records at offsets loc*7 and draws only those whose day field
				// matches the shown offset. notPos counts the venues drawn so far, and each drawn
				// venue takes the next row, 0.2 of the screen height lower. On Tuesday (offset 2),
				// a record with "2" in field +4 is shown.
				for (int loc = 0; loc*7+2 < locations.Count; loc++) {
					if (locations [loc*7+4] == ((menuPhase - MENUPHASE_SCHEDULE_S) + string.Empty)) {
					
						// Venue images arrive one at a time from GetLocationImages. This count
						// check lets a venue be drawn without a picture until its image is in.
						if(locationsTxt.Count > loc){
							if(locationsTxt[loc] != null){
								GUI.DrawTexture (new Rect (Screen.width * 0.16f, Screen.height * (0.305f + notPos * 0.2f), Screen.width * 0.2f, Screen.height * 0.135f), locationsTxt[loc],ScaleMode.StretchToFill);
							}
						}

						GUI.DrawTexture (new Rect (Screen.width * 0.77f, Screen.height * (0.36f + notPos * 0.2f), Screen.width * 0.08f, Screen.height * 0.06f), textures[31],ScaleMode.StretchToFill);
						if (GUI.Button (new Rect (Screen.width * 0.7f, Screen.height * (0.3f + notPos * 0.2f), Screen.width * 0.15f, Screen.height * 0.15f), string.Empty, gs_main)) {
							// The address becomes a map search path by replacing spaces and
							// newlines with '+', so "A B\nC" becomes "A+B+C".
							string maps = Regex.Replace(locations[loc*7+1], "[ ]","+");
							maps = Regex.Replace(maps, "[\n]","+");

							Application.OpenURL("https://www.google.com/maps/place/"+maps);
						}
					
						GUI.Label (new Rect (Screen.width * 0.2f, Screen.height * (0.37f + notPos * 0.2f), Screen.width * 0.67f, Screen.height * 0.05f), locations [loc*7+6]+"PM - "+locations[loc*7]+ "\n"+locations[loc*7+1]+"\n"+locations[loc*7+2]+ " - WEBSITE", gs_center_smaller);
						
						GUI.DrawTexture (new Rect (Screen.width * 0.17f, Screen.height * (0.445f + notPos * 0.2f), Screen.width * 0.065f, Screen.height * 0.05f), textures[30],ScaleMode.StretchToFill);
						if (GUI.Button (new Rect (Screen.width * 0.17f, Screen.height * (0.445f + notPos * 0.2f), Screen.width * 0.3f, Screen.height * 0.05f), string.Empty, gs_main)) {
							// The phone text is dialled with spaces removed, so "12 34" becomes
							// "1234".
							Application.OpenURL("tel://"+TrimPhoneNum(locations[loc*7+2]));
						}
						if (GUI.Button (new Rect (Screen.width * 0.52f, Screen.height * (0.445f + notPos * 0.2f), Screen.width * 0.3f, Screen.height * 0.05f), string.Empty, gs_leftalign)) {
							// The website field is opened only when it is an absolute http or
							// https URI.
							if (IsWebUrl(locations[loc*7+5])) {
								Application.OpenURL(locations[loc*7+5]);
							}
						}
						notPos ++;

					} //if
				}//for

				if (GUI.Button (new Rect (Screen.width * 0.855f, Screen.height * 0.37f, Screen.width * 0.08f, Screen.width * 0.08f), string.Empty, R_arrow_button)) {
					menuPhase++;
					if (menuPhase > MENUPHASE_SCHEDULE_SA) {
						menuPhase = MENUPHASE_SCHEDULE_S;
					}
				}
				
				if (GUI.Button (new Rect (Screen.width * 0.00f, Screen.height * 0.88f-GUIShift, Screen.height * 0.1f, Screen.height * 0.1f), string.Empty, back_button)) {
					menuPhase = MENUPHASE_MAINMENU;
				}

				break;

			case MENUPHASE_LEVELSELECT:
				GUI.DrawTexture (new Rect (Screen.width * 0.2f, Screen.height * 0.29f, Screen.width * 0.6f, Screen.height * 0.24f), textures [18]);
				GUI.Label (new Rect (Screen.width * 0.205f, Screen.height * 0.24f, Screen.width * 0.4f, Screen.height * 0.05f), "Select Venue", gs_leftalign);
				
				if (GUI.Button (new Rect (Screen.width * 0.2f, Screen.height * 0.37f, Screen.width * 0.08f, Screen.width * 0.08f), string.Empty, L_arrow_button)) {
					currentBar--;
					if (currentBar < 0) {
						currentBar = barLogos.Count-1;
					}
				}
				GUI.DrawTexture (new Rect (Screen.width * 0.32f, Screen.height * 0.3f, Screen.width * 0.35f, Screen.height * 0.2f), barLogos [currentBar],ScaleMode.ScaleToFit);
				GUI.Label (new Rect (Screen.width * 0.2f, Screen.height * 0.41f, Screen.width * 0.55f, Screen.height * 0.2f), address [currentBar], gs_arial_black);
				
				if (GUI.Button (new Rect (Screen.width * 0.72f, Screen.height * 0.37f, Screen.width * 0.08f, Screen.width * 0.08f), string.Empty, R_arrow_button)) {
					currentBar++;
					if (currentBar > barLogos.Count-1) {
						currentBar = 0;
					}
				}

				GUI.Label (new Rect (Screen.width * 0.205f, Screen.height * 0.55f, Screen.width * 0.4f, Screen.height * 0.05f), "Select Rule Type", gs_leftalign);

				// The selected rule set draws textures[19] on its own side and textures[20] on the
				// other, so the pair swaps when currentRuleSet changes.
				if(currentRuleSet == 0){
					GUI.DrawTexture (new Rect (Screen.width * 0.24f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.05f), textures [19]);
					GUI.DrawTexture (new Rect (Screen.width * 0.58f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.05f), textures [20]);
				}else{
					GUI.DrawTexture (new Rect (Screen.width * 0.24f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.05f), textures [20]);
					GUI.DrawTexture (new Rect (Screen.width * 0.58f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.05f), textures [19]);
				}
				if (GUI.Button (new Rect (Screen.width * 0.24f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.05f), string.Empty, gs_main)) {
					currentRuleSet = 0;
				}
				if (GUI.Button (new Rect (Screen.width * 0.58f, Screen.height * 0.6f, Screen.height * 0.2f, Screen.height * 0.05f), string.Empty, gs_main)) {
					currentRuleSet = 1;
				}

				GUI.Label (new Rect (Screen.width * 0.24f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.05f), "LANVITOR", gs_arial_white);
				GUI.Label (new Rect (Screen.width * 0.58f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.05f), "WSOBP", gs_arial_white);

				if (GUI.Button (new Rect (Screen.width * 0.3f, Screen.height * 0.8f, Screen.width * 0.4f, Screen.height * 0.1f), string.Empty, gray_button)) {
					// Starts the match with the current bar, table, rule set and mode flags,
					// through the public LoadLevel.
					LoadLevel ();
				}
				GUI.Label (new Rect (Screen.width * 0.3f, Screen.height * 0.8f, Screen.width * 0.4f, Screen.height * 0.1f), "Play!", gs_White_Center);
				
				if (GUI.Button (new Rect (Screen.width * 0.02f, Screen.height * 0.88f-GUIShift, Screen.height * 0.1f, Screen.height * 0.1f), string.Empty, back_button)) {
					menuPhase = MENUPHASE_TABLESELECT;
				}
				break;
			case MENUPHASE_TABLESELECT:
				GUI.DrawTexture (new Rect (Screen.width * 0.2f, Screen.height * 0.29f, Screen.width * 0.6f, Screen.height * 0.48f), textures [18]);//screen
				GUI.Label (new Rect (Screen.width * 0.205f, Screen.height * 0.24f, Screen.width * 0.4f, Screen.height * 0.05f), "Select Table", gs_leftalign);
				
				// The table arrows wrap currentTable across tableDesign the same way the venue
				// arrows wrap currentBar.
				if (GUI.Button (new Rect (Screen.width * 0.2f, Screen.height * 0.5f, Screen.width * 0.08f, Screen.width * 0.08f), string.Empty, L_arrow_button)) {
					currentTable--;
					if (currentTable < 0) {
						currentTable = tableDesign.Count-1;
					}
				}
				GUI.DrawTexture (new Rect (Screen.width * 0.32f, Screen.height * 0.29f, Screen.width * 0.35f, Screen.height * 0.48f), tableDesign [currentTable],ScaleMode.ScaleToFit);
				
				if (GUI.Button (new Rect (Screen.width * 0.72f, Screen.height * 0.5f, Screen.width * 0.08f, Screen.width * 0.08f), string.Empty, R_arrow_button)) {
					currentTable++;
					if (currentTable > tableDesign.Count-1) {
						currentTable = 0;
					}
				}
				
				if (GUI.Button (new Rect (Screen.width * 0.3f, Screen.height * 0.8f, Screen.width * 0.4f, Screen.height * 0.1f), string.Empty, gray_button)) {
					menuPhase = MENUPHASE_LEVELSELECT;
				}
				GUI.Label (new Rect (Screen.width * 0.3f, Screen.height * 0.8f, Screen.width * 0.4f, Screen.height * 0.1f), "Next", gs_White_Center);
				
				if (GUI.Button (new Rect (Screen.width * 0.02f, Screen.height * 0.88f-GUIShift, Screen.height * 0.1f, Screen.height * 0.1f), string.Empty, back_button)) {
					menuPhase = MENUPHASE_QUICKPLAY;
				}
				break;

			case MENUPHASE_MESSAGES:
				GUI.Label (new Rect (Screen.width * 0.05f, Screen.height * 0.18f, Screen.width * 0.5f, Screen.height * 0.08f), "Messages", gs_main);
				
				if (GUI.Button (new Rect (Screen.width * 0.02f, Screen.height * 0.88f-GUIShift, Screen.height * 0.1f, Screen.height * 0.1f), string.Empty, back_button)) {
					menuPhase = MENUPHASE_MAINMENU;
				}
				
				int i = 0;
				
				// When the list is scrolled, row 0 becomes the up arrow, so messages start at row
				// 1 and at most five show. At the top, all six rows hold messages.
				if (messageScroller > 0) {
					i = 1;
					if (GUI.Button (new Rect (Screen.width * 0.45f, Screen.height * 0.305f, Screen.height * 0.07f, Screen.height * 0.07f), string.Empty, gs_main)) {
						messageScroller--;
					}
					GUI.DrawTexture(new Rect(Screen.width*0.45f, Screen.height*0.305f, Screen.height*0.07f, Screen.height*0.07f), textures [21],ScaleMode.StretchToFill);
				}
				
				for (; i < 6; i++) {
					
				
					// Row i shows message messageScroller + i, whose fields start at
					// (messageScroller + i) * 8. Rows at or past msg_imgs.Length, the message
					// count, are left empty. Even-numbered messages get a stripe behind them.
					if (messageScroller + i < msg_imgs.Length) {
						if ((messageScroller + i) % 2 == 0) {
							GUI.DrawTexture (new Rect (0f, Screen.height * 0.3f + Screen.height * 0.08f * i, Screen.width, Screen.height * 0.08f), textures [13],ScaleMode.StretchToFill);
						}
						
						// GetImage puts a placeholder in the slot before its first yield, so later
						// draws find the slot filled and don't start another download.
						if (msg_imgs [messageScroller + i] == null) {
							StartCoroutine (GetImage (messageScroller + i));
						}
						if (msgs [(messageScroller + i) * 8 + 7] == "1") {
							GUI.DrawTexture (new Rect (Screen.width * 0.015f, Screen.height * 0.305f + Screen.height * 0.08f * i, Screen.height * 0.07f, Screen.height * 0.07f), textures[17],ScaleMode.StretchToFill);
						}
						GUI.DrawTexture (new Rect (Screen.width * 0.02f, Screen.height * 0.31f + Screen.height * 0.08f * i, Screen.height * 0.06f, Screen.height * 0.06f), msg_imgs [messageScroller + i],ScaleMode.StretchToFill);
						
						if (msgs [(messageScroller + i) * 8 + 7] == "1") {
							GUI.Label (new Rect (Screen.width * 0.13f, Screen.height * 0.3f + Screen.height * 0.08f * i, Screen.width * 0.7f, Screen.height * 0.08f), msgs [(messageScroller + i) * 8], gs_Red_Center_sm);
						} else {
							GUI.Label (new Rect (Screen.width * 0.13f, Screen.height * 0.3f + Screen.height * 0.08f * i, Screen.width * 0.7f, Screen.height * 0.08f), msgs [(messageScroller + i) * 8], gs_center_smaller);
						}
						
						if (msgs [(messageScroller + i) * 8 + 6] != string.Empty && msgs [(messageScroller + i) * 8 + 7] == "1") {
							// The date column shows the first ten characters of field +6, in red
							// while the message is unread.
							GUI.Label (new Rect (Screen.width * 0.88f, Screen.height * 0.3f + Screen.height * 0.08f * i, Screen.width * 0.01f, Screen.height * 0.08f), msgs [(messageScroller + i) * 8 + 6].Substring (0, 10), gs_Red_Center_sm);
						} else if (msgs [(messageScroller + i) * 8 + 6] != string.Empty) {
							GUI.Label (new Rect (Screen.width * 0.88f, Screen.height * 0.3f + Screen.height * 0.08f * i, Screen.width * 0.01f, Screen.height * 0.08f), msgs [(messageScroller + i) * 8 + 6].Substring (0, 10), gs_center_smaller);
						}
						
						// Tapping a row opens that message. An unread message is marked read
						// locally and its field +2 is saved as Message_Date, which GetMessages
						// sends as "dt" on the next request. The new-message icon is then
						// recomputed.
						if (GUI.Button (new Rect (Screen.width * 0.00f, Screen.height * 0.3f + Screen.height * 0.08f * i, Screen.width, Screen.height * 0.08f), string.Empty, gs_center_smaller)) {
							currentMessage = messageScroller + i;
							menuPhase = MENUPHASE_MESSAGE;
							if (msgs [(messageScroller + i) * 8 + 7] == "1") {
								msgs [(messageScroller + i) * 8 + 7] = "0";
								SetDebugTxt ("Removing new message. Setting Message_Date to: " + msgs [(messageScroller + i) * 8 + 2]);
								PlayerPrefs.SetString ("Message_Date", msgs [(messageScroller + i) * 8 + 2]);
								IsNewMessageLeft ();
							}
						}
					}
				}
				
				// The down arrow shows while messages remain below. With 80 entries (ten
				// messages), 80/8 - 1 = 9, so it appears for messageScroller 0 to 3. At 4 the last
				// visible row is message 9.
				if (messageScroller + 5 < msgs.Length / 8 - 1) {
					
					if (GUI.Button (new Rect (Screen.width * 0.45f, Screen.height * 0.9f-GUIShift, Screen.height * 0.07f, Screen.height * 0.07f), string.Empty, gs_main)) {
						messageScroller++;
					}
					GUI.DrawTexture(new Rect(Screen.width*0.45f, Screen.height*0.9f-GUIShift, Screen.height*0.07f, Screen.height*0.07f), textures [22],ScaleMode.StretchToFill);
				}
				
				if (msgs.Length > 2) {
					GUI.Label (new Rect (Screen.width * 0.1f, Screen.height * 0.24f, Screen.width * 0.75f, Screen.height * 0.08f), "Title", gs_center_smaller);
					GUI.Label (new Rect (Screen.width * 0.85f, Screen.height * 0.24f, Screen.width * 0.01f, Screen.height * 0.08f), "Date", gs_center_smaller);
				}
				
				// Refresh is replaced by a spinner while a request is in flight, so it can't
				// overlap Update's poll.
				if (gettingMsgs == true) {
					ShowLoadingTexture(Screen.width * 0.85f, Screen.height * 0.88f-GUIShift, Screen.width * 0.1f, Screen.height * 0.1f, ScaleMode.ScaleToFit);
				} else {
					if (GUI.Button (new Rect (Screen.width * 0.85f, Screen.height * 0.88f-GUIShift, Screen.width * 0.1f, Screen.height * 0.1f), "Refresh", gs_main)) {
						StartCoroutine (GetMessages ());
					}
				}
				
				if (GUI.Button (new Rect (Screen.width * 0.02f, Screen.height * 0.88f-GUIShift, Screen.height * 0.1f, Screen.height * 0.1f), string.Empty, back_button)) {
					menuPhase = MENUPHASE_MAINMENU;
				}
				break;
				
			case MENUPHASE_MESSAGE:
				// A refresh can replace msgs with fewer records. This check sends the screen back
				// to the list when the open index no longer exists.
				if (currentMessage >= msg_imgs.Length) {
					menuPhase = MENUPHASE_MESSAGES;
					break;
				}
				GUI.Label (new Rect (Screen.width * 0.05f, Screen.height * 0.23f, Screen.width * 0.6f, Screen.width * 0.08f), msgs [currentMessage * 8], gs_leftalign_wordwrap);
				GUI.DrawTexture (new Rect (Screen.width * 0.03f, Screen.height * 0.48f, Screen.width * 0.94f, Screen.height * 0.24f), textures [15]);
				GUI.Label (new Rect (Screen.width * 0.05f, Screen.height * 0.5f, Screen.width * 0.9f, Screen.height * 0.2f), msgs [currentMessage * 8 + 1], gs_leftalign_wordwrap);
				GUI.DrawTexture (new Rect (Screen.width * 0.7f, Screen.height * 0.25f, Screen.height * 0.15f, Screen.height * 0.15f), textures [15]);
				GUI.DrawTexture (new Rect (Screen.width * 0.7f, Screen.height * 0.25f, Screen.height * 0.15f, Screen.height * 0.15f), msg_imgs [currentMessage],ScaleMode.StretchToFill);
				// A title containing "Your turn" marks a game message. Its button opens the
				// network lobby behind a loading screen and downloads the game whose id is in
				// field +3. Other messages show field +3 as a link, opened only if it is an
				// http(s) URI, along with the address and an optional event date.
				if (msgs [currentMessage * 8].IndexOf ("Your turn") != -1) {
					if (GUI.Button (new Rect (Screen.width * 0.2f, Screen.height * 0.775f, Screen.width * 0.6f, Screen.width * 0.1f), "Touch To Play now!", gs_center_smaller)) {
						playVsAI = false;
						playOnline = true;
						playLocalMP = false;
						teamsOfOne = true;
						LoadNetLobby (null);
						StartCoroutine (nl.downloadGame (msgs [currentMessage * 8 + 3]));
					}
				} else {
					if (GUI.Button (new Rect (Screen.width * 0.33f, Screen.height * 0.95f-GUIShift, Screen.width * 0.45f, Screen.width * 0.08f), msgs [currentMessage * 8 + 3], gs_center_smaller)) {
						if (IsWebUrl (msgs [currentMessage * 8 + 3])) {
							OpenWebPage (msgs [currentMessage * 8 + 3]);
						}
					}
					GUI.Label (new Rect (Screen.width * 0.1f, Screen.height * 0.75f, Screen.width * 0.9f, Screen.width * 0.08f), "Address:\n" + msgs [currentMessage * 8 + 5], gs_main);
					
					if (msgs [currentMessage * 8 + 6] != string.Empty) {
						GUI.Label (new Rect (Screen.width * 0.07f, Screen.height * 0.35f, Screen.width * 0.6f, Screen.width * 0.08f), "Event Date:\n" + msgs [currentMessage * 8 + 6], gs_leftalign_wordwrap);
					}
				}
				
				if (GUI.Button (new Rect (Screen.width * 0.02f, Screen.height * 0.9f-GUIShift, Screen.height * 0.1f, Screen.height * 0.1f), string.Empty, back_button)) {
					menuPhase = MENUPHASE_MESSAGES;
				}
				break;
				
			case MENUPHASE_NOTIFICATIONS:
				// Debug notification panel. It registers the device, sends a title and message
				// through ECPNManager, clears auto sign-in and shows the registration and device
				// ids.
				GUI.Box (new Rect (Screen.width * 0.05f, Screen.height * 0.00f, Screen.width * 0.9f, Screen.height * 1.0f), "ECPN options");
				
				if (GUI.Button (new Rect (Screen.width * 0.05f, Screen.height * 0.10f, Screen.width * 0.9f, Screen.height * 0.1f), "Register device")) {
					ecpnManager.RequestDeviceToken (myPlayer1.GetFBID ());
				}
				
				titleStr = GUI.TextArea (new Rect (Screen.width * 0.05f, Screen.height * 0.20f, Screen.width * 0.9f, Screen.height * 0.1f), titleStr);
				if (keyboard != null) {
					titleStr = keyboard.text;
				}
				message = GUI.TextArea (new Rect (Screen.width * 0.05f, Screen.height * 0.30f, Screen.width * 0.9f, Screen.height * 0.1f), message);
				if (keyboard != null) {
					message = keyboard.text;
				}
				
				if (GUI.Button (new Rect (Screen.width * 0.05f, Screen.height * 0.40f, Screen.width * 0.9f, Screen.height * 0.1f), "Send Message")) {
					ecpnManager.SendMessageToAll (titleStr, message);
				}
				
				if (GUI.Button (new Rect (Screen.width * 0.05f, Screen.height * 0.50f, Screen.width * 0.9f, Screen.height * 0.1f), "Turn off AutoSignIn")) {
					PlayerPrefs.SetInt ("AutoSignIn", 0);
				}
				
				if (GUI.Button (new Rect (Screen.width * 0.05f, Screen.height * 0.60f, Screen.width * 0.9f, Screen.height * 0.1f), "Back")) {
					menuPhase = MENUPHASE_MAINMENU;
				}
				
				string id = ecpnManager.GetDevToken ();
				GUI.Label (new Rect (Screen.width * 0.05f, Screen.height * 0.70f, Screen.width * 0.9f, Screen.height * 0.1f), "Registration ID: " + (String.IsNullOrEmpty (id) ? ("(Click on register device)") : id));
				GUI.Label (new Rect (Screen.width * 0.05f, Screen.height * 0.80f, Screen.width * 0.9f, Screen.height * 0.1f), "Unity Identifier: " + SystemInfo.deviceUniqueIdentifier.ToString ());
				break;
		}
	}

	/// <summary>
	/// Maps 0, 1 and 2 to Easy, Medium and Hard. Any other value, including negatives, gives "Pro".
	/// </summary>
	public string GetDifficultyStr(int i){
		if(i == 0){
			return "Easy";
		}else if(i == 1){
			return "Medium";
		}else if(i == 2){
			return "Hard";
		}else{
			return "Pro";
		}
	}
	public string GetFullName(){
		return myPlayer1.plNameFull;
	}
	/// <summary>
	/// Falls back to the device's unique identifier when no Facebook id is stored, so GetMessages
	/// still sends an id for a player who is signed out.
	/// </summary>
	public string GetFBID(){
		if(myPlayer1.FBID != null && myPlayer1.FBID != string.Empty){
			return myPlayer1.FBID;
		}
		return SystemInfo.deviceUniqueIdentifier;
	}
	/// <summary>
	/// Falls back to a fixed default image URL when no Facebook picture URL has been stored.
	/// </summary>
	public string GetFBPicURL(){
		if(myPlayer1.FBPicURL != null && myPlayer1.FBPicURL != string.Empty){
			return myPlayer1.FBPicURL;
		}
		return "http://i.imgur.com/xxyknLV.png";
	}
	public void SetAIGame(){		
		playVsAI = true;
		playOnline = false;
		playLocalMP = false;
		teamsOfOne = true;
	}
	/// <summary>
	/// Shows the loading screen and hides ads before loading the gameplay scene. Start in that
	/// scene sets menuPhase to NULL.
	/// </summary>
	public void LoadLevel(){
		menuPhase = MENUPHASE_LOADING;
		this.adManager.HideAds ();
		Application.LoadLevel ("main");
	}
	
	/// <summary>
	/// Loads any scene without changing menuPhase, so the caller sets the phase first, as the FB
	/// Test button does with NULL.
	/// </summary>
	private void LoadLevel (string lvl) {
		this.adManager.HideAds ();
		Application.LoadLevel (lvl);
	}
	/// <summary>
	/// Hands control to NetworkLobby in state 1, with its friend list scrolled to the top. "menu"
	/// hides this GUI completely, while any other value, including the null passed by the message
	/// screen, keeps the loading screen drawn behind the lobby.
	/// </summary>
	public void LoadNetLobby(string type){
		nl.enabled = true;
		nl.currentState = 1;
		if (type == "menu") {
			menuPhase = MENUPHASE_NULL;
		} else {
			menuPhase = MENUPHASE_LOADING;
		}
		nl.currentFriendPos = 0;
	}

	/// <summary>
	/// Each return path from the lobby sets the menu screen and disables NetworkLobby so its GUI
	/// stops drawing.
	/// </summary>
	public void LoadMessagesFromNetLobby(){
		menuPhase = MENUPHASE_MESSAGES;
		nl.enabled = false;
	}
	public void BackToMainFromNetLobby(){
		menuPhase = MENUPHASE_MAINMENU;
		nl.enabled = false;
	}
	public void GoToLoginPageFromNetLobby(){
		menuPhase = MENUPHASE_LOGIN;
		nl.enabled = false;
	}

	/// <summary>
	/// Called when the Facebook SDK finishes initialising. It re-enables this component, then
	/// either continues an existing session or starts a login. FBLoggingin is cleared at the end of
	/// both branches.
	/// </summary>
	private void SetInit()
	{
		SetDebugTxt("SetInit");
		SetDebugTxt("init'd");
		enabled = true; // "enable" the GameManager when SDK is loaded
		if (FB.IsLoggedIn) {
			SetDebugTxt("Already logged in");
			SetDebugTxt("already logged in");
			OnLoggedIn();
		} else
		{
			CallFBLogin();
		}

		FBLoggingin = false;
	}
	
	/// <summary>
	/// Pauses game time while the Facebook UI covers the game and resumes it when the game is shown
	/// again, by setting Time.timeScale.
	/// </summary>
	private void OnHideUnity(bool isGameShown)
	{
		SetDebugTxt("OnHideUnity");
		if (!isGameShown)
		{
			// pause the game - we will need to hide
			Time.timeScale = 0;
		} else
		{
			// start the game back up - we're getting focus again
			Time.timeScale = 1;
		}
	}
	
	/// <summary>
	/// Resets loginTime so the ten-second Cancel delay restarts, then asks for profile, friends and
	/// publishing permissions.
	/// </summary>
	private void CallFBLogin()
	{
		loginTime = 0;
		SetDebugTxt("logginging in");
		FB.Login("basic_info,user_friends,publish_actions ", LoginCallback);
	}

	/// <summary>
	/// Clears the pending-login flag first. An error response still runs OnLoggedIn, a result
	/// without a session only logs a cancel, and a session runs OnLoggedIn.
	/// </summary>
	private void LoginCallback(FBResult result)
	{
		FBLoggingin = false;

		SetDebugTxt("callback");
		SetDebugTxt("CALLBACK");
		if (result.Error != null)
		{
			SetDebugTxt("Error Response:\n" + result.Error);
			SetDebugTxt(FB.UserId);
			OnLoggedIn();
		}
		else if (!FB.IsLoggedIn)
		{
			SetDebugTxt("Login cancelled by Player");
		}
		else if (FB.IsLoggedIn)
		{
			OnLoggedIn();
		}
	}
	
	private void CallFBLogout()
	{
		FB.Logout();
	}
	
	/// <summary>
	/// Every call logs to the console. In debugMode the text is also appended, one line per call,
	/// to the on-screen debug area drawn by OnGUI.
	/// </summary>
	public void SetDebugTxt (string t) {
		if (debugMode == true) {
			debugTxt = debugTxt + t + "\n";

		}
		Debug.Log(t);
	}
	public void SetDebugTxt (Vector3 t) {
		if (debugMode == true) {
			debugTxt = debugTxt + t + "\n";
		}
		Debug.Log(t);
	}

	/// <summary>
	/// Stores the Facebook user id, then sends two independent Graph requests: profile plus friends
	/// to APICallback, and the 128x128 picture to MyPictureCallback. It also re-registers the
	/// device under the new id and refreshes messages and games for it.
	/// </summary>
	private void OnLoggedIn()
	{
		myPlayer1.FBID = FB.UserId;
		FbDebug.Log("Logged in. ID: " + FB.UserId);
		SetDebugTxt("Logged in. ID: " + FB.UserId);
	
		FB.API("/me?fields=id,first_name,picture,last_name,friends.fields(first_name,last_name,id,installed,picture)", Facebook.HttpMethod.GET, APICallback);
		SetDebugTxt ("PICTURE URL:" + Util.GetPictureURL("me", 128, 128));
		FB.API (Util.GetPictureURL("me", 128, 128), Facebook.HttpMethod.GET, MyPictureCallback);
		ecpnManager.RequestDeviceToken (myPlayer1.GetFBID ());		
		StartCoroutine (GetMessages ());
		StartCoroutine (nl.GetGames ());
	}

	/// <summary>
	/// Fetches the picture description as JSON by passing redirect=0 and stores the URL found under
	/// data.url in FBPicURL.
	/// </summary>
	private IEnumerator GetPictureURL(){
		WWW w = new WWW("http://graph.facebook.com/" + myPlayer1.FBID + "/picture?redirect=0&fields=picture&height=200&type=normal&width=200");
		SetDebugTxt("http://graph.facebook.com/" + myPlayer1.FBID + "/picture?redirect=0&fields=picture&height=200&type=normal&width=200");
		yield return w;
		SetDebugTxt ("get picture url: " + w.text);
		JSONNode N = SimpleJSON.JSON.Parse(w.text);
		myPlayer1.FBPicURL = N ["data"] ["url"].Value;
		SetDebugTxt (myPlayer1.FBPicURL);
	}
	/// <summary>
	/// Retries the same profile request on every error, with no retry limit. On success it sets
	/// first and full names for both the display and the Facebook profile fields, plus the picture
	/// URL. Friends are appended to FbFriends only when their "installed" field is present.
	/// </summary>
	private void APICallback(FBResult result)
	{
		FbDebug.Log("APICallback");
		SetDebugTxt("APICallback");

		if (result.Error != null)
		{
			FbDebug.Error(result.Error);
			SetDebugTxt(result.Error);
			// Let's just try again
			FB.API("/me?fields=id,first_name,last_name,picture,friends.fields(first_name,last_name,id,picture,installed)", Facebook.HttpMethod.GET, APICallback);
			return;
		}
		SetDebugTxt (result.Text);
		// look at all of your friends!
		JSONNode N = SimpleJSON.JSON.Parse(result.Text);
		myPlayer1.plName = (string)N ["first_name"];
		myPlayer1.plNameFull = (string)N ["first_name"] + " " + (string)N ["last_name"];
		myPlayer1.profileNameFB = (string)N ["first_name"];
		myPlayer1.profileNameFBFull = (string)N ["first_name"] + " " + (string)N ["last_name"];
		myPlayer1.FBPicURL = (string)N ["picture"]["data"]["url"];

		for (int i = 0; i < N ["friends"] ["data"].Count; i++) {
			if (N ["friends"] ["data"] [i] ["installed"] != null) {
				FbFriend f = new FbFriend();
				f.id = (string)N["friends"]["data"][i]["id"];
				f.first_name = (string)N["friends"]["data"][i]["first_name"];
				f.last_name = (string)N["friends"]["data"][i]["last_name"];
				f.pic_url = (string)N["friends"]["data"][i]["picture"]["data"]["url"];
				myPlayer1.FbFriends.Add(f);
			}
		}
		// Saves the full Facebook name as the local name, so it becomes the default on the next
		// launch even if the player stays signed out.
		PlayerPrefs.SetString ("Player Name", myPlayer1.plNameFull);
		
		SetDebugTxt (myPlayer1.plName);
	}
	
	/// <summary>
	/// After the picture downloads, the friend is removed and added again with its texture set,
	/// which moves it to the end of FbFriends.
	/// </summary>
	private IEnumerator GetPictureForFbFriend (FbFriend f) {
		WWW w = new WWW (f.pic_url);

		yield return w;
		myPlayer1.FbFriends.Remove(f);
		f.pic = w.texture;
		myPlayer1.FbFriends.Add(f);
		SetDebugTxt("FbFriend Added " + f.id + f.last_name);
	}
	
	/// <summary>
	/// Retries the picture request on every error. On success the texture becomes the profile
	/// picture shown on the main menu and the check-in success screen.
	/// </summary>
	private void MyPictureCallback(FBResult result)
	{
		FbDebug.Log("MyPictureCallback");
		SetDebugTxt("MyPictureCallback");
		
		if (result.Error != null)
		{
			FbDebug.Error(result.Error);
			// Let's just try again
			FB.API(Util.GetPictureURL("me", 128, 128), Facebook.HttpMethod.GET, MyPictureCallback);
			return;
		}
		
		myPlayer1.profilePicFB = result.Texture;
	}

	/// <summary>
	/// Tries the Facebook app scheme first and also opens the website when less than one second of
	/// level time has passed across the OpenURL call.
	/// </summary>
	public void OpenFacebookPage(){
		string full_data = "fb://";
		string webPage = "http://www.facebook.com/";

		float curTime = Time.timeSinceLevelLoad;
		Application.OpenURL(full_data);
		
		if((Time.timeSinceLevelLoad - curTime) <= 1.0f){
			Application.OpenURL(webPage);
		}
	}
	public void OpenWebPage(string url_){
		Application.OpenURL (url_);
	}

	/// <summary>
	/// Accepts only an absolute URI whose scheme is http or https. A tel: URI or a relative path
	/// returns false.
	/// </summary>
	private static bool IsWebUrl(string link){
		Uri uri;
		return Uri.TryCreate (link, UriKind.Absolute, out uri)
			&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
	}
	

	public void OpenFacebookPage(string id, string type){
		string full_data = "fb://";
		full_data += type+ "/" + id;

		Application.OpenURL(full_data);
	}

	/// <summary>
	/// Posts get_msgs with the player id and the saved Message_Date. On success, msgs is replaced
	/// wholesale by the tab-split reply and one empty thumbnail slot is allocated per complete
	/// eight-field record, so 17 fields give 2 slots. On error, msgs keeps its old content.
	/// gettingMsgs and getMessagesTime are updated either way, which releases Update's next poll.
	/// </summary>
	private IEnumerator GetMessages(){
		SetDebugTxt ("getmsgs");

		gettingMsgs = true;

		string dt = PlayerPrefs.GetString("Message_Date");

		WWWForm form = new WWWForm();
		form.AddField("method", "get_msgs");
		form.AddField("fbid", GetFBID ());
		form.AddField("dt", dt);
		
		WWW w = new WWW(url,form);
		yield return w;
		
		if (w.error != null)
		{
			SetDebugTxt("Get Messages ERROR " + w.error);
		}
		else
		{
			msgs = w.text.Split("\t"[0]);
			msg_imgs = new Texture2D[msgs.Count()/8];
			SetDebugTxt("Get Messages success" + w.text);

			// Only the first record's unread flag turns the icon on here. Nothing in this method
			// turns it off.
			if(msgs.Count() >= 5){
				if(msgs[7] == "1"){
					showNewMessageIcon = true;
				}
			}
		}

		getMessagesTime = Time.time;
		gettingMsgs = false;
	}
	/// <summary>
	/// Appends every tab-split field to locations, without clearing it first, then starts
	/// downloading the venue images.
	/// </summary>
	private IEnumerator GetLocations(){
		SetDebugTxt ("getlocations");
		
		WWWForm form = new WWWForm();
		form.AddField("method", "get_locations");
		
		WWW w = new WWW(url,form);
		yield return w;
		
		if (w.error != null)
		{
			SetDebugTxt("Get Locations ERROR " + w.error);
		}
		else
		{
			string[] locArr = w.text.Split("\t"[0]);
			foreach (string s in locArr) {
				locations.Add(s);
			}
			StartCoroutine(GetLocationImages());
			SetDebugTxt("Get Locations success" + w.text);
		}
	}

	/// <summary>
	/// Downloads the venue images one at a time in record order, so locationsTxt[n] belongs to
	/// record n. The image URL is read from field +3 of each record.
	/// </summary>
	public IEnumerator GetLocationImages(){

		for (int i = 0; i*7 < locations.Count-1; i++) {
			WWW w = new WWW (locations[i*7+3]);
			SetDebugTxt ("getting location img:" + locations[i*7+3]);
			yield return w;
			locationsTxt.Add(w.texture);
		}
		SetDebugTxt ("received location img textures");

	}


	/// <summary>
	/// Chooses one of eight animation frames from the fractional part of Time.time, cycling once
	/// per second. At Time.time 3.4 the frame is floor(0.4 * 8) = 3, so loadingTextures must hold
	/// at least eight frames.
	/// </summary>
	public void ShowLoadingTexture(float x, float y, float x1, float y1, ScaleMode sm){
		GUI.DrawTexture(new Rect(x, y, x1, y1), loadingTextures[(int)Mathf.Floor((Time.time - Mathf.Floor(Time.time))*8.0f)], sm);
	}

	/// <summary>
	/// Recomputes the icon flag over all records, using msg_imgs' length as the record count. The
	/// icon stays on if any unread flag is still "1".
	/// </summary>
	private void IsNewMessageLeft(){
		showNewMessageIcon = false;

		for(int i = 0; i < msg_imgs.Count(); i++){
			if(msgs[i*8+7] == "1"){
				showNewMessageIcon = true;
			}
		}
	}

	/// <summary>
	/// Game messages get a fixed icon at once. Other messages get a placeholder before the download
	/// starts, and the image URL in field +4 is then requested at 5% of the screen width. A
	/// 1080-pixel-wide screen appends ?width=54&amp;height=54.
	/// </summary>
	private IEnumerator GetImage(int pos){
		if (msgs [pos * 8 + 4] == "LANVITOR_GAME") {
			msg_imgs [pos] = textures [14];
			yield break;
		}
		msg_imgs [pos] = textures[5];
		SetDebugTxt("getting img "+ msgs [pos * 8 + 4]);
		WWW w = new WWW(msgs [pos * 8 + 4]+"?width="+(Screen.width*0.05f)+"&height="+(Screen.width*0.05f));
		yield return w;
		msg_imgs [pos] = w.texture;
	}


	public void MainMenu(){
		menuPhase = MENUPHASE_MAINMENU;
	}
	public void MainMenuNetworkMenu(){
		menuPhase = MENUPHASE_TOURNAMENTMENU;
	}
	/// <summary>
	/// Passes both team counts to the TournamentManager's score display.
	/// </summary>
	public void TourneyMode(int t1c, int t2c){
		tm.ShowScores (t1c, t2c);
	}

	public void NullMenu(){
		menuPhase = MENUPHASE_NULL;
	}
	/// <summary>
	/// Sets up a turn-based game against a friend. The local and remote player roles are set,
	/// myPlayer2 takes the friend's id and name, NetworkLobby is put in state -5, and the gameplay
	/// scene is loaded.
	/// </summary>
	public void AsyncGameSetup(string friendID, string friendsName){
		playOnline = false; //to give back new player turn seq

		myPlayer1.SetLocalPlayer ();
		myPlayer2.SetAsyncedPlayer ();
		myPlayer2.FBID = friendID;
		myPlayer2.SetAllNames (friendsName);
		nl.currentState = -5;
		LoadLevel ();
	}

	/// <summary>
	/// Removes spaces only. Other separators such as dashes or brackets stay in the number.
	/// </summary>
	public string TrimPhoneNum(string num){
		return Regex.Replace(num, "[ ]", string.Empty);
	}
}
