/*
 * Runs one beer pong match in the scene. Start finds the GameManager marked origGM and builds a
 * two-entry player list for an async, networked, AI or local game. It then either spawns two full
 * racks or rebuilds both racks from a tab-separated async game string. Each frame, Update moves
 * the camera and turns touch or mouse input into HandleTouching, which launches a ball through
 * LaunchBall, NetworkAddForce and AddForce. When a launched ball's time runs out, ResetBall
 * advances the integer state pair currentState/lastState through setState, which calls RemoveCups
 * to score made cups, handle balls back, rebuttal and overtime, and re-racks at cup thresholds. In
 * networked games state changes, ball resets and forces go out as buffered RPCs; OnGUI draws the
 * HUD, the pause menu and the how-to-play pages, and any open page stops Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour 
{
	/// <summary>
	/// Match length in seconds (300). Only tournament games that are not finals use it: OnGUI
	/// counts down to it, and setState ends the match at the next state change once gameTime
	/// reaches it outside rebuttal.
	/// </summary>
	public float totalTime = 5f*60f;
	
	/// <summary>
	/// Parsed from the first async field, or -1 when that field is empty; uploadMyGame sends it
	/// back as a string.
	/// </summary>
	public int gameid;
	/// <summary>
	/// Camera target while the score is shown.
	/// </summary>
	public Transform returnpos;
	/// <summary>
	/// Aim point for bounce shots (lookAtType 3 in AddForce).
	/// </summary>
	public Transform midtable;
	/// <summary>
	/// playerpos1 and playerpos2 serve both as camera stations and as the points a ball is turned
	/// toward before its force is applied.
	/// </summary>
	public Transform playerpos1;
	public Transform playerpos2;
	
	/// <summary>
	/// Rest spots where a ball is parked, kinematic, before a shot: ballpos1 for player 1's shots,
	/// ballpos2 for player 2's.
	/// </summary>
	public Transform ballpos1;
	public Transform ballpos2;
	
	/// <summary>
	/// ball1 carries first and extra shots, ball2 carries second shots; LaunchBall and AddForce
	/// choose between them from the current state.
	/// </summary>
	public Transform ball1;
	public Transform ball2;
	
	/// <summary>
	/// Both hold STATE_ values. setState copies the old currentState into lastState, and
	/// NextStateAfterShowScore reads lastState to choose who shoots next.
	/// </summary>
	public int lastState;
	public int currentState;
	
	/// <summary>
	/// Set when a side first reaches 10 cups. While it is set, a turn with no cup made ends the
	/// game, and a second side reaching 10 starts overtime instead.
	/// </summary>
	public bool inRebuttal;
	
	/// <summary>
	/// Overtime count: raised by OverTime, shown in the HUD, read from async option 2 and uploaded.
	/// </summary>
	public int OTNum;
	
	/// <summary>
	/// Seconds a launched ball may fly before ResetBall moves on, and also how long the score view
	/// stays up.
	/// </summary>
	private float killTime = 4f;
	
	/// <summary>
	/// Each player has states for ball one, ball two and a third (extra) ball, plus rebuttal
	/// variants. B0_R is a holding state after both rebuttal balls were made. The order matters
	/// because RemoveCups advances a state with currentState++.
	/// </summary>
	private const int STATE_STARTMATCH = 0;
	private const int STATE_RPS = 1;
	private const int STATE_SHOWSCORE = 2;
	private const int STATE_PLAYER1B1 = 3;
	private const int STATE_PLAYER1B2 = 4;
	private const int STATE_PLAYER1B3 = 5;
	private const int STATE_PLAYER2B1 = 6;
	private const int STATE_PLAYER2B2 = 7;
	private const int STATE_PLAYER2B3 = 8;
	
	/// <summary>
	/// B0_R states are written only by RemoveCups and are in none of the shot sets, so no input or
	/// AI shot happens while one is current.
	/// </summary>
	private const int STATE_PLAYER1B0_R = 9;
	private const int STATE_PLAYER1B1_R = 10;
	private const int STATE_PLAYER1B2_R = 11;
	private const int STATE_PLAYER2B0_R = 12;
	private const int STATE_PLAYER2B1_R = 13;
	private const int STATE_PLAYER2B2_R = 14;
	
	private const int STATE_ENDGAME = 15;
	
	/// <summary>
	/// Grows only while currentState is SHOWSCORE or higher, so the start and RPS states are not
	/// timed.
	/// </summary>
	private float gameTime;
	
	/// <summary>
	/// Any value other than MENUPHASE_NULL makes Update return at once. The how-to-play values are
	/// consecutive because OnGUI steps through them with menuPhase++.
	/// </summary>
	private const int MENUPHASE_NULL = 0;
	private const int MENUPHASE_SHOWMENU = 1;
	private const int MENUPHASE_SHOWHTP1 = 2;
	private const int MENUPHASE_SHOWHTP2 = 3;
	private const int MENUPHASE_SHOWHTP3 = 4;
	private const int MENUPHASE_SHOWHTP_LAST = 5;
	
	/// <summary>
	/// Transform of the object carrying this script. HandleCameraMovements moves and rotates it as
	/// the viewpoint, and AddForce reads its roll.
	/// </summary>
	private Transform myTransform;
	
	/// <summary>
	/// Its font size is set in Start to a thirtieth of the screen height.
	/// </summary>
	public GUIStyle gs;
	
	private Vector3 campos;
	
	/// <summary>
	/// Kept across frames by HandleTouching. touchMoved also makes OnGUI draw the aiming trail.
	/// </summary>
	private bool touchBegan = false;
	private bool touchMoved = false;
	
	private bool teamsOfOne = true;
	
	/// <summary>
	/// Set in RemoveCups when both made-cup slots are filled.
	/// </summary>
	private bool ballsback = false;
	
	/// <summary>
	/// CupMade fills the first empty slot. A third report while both slots are filled still counts
	/// toward the score but is not stored. RemoveCups clears the slots after it destroys the cups.
	/// </summary>
	public GameObject cupmade1;
	public GameObject cupmade2;
	
	/// <summary>
	/// Its material is replaced in Start with the table skin gm selects.
	/// </summary>
	public GameObject lanvitorTable;
	
	/// <summary>
	/// Seconds since the last setState, Pause or UnPause. Presses are ignored below 0.3 and AI
	/// shots wait for 0.5.
	/// </summary>
	private float currentTime = 0f;
	
	/// <summary>
	/// Copied from gm.playOnline. Either this or networkedGame sends state, ball and force changes
	/// through RPCs.
	/// </summary>
	public bool isNetworkedGame = false;
	
	/// <summary>
	/// Copied from gm.playLocalMP. It picks the camera side and turns off the bounce bonus in
	/// RemoveCups.
	/// </summary>
	public bool localMP = false;
	
	/// <summary>
	/// Set by AddForce for real launches and cleared at the end of ResetBall. While it is set,
	/// input and AI shots are refused and the timeout below runs.
	/// </summary>
	private bool ballLaunched = false;
	
	/// <summary>
	/// bLTime is the launch time and ssTime the time SHOWSCORE was entered. Both are compared
	/// against killTime.
	/// </summary>
	private float bLTime;
	private float ssTime;
	
	/// <summary>
	/// Cups each team has made. CupMade counts a "Cup" object for team 2 and any other tag for team
	/// 1, and SpawnCupSet derives both from the cups left.
	/// </summary>
	public int Team1CupsMade;
	public int Team2CupsMade;
	
	/// <summary>
	/// Made counts as of the last re-rack check. A threshold (4, 7, 9 or 10) fires only while Last
	/// is below it and the current count has reached it.
	/// </summary>
	public int Team1CupsMadeLast = 0;
	public int Team2CupsMadeLast = 0;
	
	/// <summary>
	/// trans draws this device's live drag; trans_r draws the shooter's previous stored drag.
	/// </summary>
	public Texture2D trans;
	public Texture2D trans_r;
	public Texture2D trans_g;
	
	public Texture line;
	
	public Vector2 AIScreenTouchPos;
	/// <summary>
	/// screenTouchPos follows the pointer after an accepted press; startSTP holds the press point
	/// until LaunchBall re-centres it.
	/// </summary>
	public Vector2 screenTouchPos;
	public Vector2 startSTP;
	
	/// <summary>
	/// Fractions of the remaining distance the camera covers each frame: camSpeed while aiming,
	/// camSpeed2 while following a ball.
	/// </summary>
	public float camSpeed = 0.05f;
	public float camSpeed2 = 0.0075f;
	
	private float lastAIUpdate = 0f;
	
	
	
	public int pl1type = 0;
	public int pl2type = 0;
	
	/// <summary>
	/// cupPrefab1 is spawned on the -x side and cupPrefab2 on the +x side.
	/// </summary>
	public GameObject cupPrefab1;
	public GameObject cupPrefab2;
	
	/// <summary>
	/// Index 0 is player 1 and index 1 is player 2. Every shot, camera and GUI branch reads these
	/// two entries.
	/// </summary>
	public LANVITORPlayer[] playerList;

	private bool networkedGame = false;
	
	/// <summary>
	/// Raised each time a first-ball state is entered and loaded from the async fields. Under
	/// ruleSet 1, setState checks turn &lt;= 1 to give the opening turn a single ball.
	/// </summary>
	public int turn = 1;
	
	private int menuPhase = MENUPHASE_NULL;
	
	/// <summary>
	/// Pages use indices 0 to 6; page 2 animates through 1 to 4.
	/// </summary>
	public List<Texture2D> htp_textures;
	
	/// <summary>
	/// Advanced by the fixed time step on every OnGUI call, so it keeps moving while Time.timeScale
	/// is 0.
	/// </summary>
	private float htpTime;
	
	private GameManager gm;
	
	public bool asyncGame = false;
	
	/// <summary>
	/// Guard that lets uploadMyGame start its coroutine only once, even when it is reached on every
	/// input event or every frame.
	/// </summary>
	public bool isUploading = false;

	/// <summary>
	/// swayTime is when the sway last reversed, and swayPos is the direction of the current swing.
	/// </summary>
	private float swayTime;
	private int swayPos = 0;
	
	/// <summary>
	/// Largest camera roll in degrees, scaled by cups made out of 10.
	/// </summary>
	private int cameraSwayLeft = 25;
	
	/// <summary>
	/// Seconds per swing.
	/// </summary>
	private float swayTimeChange = 3f;
	
	/// <summary>
	/// 0 and 1 are the rule sets this class tests. Under 1, cups are resolved on every state change
	/// and a made first and second ball can earn an extra shot.
	/// </summary>
	public int ruleSet = 0;
	
	private bool cameraSway = false;
	
	/// <summary>
	/// Both flags come from gm.tm in Start. Finals skip the time limit.
	/// </summary>
	public bool tourneyFinalsMatch = false;
	
	public bool tourneyGame = false;

	/// <summary>
	/// Extra-shot bookkeeping for ruleSet 1. setState clears all three flags when a first-ball
	/// state is entered or an extra ball is current.
	/// </summary>
	public bool madefirstshot = false;
	public bool madesecondshot = false;

	public bool thirdShotActivated = false;
	
	/// <summary>
	/// True when the local player's FBID equals the stored pl2id field. It decides which cup string
	/// and which last count go to which team, both on load and on upload.
	/// </summary>
	private bool asyncGamePl1 = false;
	
	/// <summary>
	/// Every spawned cup gets this 92-degree turn about y.
	/// </summary>
	private Quaternion cupRotation;
	

	
	
	
	// Use this for initialization
	void Start () 
	{
		// Among all objects tagged GameManager, the last one with origGM set wins. With none, gm
		// stays null and the else branch below quits.
		GameObject[] gms = GameObject.FindGameObjectsWithTag("GameManager");
		foreach(GameObject g in gms)
		{
			if(g.GetComponent<GameManager>().origGM)
			{
				gm = g.GetComponent<GameManager>();
			}
		}
		
		myTransform = transform;
				
		// The font size scales with the display, e.g. a height of 720 gives 24.
		gs.fontSize = Screen.height/30;
		
		cupRotation = new Quaternion();
		cupRotation.eulerAngles = new Vector3(0f,92f,0f);
				
		if(gm)
		{
			asyncGame = false;
			gm.NullMenu();
			cameraSway = gm.cameraSway;
			ruleSet = gm.currentRuleSet;
			RenderSettings.skybox = gm.SkyboxTextures[gm.currentBar];
			lanvitorTable.GetComponent<MeshRenderer>().material = gm.TableSkin[gm.currentTable];
			
			// A tournament manager state above 0 marks a tournament game, and a round above 7
			// marks the finals.
			tourneyGame = gm.tm.GetState() > 0;
			tourneyFinalsMatch = gm.tm.GetRound() > 7;
			
			print(gm.nl.currentState);
			
			// An enabled lobby whose state is below -3 marks an online match. It is async when
			// player 2 is flagged async, otherwise live and networked.
			if(gm.nl.enabled && gm.nl.currentState < -3)
			{
				if(gm.myPlayer2.isAsyncNetworked)
				{
					gm.SetDebugTxt("Async Game");
					asyncGame = true;
					// Async games keep the two local player objects. A live game takes the lobby's
					// list and sets networkedGame, which routes later changes through RPCs.
					playerList = new LANVITORPlayer[2];
					playerList[0] = gm.myPlayer1;
					playerList[1] = gm.myPlayer2;
				}
				else
				{
					gm.SetDebugTxt("Loading Player List for Networked Game");
					playerList = gm.nl.playerList;
					networkedGame = true;
				}
			}
			else if(gm.playVsAI)
			{
				gm.SetDebugTxt("Starting Single Player Game vs AI");
				playerList = new LANVITORPlayer[2];
				gm.myPlayer1.SetLocalPlayer();
				playerList[0] = gm.myPlayer1;
				
				gm.myPlayer2.SetLocalAI();
				// In a tournament the AI keeps the name it already has.
				if(!tourneyGame)
					gm.myPlayer2.SetAllNames("Player Two");
				playerList[1] = gm.myPlayer2;
			}
			else
			{
				gm.SetDebugTxt("Starting Local Multiplayer Game");
				playerList = new LANVITORPlayer[2];
				gm.myPlayer1.SetLocalPlayer();
				playerList[0] = gm.myPlayer1;
				
				gm.myPlayer2.SetLocalPlayer();
				gm.myPlayer2.SetAllNames("Player Two");
				playerList[1] = gm.myPlayer2;
			}
				
			isNetworkedGame = gm.playOnline;
			
			teamsOfOne = gm.teamsOfOne;
			
			localMP = gm.playLocalMP;
		}
		else
		{
			print("ERRRORRR -NO GM");
			Application.Quit();
		}
		
		// Kinematic holds ball 1 on player 1's spot until AddForce releases it.
		ball1.position = ballpos1.position;
		ball1.rigidbody.isKinematic = true;
		
		if(asyncGame)
		{
			// Fields by position: 0 game id, 1 and 2 player ids, 3 and 4 cup strings, 5 turn, 6
			// comma options. Options are rule set, rebuttal flag, overtime count, bar index, sway
			// flag, and two last-made counts.
			string[] asyncGameVars = gm.nl.asyncGameVars.Split('\t');
			
			gm.SetDebugTxt("" +
				"gameid: " + asyncGameVars[0] + "\n" +
				"pl1id: " + asyncGameVars[1] + "\n" +
				"pl2id: " + asyncGameVars[2] + "\n" +
				"t1cups: " + asyncGameVars[3] + "\n" +
				"t2cups: " + asyncGameVars[4] + "\n" +
				"turn: " + asyncGameVars[5] + "\n" +
				"options: " + asyncGameVars[6]
				);
			
			if(asyncGameVars[0] != String.Empty)
			{
				gameid = int.Parse(asyncGameVars[0]);
			}
			else
			{
				gameid = -1;
			}
			
			string[] ops = asyncGameVars[6].Split(',');
			
			ruleSet = int.Parse(ops[0]);
			gm.currentRuleSet = ruleSet;
			// The cup strings and the two last counts are read in swapped order depending on
			// whether the local id is the stored pl2id. uploadMyGame uses the same flag to order
			// its counts.
			if(asyncGameVars[2] == gm.myPlayer1.FBID)
			{
				asyncGamePl1 = true;
				SpawnCupSet(asyncGameVars[3], asyncGameVars[4]);
				Team1CupsMadeLast = int.Parse(ops[6]);
				Team2CupsMadeLast = int.Parse(ops[5]);
			}
			else
			{
				asyncGamePl1 = false;
				SpawnCupSet(asyncGameVars[4], asyncGameVars[3]);
				Team1CupsMadeLast = int.Parse(ops[5]);
				Team2CupsMadeLast = int.Parse(ops[6]);
			}
			
			// Only "0" means not in rebuttal; any other text turns rebuttal on.
			if(ops[1] == "0")
				inRebuttal = false;
			else
				inRebuttal = true;
			
			OTNum = int.Parse(ops[2]);
			
			gm.currentBar = int.Parse(ops[3]);
			
			gm.SetDebugTxt("sway: " + ops[4]);
			
			// Only "1" turns sway on. The value is also written to gm, and the local field copies
			// it.
			if(ops[4] == "1")
				gm.cameraSway = true;
			else
				gm.cameraSway = false;
			
			cameraSway = gm.cameraSway;
			
			turn = int.Parse(asyncGameVars[5]);
		}
		else
		{
			// Full racks of 10 cups for both sides.
			SpawnCups(10);
		}
	}
	
	public void QuitGame()
	{
		// The pause menu sets the time scale to 0, so it is restored before the menu scene loads.
		Time.timeScale = 1f;
		
		// -1 is below the > 0 test Start uses, so the next level does not treat itself as a
		// tournament game.
		if(tourneyGame || tourneyFinalsMatch)
			gm.tm.setState(-1);
		
		if(gm.nl.enabled)
			gm.nl.enabled = false;
		
		gm.MainMenu();
		Application.LoadLevel("menu");
	}
	
	public void QuitBackToTourney()
	{
		// Both scores go to the tournament manager before the menu scene loads.
		gm.TourneyMode(Team1CupsMade, Team2CupsMade);
		
		Application.LoadLevel("menu");
	}
	
	void Update () 
	{
		// While any menu page is open, camera, input, AI and timers all stop; OnGUI keeps drawing.
		if(menuPhase != MENUPHASE_NULL)
			return;
		
		HandleCameraMovements();
		
		// Touch phases map to HandleTouching phases 0, 1 and 2. Canceled touches are ignored.
		if(Input.touchCount > 0)
		{
			if(Input.touches[0].phase == TouchPhase.Began)
			{
				HandleTouching(0,0);
			}
			else if(Input.touches[0].phase == TouchPhase.Stationary || Input.touches[0].phase == TouchPhase.Moved)
			{
				HandleTouching(0,1);
			}
			else if(Input.touches[0].phase == TouchPhase.Ended)
			{
				HandleTouching(0,2);
			}
		}
		
		// Mouse down, held and up map to the same phases. The else-if chain handles one mouse
		// phase per frame.
		if(Input.GetMouseButtonDown(0))
		{
			HandleTouching(1,0);
		}
		else if(Input.GetMouseButton(0))
		{
			HandleTouching(1,1);
		}
		else if(Input.GetMouseButtonUp(0))
		{
			HandleTouching(1,2);
		}
		
		currentTime += Time.deltaTime;
		
		// Every shot state and ENDGAME are numbered above SHOWSCORE, so the clock runs from the
		// first score view to the end.
		if(currentState >= STATE_SHOWSCORE)
			gameTime += Time.deltaTime;
	}
	
	/// <summary>
	/// type 0 is touch, 1 is mouse; phase 0 is began, 1 is held or moved, 2 is released. A shot
	/// needs three things: a press inside the centre square (3/8 to 5/8 of each axis), at least one
	/// held/moved frame (touchMoved), and a release. The press is ignored within 0.3 s of a state
	/// change, so the tap that ends a state cannot start a shot.
	/// </summary>
	public void HandleTouching(int type, int phase)
	{
		// Aiming needs a shot state (ENDGAME and the B0_R states are in no shot set), a shooter
		// controlled on this device, and no ball in flight.
		if(currentState > STATE_SHOWSCORE)
		{
			if( (!ballLaunched && IsPlayer1Shot() && (playerList[0].isLocal || playerList[0].isLocalInNetworkedGame)) ||
				(!ballLaunched && IsPlayer2Shot() && (playerList[1].isLocal || playerList[1].isLocalInNetworkedGame)))
			{
				// A held or moved frame counts only after a press that was accepted.
				if(phase == 1 && touchBegan)
				{
					touchMoved = true;
				}
				else if(phase == 0 && currentTime > 0.3f)
				{
					if(type == 1)
					{
						// Mouse y is measured from the bottom, so it is flipped before the test.
						// The bounds use integer division, e.g. a width of 1000 gives 375 to 624
						// across.
						if(	Input.mousePosition.x >= Screen.width*3/8 &&
							Input.mousePosition.x < Screen.width*5/8 &&
							Screen.height - Input.mousePosition.y >= Screen.height*3/8 &&
							Screen.height - Input.mousePosition.y < Screen.height*5/8)
						{
							touchBegan = true;
						}
					}
					
					if(type == 0)
					{
						if(	Input.touches[0].position.x >= Screen.width*3/8 &&
						 	Input.touches[0].position.x < Screen.width*5/8 &&
						 	Screen.height - Input.touches[0].position.y >= Screen.height*3/8 &&
						 	Screen.height - Input.touches[0].position.y < Screen.height*5/8)
						{
							touchBegan = true;
						}
					}
				}
				
				// Once a press is accepted, the pointer is tracked every frame, and the press
				// frame also sets startSTP.
				if(touchBegan)
				{
					if(type == 0)
						screenTouchPos = Input.touches[0].position;
					else if(type == 1)
						screenTouchPos = Input.mousePosition;
					
					if(phase == 0)
						startSTP = screenTouchPos;
				}
				
				// A release after movement fires an adaptive shot (-1) that uses the shooter's
				// chosen shot type; both flags reset so the next shot needs a new press.
				if(phase == 2 && touchBegan && touchMoved && !ballLaunched)
				{
					LaunchBall(-1);
						
					touchBegan = false;
					touchMoved = false;
				}
			}
		}
		
		// The first touch or mouse event of the match leaves the start state. setState turns RPS
		// into the first shot state.
		if(currentState == STATE_STARTMATCH)
		{
			NetworkSetState(STATE_RPS);
		}
		
		// Game over routes by mode. Because this runs on every input event, isUploading keeps the
		// async upload from repeating.
		if(currentState == STATE_ENDGAME)
		{
			if(tourneyGame)
				QuitBackToTourney();
			else if(asyncGame)
			{
				if(!isUploading)
					uploadMyGame();
			}
			else
				QuitGame();
		}
		
		// Any input during the score view advances at once. Without input, HandleCameraMovements
		// advances after killTime.
		if(currentState == STATE_SHOWSCORE)
		{
			gm.SetDebugTxt("LASTSTATE: " + lastState);
			NextStateAfterShowScore();
		}
	}

	/// <summary>
	/// Encodes each remaining "Cup2" cup as one slot digit, the same digits SpawnCupSet reads back.
	/// Digits come from the z coordinate in hundredths, with x used to tell rows apart. E.g. z -0.08
	/// with x 1.79 is '8', otherwise '2'. A z that matches no case is logged and encoded as '0'.
	/// </summary>
	void uploadMyGame()
	{
		string myCups = "";
		
		// Only cups tagged "Cup2" are encoded, one digit each, in the order the tag search returns
		// them.
		GameObject[] cups = GameObject.FindGameObjectsWithTag("Cup2");
		
		foreach(GameObject cup in cups )
		{
			// Rounding to hundredths absorbs float drift, e.g. a z of 0.0799 becomes 8.
			switch(Mathf.RoundToInt(cup.transform.position.z * 100f))
			{
			case -24:
				myCups += "9";
				break;
			case 24:
				myCups += "6";
				break;
			case -16:
				myCups += "5";
				break;
			case 16:
				myCups += "3";
				break;
			case -8:
				// The 1.78 cut splits the row at x 1.79 from nearer cups at the same z.
				if(cup.transform.position.x >= (1.79f-0.01f))
					myCups += "8";
				else
					myCups += "2";
				break;
			case 8:
				if(cup.transform.position.x >= (1.79f-0.01f))
					myCups += "7";
				else
					myCups += "1";
				break;
			case 0:
				// At z 0, any cup at x 1.64 or beyond gives '4' and nearer ones give '0'.
				// SpawnCupSet places '4' at 1.65 for long strings and 1.79 for 3 to 6 digits.
				if(cup.transform.position.x >= (1.65f-0.01f))
					myCups += "4";
				else
					myCups += "0";
				break;
			default:
				gm.SetDebugTxt("ERROR 12342");
				myCups += "0";
				break;
			}
		}
		
		gm.SetDebugTxt("My Cups: " + myCups);
		
		// The upload sends the id as a string, the rule set, the local id and name, rebuttal and
		// ended as 0/1, the overtime count and the cup digits. The two last counts follow, ordered
		// by asyncGamePl1.
		StartCoroutine(gm.nl.uploadGame(
			gameid + "",
			ruleSet,
			gm.myPlayer1.FBID,
			gm.myPlayer1.plName,
			inRebuttal?1:0,
			OTNum,
			myCups,
			currentState == STATE_ENDGAME?1:0,
			asyncGamePl1?Team1CupsMadeLast:Team2CupsMadeLast,
			asyncGamePl1?Team2CupsMadeLast:Team1CupsMadeLast
		));
		
		
		// Set after the coroutine starts, so later calls from game over or the score view skip the
		// upload.
		isUploading = true;
	}
	
	public void NextStateAfterShowScore()
	{
		// Player 1's turn ends after ball 2, after ball 2 in async rebuttal, or after the extra
		// ball. In async games without an extra shot the turn is uploaded instead of passing on
		// locally.
		if(lastState == STATE_PLAYER1B2 || (asyncGame && lastState == STATE_PLAYER1B2_R) || lastState == STATE_PLAYER1B3)
		{
			if(asyncGame && !thirdShotActivated)
			{
				if(!isUploading)
					uploadMyGame();
			}
			else
			{
				// An earned extra ball keeps player 1 shooting with ball 1 on ballpos1. Otherwise
				// ball 1 moves to ballpos2 for player 2.
				if(thirdShotActivated)
				{
					NetworkSetState(STATE_PLAYER1B3);
					NetworkResetBallPos(1,1);
				}
				else
				{
					NetworkSetState(STATE_PLAYER2B1);
					NetworkResetBallPos(1,2);
				}
			}
		}
		else if(lastState == STATE_PLAYER2B2)
		{
			if(thirdShotActivated)
			{
				NetworkSetState(STATE_PLAYER2B3);
				NetworkResetBallPos(1,2);
			}
			else
			{
				NetworkSetState(STATE_PLAYER1B1);
				NetworkResetBallPos(1,1);
			}
		}
		else if(lastState == STATE_PLAYER1B3)
		{
			NetworkSetState(STATE_PLAYER2B1);
			NetworkResetBallPos(1,2);
		}
		else if(lastState == STATE_PLAYER2B3)
		{
			NetworkSetState(STATE_PLAYER1B1);
			NetworkResetBallPos(1,1);
		}
		else if(lastState == STATE_PLAYER2B0_R)
		{
			NetworkSetState(STATE_PLAYER2B1_R);
			NetworkResetBallPos(1,2);
		}
		else if(lastState == STATE_PLAYER1B0_R)
		{
			NetworkSetState(STATE_PLAYER1B1_R);
			NetworkResetBallPos(1,1);
		}
		else if(lastState == STATE_PLAYER1B2_R)
		{
			NetworkSetState(STATE_PLAYER2B1_R);
			NetworkResetBallPos(1,2);
		}
		else if(lastState == STATE_PLAYER2B2_R)
		{
			NetworkSetState(STATE_PLAYER1B1_R);
			NetworkResetBallPos(1,1);
		}
		else if(lastState == STATE_PLAYER1B1_R)
		{
			NetworkSetState(STATE_PLAYER1B2_R);
			NetworkResetBallPos(2,1);
		}
		else if(lastState == STATE_PLAYER2B1_R)
		{
			NetworkSetState(STATE_PLAYER2B2_R);
			NetworkResetBallPos(2,2);
		}
	}
	
	public void OnGUI()
	{
		// Any open page dims the middle half of the screen with a panel texture.
		if(menuPhase > MENUPHASE_NULL)
		{
			GUI.DrawTexture(new Rect(Screen.width*0.25f,Screen.height*0.25f,Screen.width*0.5f,Screen.height*0.5f),gm.textures[15]);
			
		}
		
		if(menuPhase == MENUPHASE_SHOWMENU)
		{
			if(GUI.Button(new Rect(Screen.width*0.33f,Screen.height*0.25f,Screen.width*0.33f,Screen.height*0.16667f),"QUIT",gm.gs_main))
			{
				// Networked games end the lobby session before leaving.
				if(networkedGame || isNetworkedGame)
				{
					gm.nl.EndGame();
				}
				
				QuitGame();
			}
			
			if(GUI.Button(new Rect(Screen.width*0.33f,Screen.height*0.583333f,Screen.width*0.33f,Screen.height*0.16667f),"Back To Game",gm.gs_main))
			{
				UnPause();
			}
			
			if(GUI.Button(new Rect(Screen.width*0.33f,Screen.height*0.41666666f,Screen.width*0.33f,Screen.height*0.16667f),"How To Play",gm.gs_main))
			{
				menuPhase = MENUPHASE_SHOWHTP1;
			}
		}
		
		else if(menuPhase >= MENUPHASE_SHOWHTP1)
		{
			GUI.DrawTexture(new Rect(Screen.width*0.1f,Screen.height*0.1f,Screen.width*0.8f,Screen.height*0.8f),gm.textures[15]);
			
			GUI.Label(new Rect(Screen.width*0.2f,Screen.height*0.8f,Screen.width*0.2f,Screen.height*0.1f),"Continue",gm.gs_main);
			
			// An unlabeled button under the drawn "Continue" label steps to the next page and
			// restarts its timer. The last page returns to the pause menu.
			if(GUI.Button(new Rect(Screen.width*0.25f,Screen.height*0.7f,Screen.width*0.33f,Screen.height*0.2f),"",gm.gs_main))
			{
				if(menuPhase == MENUPHASE_SHOWHTP_LAST)
				{
					menuPhase = MENUPHASE_SHOWMENU;
				}
				else
				{
					menuPhase++;
					htpTime = 0f;
				}
			}
			
			// The last page has no Skip button, only Continue.
			if(menuPhase != MENUPHASE_SHOWHTP_LAST)
			{
				GUI.Label(new Rect(Screen.width*0.6f,Screen.height*0.8f,Screen.width*0.2f,Screen.height*0.1f),"Skip",gm.gs_main);
				
				if(GUI.Button(new Rect(Screen.width*0.5f,Screen.height*0.7f,Screen.width*0.33f,Screen.height*0.2f),"",gm.gs_main))
				{
					menuPhase = MENUPHASE_SHOWMENU;
				}
			}
		}
		
		if(menuPhase == MENUPHASE_SHOWHTP1)
		{

			GUI.DrawTexture(new Rect(Screen.width*0.5f-Screen.height*0.1f,Screen.height*0.15f,Screen.height*0.2f,Screen.height*0.2f),gm.textures[14],ScaleMode.ScaleToFit);

			GUI.DrawTexture(new Rect(Screen.width*0.3f,Screen.height*0.4f,Screen.width*0.4f,Screen.height*0.2f),htp_textures[0]);

			GUI.Label(new Rect(Screen.width*0.3f,Screen.height*0.5f,Screen.width*0.4f,Screen.height*0.4f),"Beer Pong is played with two teams\n attempting to remove each other's cups\n with ping pong balls.",gm.gs_center_smaller);
		}
		else if(menuPhase == MENUPHASE_SHOWHTP2)
		{
			// Textures 1 to 4 change every 2 seconds and then stay on 4, since htpTime resets only
			// when the page changes.
			if(htpTime < 2f)
			{
				GUI.DrawTexture(new Rect(Screen.width*0.3f,Screen.height*0.2f,Screen.width*0.4f,Screen.height*0.35f),htp_textures[1]);
			}
			else if(htpTime < 4f)
			{
				GUI.DrawTexture(new Rect(Screen.width*0.3f,Screen.height*0.2f,Screen.width*0.4f,Screen.height*0.35f),htp_textures[2]);
			}
			else if(htpTime < 6f)
			{
				GUI.DrawTexture(new Rect(Screen.width*0.3f,Screen.height*0.2f,Screen.width*0.4f,Screen.height*0.35f),htp_textures[3]);
			}
			else
			{
				GUI.DrawTexture(new Rect(Screen.width*0.3f,Screen.height*0.2f,Screen.width*0.4f,Screen.height*0.35f),htp_textures[4]);
			}

			GUI.Label(new Rect(Screen.width*0.3f,Screen.height*0.5f,Screen.width*0.4f,Screen.height*0.4f),"Touch the screen in the middle, \nthen drag either up or down \nto power your shot.",gm.gs_center_smaller);
						
			htpTime += Time.fixedDeltaTime;

		}
		else if(menuPhase == MENUPHASE_SHOWHTP3)
		{
			GUI.DrawTexture(new Rect(Screen.width*0.3f,Screen.height*0.2f,Screen.width*0.4f,Screen.height*0.35f),htp_textures[5]);
			
			GUI.Label(new Rect(Screen.width*0.3f,Screen.height*0.5f,Screen.width*0.4f,Screen.height*0.4f),"Let go to launch it!\n If it makes it into a cup,\n the cup will be removed.",gm.gs_center_smaller);
		}
		else if(menuPhase == MENUPHASE_SHOWHTP_LAST)
		{
			GUI.DrawTexture(new Rect(Screen.width*0.33f,Screen.height*0.2f,Screen.width*0.33f,Screen.height*0.4f),htp_textures[6],ScaleMode.ScaleToFit);
			
			GUI.Label(new Rect(Screen.width*0.3f,Screen.height*0.5f,Screen.width*0.4f,Screen.height*0.4f),"Making both your shots on your turn \nwill get you your balls back.",gm.gs_center_smaller);
		}
		
		// Top-right clock: remaining time or "EXP" for timed tournament games, elapsed time
		// otherwise. E.g. 50 s left shows 00:50, and 125.4 s elapsed shows 02:05.
		GUI.DrawTexture(new Rect(Screen.width*0.9f,0,Screen.width*0.1f,Screen.height*0.05f),gm.textures[15]);
		if(tourneyGame && !tourneyFinalsMatch)
		{
			if(gameTime >= totalTime)
				GUI.Label(new Rect(Screen.width*0.9f,0,Screen.width*0.1f,Screen.height*0.05f),"EXP",gm.gs_main);
			else
				GUI.Label(new Rect(Screen.width*0.9f,0,Screen.width*0.1f,Screen.height*0.05f),"" + ((int)(totalTime-gameTime)/60).ToString("00") + ":" + ((int)((totalTime-gameTime)%60)).ToString("00"),gm.gs_main);
		}
		else
			GUI.Label(new Rect(Screen.width*0.9f,0,Screen.width*0.1f,Screen.height*0.05f),"" + ((int)(gameTime)/60).ToString("00") + ":" + ((int)(gameTime%60f)).ToString("00"),gm.gs_main);
		
		
		
		// The banner shows in states 9 to 14 and whenever the rebuttal flag is set.
		if((currentState >= STATE_PLAYER1B0_R && currentState != STATE_ENDGAME) || inRebuttal)
		{
			GUI.DrawTexture(new Rect(Screen.width*0.5f,Screen.height*0.95f,Screen.width*0.25f,Screen.height*0.05f),gm.textures[15]);
			GUI.Label(new Rect(Screen.width*0.5f,Screen.height*0.95f,Screen.width*0.25f,Screen.height*0.05f),"IN REBUTTAL",gm.gs_main);
		}
		
		if(OTNum > 0)
		{
			GUI.DrawTexture(new Rect(Screen.width*0.75f,0,Screen.width*0.15f,Screen.height*0.05f),gm.textures[15]);
			GUI.Label(new Rect(Screen.width*0.75f,0,Screen.width*0.15f,Screen.height*0.05f),"" + OTNum + " OT",gm.gs_main);
		}
		
		//player stats
		if(currentState < STATE_PLAYER1B1 || currentState == STATE_ENDGAME)
		{
			GUI.DrawTexture(new Rect(Screen.width*0.25f,Screen.height*0.55f,Screen.width*0.5f,Screen.height*0.3f),gm.textures[15]);
			GUI.Label(new Rect(Screen.width*0.3f,Screen.height*0.575f,Screen.width*0.5f,Screen.height*0.05f),playerList[0].plName,gm.gs_leftalign);
			GUI.Label(new Rect(Screen.width*0.3f,Screen.height*0.725f,Screen.width*0.5f,Screen.height*0.05f),playerList[1].plName,gm.gs_leftalign);
			
			GUI.Label(new Rect(Screen.width*0.35f,Screen.height*0.625f,Screen.width*0.5f,Screen.height*0.05f),"Cups Made: " + Team1CupsMade,gm.gs_leftalign);
			GUI.Label(new Rect(Screen.width*0.35f,Screen.height*0.775f,Screen.width*0.5f,Screen.height*0.05f),"Cups Made: " + Team2CupsMade,gm.gs_leftalign);
			
			if(asyncGame)
			{}
		}
		
		// The top bar names the shooter; with no shot state it names the match type, using "Async
		// Game" for any networked match.
		GUI.DrawTexture(new Rect(0,0,Screen.width*0.5f,Screen.height*0.05f),gm.textures[15]);
		if(IsPlayer1Shot())
		{
			GUI.Label(new Rect(0,0,Screen.width*0.5f,Screen.height*0.05f),playerList[0].plName,gm.gs_main);
		}
		else if(IsPlayer2Shot())
		{
			GUI.Label(new Rect(0,0,Screen.width*0.5f,Screen.height*0.05f),playerList[1].plName,gm.gs_main);
		}
		else if(tourneyGame)
		{
			GUI.Label(new Rect(0,0,Screen.width*0.5f,Screen.height*0.05f),"Tournament Match",gm.gs_main);
		}
		else if(isNetworkedGame || networkedGame)
		{
			GUI.Label(new Rect(0,0,Screen.width*0.5f,Screen.height*0.05f),"Async Game",gm.gs_main);
		}
		else
		{
			GUI.Label(new Rect(0,0,Screen.width*0.5f,Screen.height*0.05f),"Exhibition Game",gm.gs_main);
		}
		
		GUI.DrawTexture(new Rect(Screen.width*0.5f,0,Screen.width*0.25f,Screen.height*0.05f),gm.textures[15]);
		// The ball-number bar reads "Mid-Round" in every state that is not a ball-1, ball-2 or
		// extra-ball shot, such as the score view.
		if(IsBall1Shot())
		{
			GUI.Label(new Rect(Screen.width*0.5f,0,Screen.width*0.25f,Screen.height*0.05f),"Shot 1/2",gm.gs_main);
		}
		else if(IsBall2Shot())
		{
			GUI.Label(new Rect(Screen.width*0.5f,0,Screen.width*0.25f,Screen.height*0.05f),"Shot 2/2",gm.gs_main);
		}
		else if(IsBall3Shot())
		{
			GUI.Label(new Rect(Screen.width*0.5f,0,Screen.width*0.25f,Screen.height*0.05f),"Extra Shot",gm.gs_main);
		}
		else
		{
			GUI.Label(new Rect(Screen.width*0.5f,0,Screen.width*0.25f,Screen.height*0.05f),"Mid-Round",gm.gs_main);
		}
		
		if(currentState == STATE_ENDGAME)
		{
			GUI.DrawTexture(new Rect(Screen.width*0.25f,Screen.height*0.4f,Screen.width*0.5f,Screen.height*0.1f),gm.textures[15]);
			GUI.Label(new Rect(Screen.width*0.25f,Screen.height*0.4f,Screen.width*0.5f,Screen.height*0.1f),"GAME OVER",gm.gs_main);
		}
		
		GUI.DrawTexture(new Rect(Screen.width*0,Screen.height*0.95f,Screen.width*0.5f,Screen.height*0.05f),gm.textures[15]);
		// The shot-type button edits gm.myPlayer1's type when player 1 is local and shooting or
		// while an AI player 2 shoots. The next branch mirrors this for gm.myPlayer2, and each
		// click cycles 0, 1, 2 and back to 0.
		if((IsPlayer1Shot() && playerList[0].isLocal) || (IsPlayer2Shot() && playerList[1].isAI))
		{
			if(GUI.Button(new Rect(Screen.width*0,Screen.height*0.95f,Screen.width*0.5f,Screen.height*0.05f),"Shot Type: " + GetShotTypeName(gm.myPlayer1.currentShotType),gm.gs_main))
			{
				gm.myPlayer1.currentShotType++;
				if(gm.myPlayer1.currentShotType > 2)
					gm.myPlayer1.currentShotType = 0;
			}
		}
		else if((IsPlayer2Shot() && playerList[1].isLocal) || (IsPlayer1Shot() && playerList[0].isAI))
		{
			if(GUI.Button(new Rect(Screen.width*0,Screen.height*0.95f,Screen.width*0.5f,Screen.height*0.05f),"Shot Type: " + GetShotTypeName(gm.myPlayer2.currentShotType),gm.gs_main))
			{
				gm.myPlayer2.currentShotType++;
				if(gm.myPlayer2.currentShotType > 2)
					gm.myPlayer2.currentShotType = 0;
			}
		}
		
		if((IsPlayer1Shot() && playerList[0].isAI) || (IsPlayer2Shot() && playerList[1].isAI))
		{
			// The notice blinks, showing for the first 0.75 s of each 1.5 s.
			if((Time.time % 1.5f) <= 0.75f)
			{
				GUI.Label(new Rect(Screen.width*0.25f,Screen.height*0.1f,Screen.width*0.5f,Screen.height*0.05f),"Opponent Shooting...",gm.gs_White_Center);
			}
		}
		
		GUI.DrawTexture(new Rect(Screen.width*0.75f,Screen.height*0.95f,Screen.width*0.25f,Screen.height*0.05f),gm.textures[15]);
		// The same button opens and closes the pause menu.
		if(GUI.Button(new Rect(Screen.width*0.75f,Screen.height*0.95f,Screen.width*0.25f,Screen.height*0.05f),"MENU",gm.gs_main))
		{
			if(menuPhase != MENUPHASE_SHOWMENU)
				Pause();
			else
				UnPause();
		}
		
		// The live drag draws markers at the press point and at 1/4, 1/2 and 3/4 of the way, each
		// 26 px and centred, plus a 100 px marker at the pointer, with y flipped for GUI space.
		// E.g. on a 600 px screen a drag from y 300 to 200 puts markers at GUI y 300, 325, 350 and
		// 375.
		if(touchMoved)
		{
			GUI.Label(new Rect(startSTP.x - 13f,Screen.height - startSTP.y - 13f,26,26), trans);
			
			GUI.Label(new Rect((screenTouchPos.x - startSTP.x)/4f + startSTP.x - 13f,Screen.height - ((screenTouchPos.y - startSTP.y)/4f + startSTP.y) - 13f,26,26), trans);
			GUI.Label(new Rect((screenTouchPos.x - startSTP.x)/2f + startSTP.x - 13f,Screen.height - ((screenTouchPos.y - startSTP.y)/2f + startSTP.y) - 13f,26,26), trans);
			GUI.Label(new Rect((screenTouchPos.x - startSTP.x)*3f/4f + startSTP.x - 13f,Screen.height - ((screenTouchPos.y - startSTP.y)*3f/4f + startSTP.y) - 13f,26,26), trans);
			
			GUI.Label(new Rect(screenTouchPos.x - 50f,Screen.height - screenTouchPos.y - 50f,100,100), trans);
			
			// Alongside the live drag, the shooter's previous launch, stored by LaunchBall, is
			// drawn with trans_r. It is skipped when that stored start x is 0.
			if(currentState == STATE_PLAYER1B1 || currentState == STATE_PLAYER1B2 || currentState == STATE_PLAYER1B1_R || currentState == STATE_PLAYER1B2_R)
			{
				if(playerList[0].startSTP.x != 0f)
				{
					GUI.Label(new Rect(playerList[0].startSTP.x - 13f,Screen.height - playerList[0].startSTP.y - 13f,26,26), trans_r);
			
					GUI.Label(new Rect((playerList[0].screenTouchPos.x - playerList[0].startSTP.x)/4f + playerList[0].startSTP.x - 13f,Screen.height - ((playerList[0].screenTouchPos.y - playerList[0].startSTP.y)/4f + playerList[0].startSTP.y) - 13f,26,26), trans_r);
					GUI.Label(new Rect((playerList[0].screenTouchPos.x - playerList[0].startSTP.x)/2f + playerList[0].startSTP.x - 13f,Screen.height - ((playerList[0].screenTouchPos.y - playerList[0].startSTP.y)/2f + playerList[0].startSTP.y) - 13f,26,26), trans_r);
					GUI.Label(new Rect((playerList[0].screenTouchPos.x - playerList[0].startSTP.x)*3f/4f + playerList[0].startSTP.x - 13f,Screen.height - ((playerList[0].screenTouchPos.y - playerList[0].startSTP.y)*3f/4f + playerList[0].startSTP.y) - 13f,26,26), trans_r);
				
					GUI.Label(new Rect(playerList[0].screenTouchPos.x - 50f,Screen.height - playerList[0].screenTouchPos.y - 50f,100,100), trans_r);
				}
			}
			else if(currentState == STATE_PLAYER2B1 || currentState == STATE_PLAYER2B2 || currentState == STATE_PLAYER2B1_R || currentState == STATE_PLAYER2B2_R)
			{
				if(playerList[1].startSTP.x != 0f)
				{
					GUI.Label(new Rect(playerList[1].startSTP.x - 13f,Screen.height - playerList[1].startSTP.y - 13f,26,26), trans_r);
			
					GUI.Label(new Rect((playerList[1].screenTouchPos.x - playerList[1].startSTP.x)/4f + playerList[1].startSTP.x - 13f,Screen.height - ((playerList[1].screenTouchPos.y - playerList[1].startSTP.y)/4f + playerList[1].startSTP.y) - 13f,26,26), trans_r);
					GUI.Label(new Rect((playerList[1].screenTouchPos.x - playerList[1].startSTP.x)/2f + playerList[1].startSTP.x - 13f,Screen.height - ((playerList[1].screenTouchPos.y - playerList[1].startSTP.y)/2f + playerList[1].startSTP.y) - 13f,26,26), trans_r);
					GUI.Label(new Rect((playerList[1].screenTouchPos.x - playerList[1].startSTP.x)*3f/4f + playerList[1].startSTP.x - 13f,Screen.height - ((playerList[1].screenTouchPos.y - playerList[1].startSTP.y)*3f/4f + playerList[1].startSTP.y) - 13f,26,26), trans_r);
				
					GUI.Label(new Rect(playerList[1].screenTouchPos.x - 50f,Screen.height - playerList[1].screenTouchPos.y - 50f,100,100), trans_r);
				}
			}
		}
	}
	
	private string GetShotTypeName(int typ)
	{
		switch(typ)
		{
			case 0:
				return "Arc";
			case 1:
				return "Dart";
			case 2:
				return "Bounce";
		}
		// Values outside 0 to 2 show "N/A".
		return "N/A";
	}

	public void AIShot(int plnum)
	{
		//type
		int s =	UnityEngine.Random.Range(0,10);
		
		if(s < 6)
			s = 0;
		else if(s >= 6 && s < 9)
			s = 1;
		else
			s = 2;
		
		//target cup
		string target = "Cup";
		
		// Player 1 aims at "Cup2" cups and player 2 at "Cup" cups, one picked at random.
		if(plnum == 1)
			target = "Cup2";
		
		Vector3 targetPos = new Vector3(0,0,0);
		GameObject[] cups = GameObject.FindGameObjectsWithTag(target);
		
		targetPos = cups[UnityEngine.Random.Range(0,cups.Length)].transform.position;
		
		
		//x position
		float posIndexZ = 0f;
		
		//y position
		float posIndexX = 0f;
		
		int div = 0;
		int div2 = 0;
		
		// div sets the aim spread as (Range(0,div) - div/2)/1000 of the screen. E.g. 150 gives
		// -0.075 to 0.074, 20 gives -0.01 to 0.009, and with div 0 the integer Range returns 0, so
		// there is no spread.
		if(	(plnum == 1 && gm.myPlayer1.AIDifficulty == 0) || 
			(plnum == 2 && gm.myPlayer2.AIDifficulty == 0))
		{
			div = 150;
			div2 = 150;
		}
		else if((plnum == 1 && gm.myPlayer1.AIDifficulty == 1) || 
			(plnum == 2 && gm.myPlayer2.AIDifficulty == 1))
		{
			div = 70;
			div2 = 70;
		}
		else if((plnum == 1 && gm.myPlayer1.AIDifficulty == 2) || 
			(plnum == 2 && gm.myPlayer2.AIDifficulty == 2))
		{
			div = 20;
			div2 = 20;
		}
		else if((plnum == 1 && gm.myPlayer1.AIDifficulty == 3) || 
			(plnum == 2 && gm.myPlayer2.AIDifficulty == 3))
		{
			div = 20;
			div2 = 20;
		}
		
		float randOffsetY = ((UnityEngine.Random.Range(0,div) - (div/2))/1000f);
		float randOffsetZ = ((UnityEngine.Random.Range(0,div2) - (div2/2))/1000f);
		
		
		
		// The cup's lateral offset becomes a screen fraction, 0.08 per 0.1 of width, e.g. z 0.16
		// gives 0.2.
		posIndexZ = Mathf.Abs(targetPos.z)/0.08f * 0.1f;
		
		gm.SetDebugTxt((int)(Mathf.Abs(targetPos.x)*100) + " ----r");
		// The row comes from |x| truncated to hundredths, and each row pairs two values because
		// 1.79 can truncate to 178. Any other x leaves the vertical offset at 0.
		switch((int)(Mathf.Abs(targetPos.x)*100))
		{
			
			case 178:
			case 179:
				posIndexX = .34f;
				gm.SetDebugTxt("back row");
				break;
			case 164:
			case 165:
				posIndexX = .29f;
				gm.SetDebugTxt("second row");
				break;
			case 150:
			case 151:
				posIndexX = .25f;
				gm.SetDebugTxt("third row");
				break;
			case 137:
				posIndexX = .23f;
				gm.SetDebugTxt("front row");
				break;
			
		}
		
		// The two shooters' cameras face opposite ways, so the same z lands on opposite screen
		// sides and the sign flips.
		if((targetPos.z > 0 && IsPlayer1Shot()) || (targetPos.z < 0 && IsPlayer2Shot()))
		{
			posIndexZ = -posIndexZ;
		}
		
		// E.g. width 1000, offset 0.1 and no spread give x 400, clamped to the screen.
		float newX = Screen.width*(0.5f-posIndexZ+randOffsetY);
		
		if(newX > Screen.width)
			newX = Screen.width;
		else if(newX < 0)
			newX = 0;
		
		// E.g. height 600 and a back-row cup (0.34) give y 96, clamped the same way.
		float newY = Screen.height*(0.5f-posIndexX+randOffsetZ);
		
		if(newY > Screen.height)
			newY = Screen.height;
		else if(newY < 0)
			newY = 0;
		
		gm.SetDebugTxt("cup: " + targetPos + " - RAND: " + randOffsetY + "," + randOffsetZ);
		
		// Only the pointer is set. LaunchBall measures the drag from whatever startSTP already
		// holds.
		screenTouchPos = new Vector2(newX,newY);
		gm.SetDebugTxt("AISHOT" + s + " || " + (screenTouchPos.x/Screen.width) + "," + (screenTouchPos.y/Screen.height));
		
		LaunchBall(s);
	}
	
	/// <summary>
	/// The IsState variants test a given state; setState needs them because currentState still
	/// holds the old value there. The plain variants test currentState.
	/// </summary>
	private bool IsStatePlayer1Shot(int st)
	{
		if(st == STATE_PLAYER1B1 || st == STATE_PLAYER1B2 || st == STATE_PLAYER1B1_R || st == STATE_PLAYER1B2_R || st == STATE_PLAYER1B3)
			return true;
			
		return false;
	}
	
	private bool IsPlayer1Shot()
	{
		if(currentState == STATE_PLAYER1B1 || currentState == STATE_PLAYER1B2 || currentState == STATE_PLAYER1B1_R || currentState == STATE_PLAYER1B2_R || currentState == STATE_PLAYER1B3)
			return true;
			
		return false;
	}
	
	private bool IsStatePlayer2Shot(int st)
	{
		if(st == STATE_PLAYER2B1 || st == STATE_PLAYER2B2 || st == STATE_PLAYER2B1_R || st == STATE_PLAYER2B2_R || st == STATE_PLAYER2B3)
			return true;
			
		return false;
	}
	
	private bool IsPlayer2Shot()
	{
		if(currentState == STATE_PLAYER2B1 || currentState == STATE_PLAYER2B2 || currentState == STATE_PLAYER2B1_R || currentState == STATE_PLAYER2B2_R || currentState == STATE_PLAYER2B3)
			return true;
			
		return false;
	}
	
	private bool IsStateBall1Shot(int st)
	{
		if(st == STATE_PLAYER1B1 || st == STATE_PLAYER2B1 || st == STATE_PLAYER1B1_R || st == STATE_PLAYER2B1_R)
			return true;
			
		return false;
	}
	
	private bool IsBall1Shot()
	{
		if(currentState == STATE_PLAYER1B1 || currentState == STATE_PLAYER2B1 || currentState == STATE_PLAYER1B1_R || currentState == STATE_PLAYER2B1_R)
			return true;
			
		return false;
	}
	
	private bool IsStateBall2Shot(int st)
	{
		if(st == STATE_PLAYER1B2 || st == STATE_PLAYER2B2 || st == STATE_PLAYER1B2_R || st == STATE_PLAYER2B2_R)
			return true;
			
		return false;
	}
	
	private bool IsBall2Shot()
	{
		if(currentState == STATE_PLAYER1B2 || currentState == STATE_PLAYER2B2 || currentState == STATE_PLAYER1B2_R || currentState == STATE_PLAYER2B2_R)
			return true;
			
		return false;
	}

	/// <summary>
	/// Extra balls exist only outside rebuttal.
	/// </summary>
	private bool IsBall3Shot()
	{
		if(currentState == STATE_PLAYER1B3 || currentState == STATE_PLAYER2B3)
			return true;
			
		return false;
	}
	
	private void LaunchBall(int shtyp)
	{
		bool adaptiveShot = false;
		// Player drags pass -1. The shot type then comes from the shooter's stored choice, the
		// ball's roll follows the camera, and the drag is measured from the screen centre rather
		// than the press point.
		if(shtyp == -1)
		{
			adaptiveShot = true;
			
			startSTP = new Vector2(Screen.width/2,Screen.height/2);
		}

		// The ball is turned toward the far station: playerpos2 for player 1, playerpos1 for
		// player 2, or midtable when the stored shot type is bounce.
		int lookAtType = 0;
		//launch ball with shtyp 0 = arc, 1 = dart, 2 = bounce
		if(IsPlayer1Shot())
		{
			if(IsBall1Shot() || IsBall3Shot())
			{
				if(gm.myPlayer1.currentShotType == 2)
					lookAtType = 3;
				else
					lookAtType = 2;
			}
			else if(IsBall2Shot())
			{
				if(gm.myPlayer1.currentShotType == 2)
					lookAtType = 3;
				else
					lookAtType = 2;
			}
			
			// The drag is saved on the shooter so OnGUI can show it as the previous trail.
			playerList[0].screenTouchPos = screenTouchPos;
			playerList[0].startSTP = startSTP;
		}
		else
		{
			if(IsBall1Shot() || IsBall3Shot())
			{
				if(gm.myPlayer2.currentShotType == 2)
					lookAtType = 3;
				else
					lookAtType = 1;
			}
			else
			{
				if(gm.myPlayer2.currentShotType == 2)
					lookAtType = 3;
				else
					lookAtType = 1;
			}
			
			playerList[1].screenTouchPos = screenTouchPos;
			playerList[1].startSTP = startSTP;
		}

		gm.SetDebugTxt("startstp " + startSTP);
		// angleR is the sideways drag as a fraction of width (positive when the pointer ends left
		// of start); angleD is the vertical drag as a fraction of height.
		float angleR = (startSTP.x - screenTouchPos.x)/Screen.width;
		float angleD = (Mathf.Abs(screenTouchPos.y - startSTP.y))/Screen.height;
		
		// Arc: base (0,15,15), plus up to 12 on y and z and 5 sideways. E.g. a drag of a quarter
		// of the height adds 3, giving (0,18,18). The sideways term is mirrored between upward and
		// downward drags.
		if(	shtyp == 0 || 
			(adaptiveShot && 
				((IsPlayer1Shot() && gm.myPlayer1.currentShotType == 0) || 
				 (IsPlayer2Shot() && gm.myPlayer2.currentShotType == 0)))
			)
		{
			float maxAngleUp = 12f;
			float maxAngleLR = 5f;
			
			Vector3 launchangle = new Vector3(0,15f,15f);
			
			if(screenTouchPos.y < startSTP.y)
				launchangle += new Vector3(maxAngleLR * angleR,maxAngleUp * angleD,maxAngleUp * angleD);
			else
				launchangle += new Vector3(maxAngleLR * (angleR * -1f),maxAngleUp * angleD,maxAngleUp * angleD);
			
			gm.SetDebugTxt(launchangle);
			
			// First and extra shots use ball 1 and second shots use ball 2. Type 1 marks a real
			// launch, so the flight timer starts.
			if(IsBall1Shot() || IsBall3Shot())
				NetworkAddForce(1,launchangle,1,lookAtType,adaptiveShot);
			else
				NetworkAddForce(2,launchangle,1,lookAtType,adaptiveShot);
		}
		else if(	shtyp == 1 || 
			(adaptiveShot && 
				((IsPlayer1Shot() && gm.myPlayer1.currentShotType == 1) || 
				 (IsPlayer2Shot() && gm.myPlayer2.currentShotType == 1)))
			)
		{
			// Dart: a flat base of 28 forward, up to 50 more forward and 7 sideways, with no
			// upward term.
			float maxAngleUp = 50f;
			float maxAngleLR = 7f;
			Vector3 launchangle = new Vector3(0,0,28);

			if(screenTouchPos.y < startSTP.y)
				launchangle += new Vector3(maxAngleLR * angleR,0,maxAngleUp * angleD);
			else
				launchangle += new Vector3(maxAngleLR * (angleR * -1f),0,maxAngleUp * angleD);
			
			gm.SetDebugTxt(launchangle);
			if(IsBall1Shot() || IsBall3Shot())
				NetworkAddForce(1,launchangle,1,lookAtType,adaptiveShot);
			else
				NetworkAddForce(2,launchangle,1,lookAtType,adaptiveShot);
		}
		else if(	shtyp == 2 || 
			(adaptiveShot && 
				((IsPlayer1Shot() && gm.myPlayer1.currentShotType == 2) || 
				 (IsPlayer2Shot() && gm.myPlayer2.currentShotType == 2)))
			)
		{
			// Bounce: a small base (0,7.5,7.5), up to 15 more on y and z, and 4 sideways.
			float maxAngleUp = 15f;
			float maxAngleLR = 4f;
			Vector3 launchangle = new Vector3(0,7.5f,7.5f);

			if(screenTouchPos.y < startSTP.y)
				launchangle += new Vector3(maxAngleLR * angleR,maxAngleUp * angleD,maxAngleUp * angleD);
			else
				launchangle += new Vector3(maxAngleLR * (angleR * -1f),maxAngleUp * angleD,maxAngleUp * angleD);
			
			gm.SetDebugTxt(launchangle);
			if(IsBall1Shot() || IsBall3Shot())
				NetworkAddForce(1,launchangle,1,lookAtType,adaptiveShot);
			else
				NetworkAddForce(2,launchangle,1,lookAtType,adaptiveShot);
		}
	}
	

	public void NetworkResetBallPos(int ball, int pos)
	{
		gm.SetDebugTxt("resetting ball pos " + ball + " " + pos);
		
		// Networked games send a buffered RPC to all, which runs it on this peer too and keeps it
		// for peers that join later. Offline games call it directly.
		if(isNetworkedGame || networkedGame)
			networkView.RPC("ResetBallPos",RPCMode.AllBuffered,ball,pos);
		else
			ResetBallPos(ball,pos);
	}

	[RPC]
	public void ResetBallPos(int ball,int pos)
	{
		// pos 1 parks the ball on player 1's spot and pos 2 on player 2's; other values do
		// nothing.
		if(ball == 1)
		{
			if(pos == 1)
			{
				ball1.position = ballpos1.position;
				ball1.rigidbody.isKinematic = true;
			}
			else if(pos == 2)
			{
				ball1.position = ballpos2.position;
				ball1.rigidbody.isKinematic = true;
			}
		}
		else
		{
			if(pos == 1)
			{
				ball2.position = ballpos1.position;
				ball2.rigidbody.isKinematic = true;
			}
			else if(pos == 2)
			{
				ball2.position = ballpos2.position;
				ball2.rigidbody.isKinematic = true;
			}
		}
	}
	
	public void NetworkAddForce(int ball, Vector3 force, int type, int lookAtType, bool snapToCameraRot)
	{
		// Routed like NetworkResetBallPos.
		if(isNetworkedGame || networkedGame)
			networkView.RPC("AddForce",RPCMode.AllBuffered,ball,force,type,lookAtType,snapToCameraRot);
		else
			AddForce(ball,force,type,lookAtType,snapToCameraRot);
	}
	
	[RPC]
	public void AddForce(int ball, Vector3 force, int type, int lookAtType, bool snapToCameraRot)
	{
		gm.SetDebugTxt("ADDFORCE " + ball + " -- " + force);
		if(ball == 1)
		{
			// AddRelativeForce works in the ball's local axes, so the ball is first turned toward
			// its target.
			switch(lookAtType)
			{
			case 1:
				ball1.LookAt(playerpos1);
				break;
			case 2:
				ball1.LookAt(playerpos2);
				break;
			case 3:
				ball1.LookAt(midtable);
				break;
			}
			
			// A fifth of the camera's sway roll is copied to the ball, signed around 180 degrees.
			// E.g. a camera z of 350 gives -2 and 10 gives 2.
			if(snapToCameraRot)
			{
				float val = myTransform.eulerAngles.z/5f;
				if(myTransform.eulerAngles.z >= 180f)
				{val = -1f*((360f-myTransform.eulerAngles.z)/5f);
				}
				ball1.eulerAngles = new Vector3(ball1.eulerAngles.x,ball1.eulerAngles.y,val);
			}
			
			// The ball leaves kinematic mode before the force, because a kinematic body ignores
			// forces.
			ball1.GetComponent<BallScript>().ResetBallPhysics();
			ball1.rigidbody.isKinematic = false;
			ball1.rigidbody.AddRelativeForce(force);
			// Type 0 calls Blocked and starts no timer. Every LaunchBall call passes 1, which sets
			// ballLaunched and the launch time used by the timeout.
			if(type == 0)
			{
				ball1.GetComponent<BallScript>().Blocked();
			}
			else
			{
				ballLaunched = true;
				bLTime = Time.time;
			}
		}
		else
		{
			switch(lookAtType)
			{
			case 1:
				ball2.LookAt(playerpos1);
				break;
			case 2:
				ball2.LookAt(playerpos2);
				break;
			case 3:
				ball2.LookAt(midtable);
				break;
			}
			
			if(snapToCameraRot)
			{
				float val = myTransform.eulerAngles.z/5f;
				if(myTransform.eulerAngles.z >= 180f)
				{val = -1f*((360f-myTransform.eulerAngles.z)/5f);
				}
				
				ball2.eulerAngles = new Vector3(ball2.eulerAngles.x,ball2.eulerAngles.y,val);
			}
			ball2.GetComponent<BallScript>().ResetBallPhysics();
			ball2.rigidbody.isKinematic = false;
			ball2.rigidbody.AddRelativeForce(force);
			if(type == 0)
			{
				ball2.GetComponent<BallScript>().Blocked();
			}
			else
			{
				ballLaunched = true;
				bLTime = Time.time;
			}
		}
		
	}
	
	public void CupMade(GameObject cup)
	{
		gm.SetDebugTxt("CUPMADE");
		// Only the first two cups are stored. The same cup reported twice fills both slots, which
		// RemoveCups treats as a double.
		if(cupmade1 == null)
		{
			cupmade1 = cup;
		}
		else if(cupmade2 == null)
		{
			cupmade2 = cup;
		}
		
		//"Cup" is team 2
		if(cup.tag == "Cup")
			Team2CupsMade++;
		else
			Team1CupsMade++;
	}
	
	private void ResetBall()
	{
		//check to see if balls are on table
		gm.SetDebugTxt("Calling cups to check for balls");
		// && binds tighter, so this reads: (player 1 ball 2 or its rebuttal, and ruleSet 0) or
		// ruleSet 1 or (timed-out tournament and player 1 shooting). When it holds, CheckCups runs
		// on each "Cup2" cup.
		if((currentState == STATE_PLAYER1B2 || currentState == STATE_PLAYER1B2_R) && ruleSet == 0 || (ruleSet == 1 || (tourneyGame && gameTime >= totalTime && IsPlayer1Shot())))
		{
			GameObject[] cups = GameObject.FindGameObjectsWithTag("Cup2");
			
			foreach(GameObject cup in cups)
			{
				cup.transform.FindChild("GameObject").GetComponent<CupScript>().CheckCups();
			}
		}
		
		if((currentState == STATE_PLAYER2B2 || currentState == STATE_PLAYER2B2_R) && ruleSet == 0 || (ruleSet == 1 || (tourneyGame && gameTime >= totalTime && IsPlayer2Shot())))
		{
			GameObject[] cups = GameObject.FindGameObjectsWithTag("Cup");
			
			foreach(GameObject cup in cups)
			{
				cup.transform.FindChild("GameObject").GetComponent<CupScript>().CheckCups();
			}
		}
		
		// After ball 1, ball 2 is parked on the same shooter's spot and play moves straight to
		// ball 2. Cups are resolved only when the turn passes through the score view.
		if(currentState == STATE_PLAYER1B1)
		{
			ball2.position = ballpos1.position;
			ball2.rigidbody.isKinematic = true;
			setState(STATE_PLAYER1B2);
		}
		else if(currentState == STATE_PLAYER1B1_R)
		{
			ball2.position = ballpos1.position;
			ball2.rigidbody.isKinematic = true;
			setState(STATE_PLAYER1B2_R);
		}
		else if(currentState == STATE_PLAYER1B2)
		{
			setState(STATE_SHOWSCORE);
		}
		else if(currentState == STATE_PLAYER1B2_R)
		{
			setState(STATE_SHOWSCORE);
		}
		else if(currentState == STATE_PLAYER1B3)
		{
			setState(STATE_SHOWSCORE);
		}
		else if(currentState == STATE_PLAYER2B1)
		{
			ball2.position = ballpos2.position;
			ball2.rigidbody.isKinematic = true;
			setState(STATE_PLAYER2B2);
		}
		else if(currentState == STATE_PLAYER2B1_R)
		{
			ball2.position = ballpos2.position;
			ball2.rigidbody.isKinematic = true;
			setState(STATE_PLAYER2B2_R);
		}
		else if(currentState == STATE_PLAYER2B2)
		{
			setState(STATE_SHOWSCORE);
		}
		else if(currentState == STATE_PLAYER2B2_R)
		{
			setState(STATE_SHOWSCORE);
		}
		else if(currentState == STATE_PLAYER2B3)
		{
			setState(STATE_SHOWSCORE);
		}
		
		// Cleared last so input and the AI can launch again in the new state.
		ballLaunched = false;
	}
	
	public void HandleCameraMovements()
	{
		//camera rotation
		if(IsPlayer1Shot())
		{
			// This view belongs to player 1 in local play, when player 1 is this device's
			// networked player, or against an AI player 2. Before launch it sits at playerpos1
			// facing playerpos2; after launch it follows the flying ball while drifting slowly
			// toward ballpos2.
			if(localMP || playerList[0].isLocalInNetworkedGame || playerList[1].isAI)
			{
				if(!ballLaunched)
				{
					myTransform.LookAt(playerpos2);
					myTransform.position = Vector3.Lerp(myTransform.position,playerpos1.position,camSpeed);
				}
				else
				{
					if(IsBall1Shot() || IsBall3Shot())
						myTransform.LookAt(ball1);
					else
						myTransform.LookAt(ball2);
					
					myTransform.position = Vector3.Lerp(myTransform.position,ballpos2.position,camSpeed2);
				}
				
				HandleCameraRotation(Team1CupsMade);
			}
			else
			{
				// Otherwise the view watches from player 2's side. This is also where an AI player
				// 1 fires once 0.5 s have passed; AddForce then sets ballLaunched, so only one AI
				// shot is made per state.
				if(playerList[0].isAI || playerList[0].isNetworked)
				{
					myTransform.LookAt(playerpos1);
					myTransform.position = Vector3.Lerp(myTransform.position,playerpos2.position,camSpeed);
					
					if(playerList[0].isAI && !ballLaunched && currentTime > 0.5f)
						AIShot(1);
				}
				
				HandleCameraRotation(Team2CupsMade);
			}
		}
		else if(IsPlayer2Shot())
		{
			// Mirror of the player 1 case with the stations, ball spots and team scores swapped.
			if(localMP || playerList[1].isLocalInNetworkedGame || playerList[0].isAI)
			{
				if(!ballLaunched)
				{
					myTransform.LookAt(playerpos1);
					myTransform.position = Vector3.Lerp(myTransform.position,playerpos2.position,camSpeed);
				}
				else
				{
					if(IsBall1Shot() || IsBall3Shot())
						myTransform.LookAt(ball1);
					else
						myTransform.LookAt(ball2);
					
					myTransform.position = Vector3.Lerp(myTransform.position,ballpos1.position,camSpeed2);
				}
				
				HandleCameraRotation(Team2CupsMade);
			}
			else
			{
				if(playerList[1].isAI || playerList[1].isNetworked)
				{
					myTransform.LookAt(playerpos2);
					myTransform.position = Vector3.Lerp(myTransform.position,playerpos1.position,camSpeed);
					if(playerList[1].isAI && !ballLaunched && currentTime > 0.5f)
						AIShot(2);
				}
				
				HandleCameraRotation(Team1CupsMade);
			}
		}
		
		//kill time for balls (if they're stuck)
		if(ballLaunched)
		{
			// A ball in flight longer than killTime (4 s) ends the shot wherever it is.
			if(Time.time > bLTime + killTime)
			{
				ResetBall();
			}
		}
		
		//move to overview position
		if(currentState == STATE_SHOWSCORE)
		{
			myTransform.position = Vector3.Lerp(myTransform.position,returnpos.position,0.03f);
			myTransform.LookAt(playerpos2);
			
			if(localMP || playerList[0].isLocalInNetworkedGame || playerList[1].isAI)
			{
				HandleCameraRotation(Team1CupsMade);
			}
			else
			{
				HandleCameraRotation(Team2CupsMade);
			}
			
			if(Time.time > ssTime+killTime)
			{
				gm.SetDebugTxt("lastState: " + lastState);
				NextStateAfterShowScore();
			}
		}
	}

	public void HandleCameraRotation(int cupsMade)
	{
		if(!cameraSway)
			return;
		
		Quaternion pos1, pos2;
		pos1 = new Quaternion();
		pos2 = new Quaternion();
		
		// Every swayTimeChange seconds the swing reverses and the clock restarts.
		if(Time.timeSinceLevelLoad > swayTime + swayTimeChange)
		{
			swayTime = Time.timeSinceLevelLoad;
			
			if(swayPos == 0)
				swayPos = 1;
			else
				swayPos = 0;
		}
		
		// Roll limits are ±25 × cupsMade/10 degrees with pitch and yaw kept, e.g. 4 cups gives ±10
		// and 0 cups gives no roll.
		pos1.eulerAngles = new Vector3(myTransform.eulerAngles.x,myTransform.eulerAngles.y,-1f * cameraSwayLeft * ((1f*cupsMade)/10f));
		pos2.eulerAngles = new Vector3(myTransform.eulerAngles.x,myTransform.eulerAngles.y,cameraSwayLeft * ((1f*cupsMade)/10f));
		
		// p runs from 0 to 1 over a swing. The weight (cos 3p + 1)/2 falls from 1 to about 0.005,
		// so each swing eases from one limit to nearly the other, and flipping swayPos starts the
		// next swing where this one ended.
		float swayProgress = (Time.timeSinceLevelLoad - swayTime)/swayTimeChange;
		
		if(swayPos == 0)
		{
			myTransform.rotation = Quaternion.Slerp(pos1,pos2,((Mathf.Sin(3 * swayProgress + Mathf.PI/2)+1)/2f));
		}
		else
		{
			myTransform.rotation = Quaternion.Slerp(pos2,pos1,((Mathf.Sin(3 * swayProgress + Mathf.PI/2)+1)/2f));
		}
	}

	/// <summary>
	/// Moves the remaining cups of one side into a smaller formation: 1 cup back centre; 2-3 cups
	/// as a back pair plus one in front; 4-6 cups as a 3-2-1 triangle. Player 1 re-racks "Cup2" at
	/// +x and player 2 re-racks "Cup" at -x. Cups made this turn are skipped by moving the last entry
	/// into their slot and dropping the last slot.
	/// </summary>
	public void ReRack(int player)
	{
		gm.SetDebugTxt("Reracking for player " + player);
		
		//get the player
		//count the number of living cups
		if(player == 1)
		{	
			GameObject[] cups = GameObject.FindGameObjectsWithTag("Cup2");
			print("cups legnth" + cups.Length);
			
			//remove cups
			for(int i=0;i<cups.Length;i++)
			{
				// Swap-remove: the last cup fills the made cup's slot, the array shrinks, and i--
				// rechecks the moved entry. E.g. 5 cups with a made cup at index 1 leaves 4, with
				// the old index 4 now at 1.
				if(cups[i] == cupmade1 || cups[i] == cupmade2)
				{
					cups[i] = cups[cups.Length-1];
					Array.Resize(ref cups, cups.Length-1);
					i--;
				}
			}
			
			//place all the main ones
			if(cups.Length == 1)
			{
				cups[0].transform.position = new Vector3(1.79f,1.13f,0f);
			}
			else if(cups.Length <= 3)
			{
				cups[0].transform.position = new Vector3(1.79f,1.13f,0.08f);
				cups[1].transform.position = new Vector3(1.79f,1.13f,-0.08f);
				if(cups.Length >= 3)
				cups[2].transform.position = new Vector3(1.65f,1.13f,0f);
			}
			else
			{
				cups[0].transform.position = new Vector3(1.79f,1.13f,-0.16f);
				cups[1].transform.position = new Vector3(1.79f,1.13f,0f);
				cups[2].transform.position = new Vector3(1.79f,1.13f,0.16f);
				cups[3].transform.position = new Vector3(1.65f,1.13f,-0.08f);
				
				if(cups.Length >= 5)
				{
					print("mv");
					cups[4].transform.position = new Vector3(1.65f,1.13f,0.08f);
				}
				if(cups.Length >= 6)
				{
					print("mv");
					cups[5].transform.position = new Vector3(1.51f,1.13f,0f);
				}
			}
		}
		else
		{	
			// Player 2 mirrors this on the -x side using "Cup" cups.
			GameObject[] cups = GameObject.FindGameObjectsWithTag("Cup");
			
			gm.SetDebugTxt("cups legnth" + cups.Length);
			
			//remove cups
			for(int i=0;i<cups.Length;i++)
			{
				if(cups[i] == cupmade1 || cups[i] == cupmade2)
				{
					cups[i] = cups[cups.Length-1];
					Array.Resize(ref cups, cups.Length-1);
					i--;
				}
			}
			
			//place all the main ones
			if(cups.Length == 1)
			{
				cups[0].transform.position = new Vector3(-1.79f,1.13f,0f);
			}
			else if(cups.Length <= 3)
			{
				cups[0].transform.position = new Vector3(-1.79f,1.13f,0.08f);
				cups[1].transform.position = new Vector3(-1.79f,1.13f,-0.08f);
				if(cups.Length == 3)
					cups[2].transform.position = new Vector3(-1.65f,1.13f,0f);
			}
			else
			{
				cups[0].transform.position = new Vector3(-1.79f,1.13f,-0.16f);
				cups[1].transform.position = new Vector3(-1.79f,1.13f,0f);
				cups[2].transform.position = new Vector3(-1.79f,1.13f,0.16f);
				cups[3].transform.position = new Vector3(-1.65f,1.13f,-0.08f);
				
				if(cups.Length >= 5)
				{
					cups[4].transform.position = new Vector3(-1.65f,1.13f,0.08f);
				}
				if(cups.Length == 6)
				{
					cups[5].transform.position = new Vector3(-1.51f,1.13f,0f);
				}
			}
		}
	}
	
	//spawn 3 cups
	[RPC]
	public void OverTime()
	{
		// Three cups per side are spawned at y -11.13, below the 1.13 used for table cups. Because
		// both scores become 7 and the last counts 0, the next setState crosses the 4 and 7
		// thresholds and ReRack moves the three cups into its three-cup layout.
		Instantiate(cupPrefab1,new Vector3(0f,-11.13f,0f),cupRotation);
		Instantiate(cupPrefab1,new Vector3(0f,-11.13f,5f),cupRotation);
		Instantiate(cupPrefab1,new Vector3(0f,-11.13f,10f),cupRotation);
		
		Instantiate(cupPrefab2,new Vector3(0f,-11.13f,0f),cupRotation);
		Instantiate(cupPrefab2,new Vector3(0f,-11.13f,5f),cupRotation);
		Instantiate(cupPrefab2,new Vector3(0f,-11.13f,10f),cupRotation);

		Team2CupsMade = 7;
		Team1CupsMade = 7;
		Team2CupsMadeLast = 0;
		Team1CupsMadeLast = 0;
		
		OTNum++;
	}
	
	public void NetworkSetState(int sta)
	{
		// Routed like NetworkResetBallPos.
		if(isNetworkedGame || networkedGame)
			networkView.RPC("setState",RPCMode.AllBuffered,sta);
		else
			setState(sta);
	}

	[RPC]
	public void setState(int st)
	{
		gm.adManager.HideAds();
		
		// Once a timed tournament game runs out, outside rebuttal, the next state change scores
		// pending cups and forces ENDGAME. The final assignment below is then skipped, so the
		// match stays over.
		if(tourneyGame && !tourneyFinalsMatch && gameTime >= totalTime && !inRebuttal && currentState != STATE_ENDGAME)
		{
			RemoveCups();
			currentState = STATE_ENDGAME;
		}

		// RPS is only a pass-through. Under ruleSet 1 the opening turn (turn <= 1) starts player 1
		// on ball 2 alone, with ball 1 cleared; an async game resumed in rebuttal starts in player
		// 1's rebuttal.
		if(st == STATE_RPS)
		{
			if(ruleSet == 1 && turn <= 1)
			{
				st = STATE_PLAYER1B2;
				turn++;
				ClearBallFromTable(ball1);
				ball2.position = ballpos1.position;
			}
			else if(asyncGame && inRebuttal)
				st = STATE_PLAYER1B1_R;
			else
				st = STATE_PLAYER1B1;
		}
		// Entering the score view resolves made cups and starts its timer. Under ruleSet 1 cups
		// are resolved on every state change.
		if(st == STATE_SHOWSCORE)
		{
			RemoveCups();
			ssTime = Time.time;
		}
		else if(ruleSet == 1)
		{
			RemoveCups();
		}
		
		gm.SetDebugTxt("next state: " + st);
			
		if(ruleSet == 1)
		{
			if(IsStateBall1Shot(st) || IsBall3Shot())
			{
				gm.SetDebugTxt("SET B3");
				madefirstshot = false;
				madesecondshot = false;
				thirdShotActivated = false;
			}
		}
		
		if(st == STATE_PLAYER1B1 || st == STATE_PLAYER2B1)
		{
			turn++;
		}

		//rerack for player1
		if(st == STATE_PLAYER1B1 || st == STATE_PLAYER1B1_R || st == STATE_PLAYER1B2_R || (ruleSet == 1 && IsStatePlayer1Shot(st)))
		{
			if(Team1CupsMade >= 4 && Team1CupsMadeLast < 4)
			{
				ReRack(1);
			}
			if(Team1CupsMade >= 7 && Team1CupsMadeLast < 7)
			{
				ReRack(1);
			}
			if(Team1CupsMade == 9 && Team1CupsMadeLast < 9)
			{
				ReRack(1);
			}
			//reset to last
			Team1CupsMadeLast = Team1CupsMade;
		}
		
		//rerack for player2
		if(st == STATE_PLAYER2B1 || st == STATE_PLAYER2B1_R || st == STATE_PLAYER2B2_R || (ruleSet == 1 && IsStatePlayer2Shot(st)))
		{
			if(Team2CupsMade >= 4 && Team2CupsMadeLast < 4)
			{
				ReRack(2);
			}
			if(Team2CupsMade >= 7 && Team2CupsMadeLast < 7)
			{
				ReRack(2);
			}
			if(Team2CupsMade == 9 && Team2CupsMadeLast < 9)
			{
				ReRack(2);
			}
			//reset to last
			Team2CupsMadeLast = Team2CupsMade;
		}
		
		// Restarting the clock gives the 0.3 s input lock and the 0.5 s AI delay in the new state.
		currentTime = 0f;
		
		// ENDGAME is final: once it is reached here or in RemoveCups, neither state field changes
		// again.
		if(currentState != STATE_ENDGAME)
		{
			lastState = currentState;
			currentState = st;
		}
		
		gm.SetDebugTxt("CURSTATE: " + currentState);
	}
	
	private void UnPause()
	{
		menuPhase = MENUPHASE_NULL;
		Time.timeScale = 1f;
		
		// Zeroing the clock means the tap that closes the menu cannot start a shot.
		currentTime = 0f;
	}
	
	private void Pause()
	{
		menuPhase = MENUPHASE_SHOWMENU;
		// A time scale of 0 stops physics, and Update returns while the menu phase is set.
		Time.timeScale = 0f;
		
		currentTime = 0f;
	}
	
	private void RemoveCups()
	{
		gm.SetDebugTxt("REMOVE CUPS");
		
		// ruleSet 1: after ball 1, madefirstshot records a hit. After ball 2 following a hit, any
		// recorded cup activates the extra ball. Ball 1's cup is kept in cupmade1 for this check
		// (see the nulling below).
		if(ruleSet == 1)
		{
			if(IsBall1Shot())
			{
				gm.SetDebugTxt("made first shot");
				madefirstshot = !(cupmade1 == null);
			}
			else if(IsBall2Shot() && madefirstshot)
			{
				if(cupmade2 != null || cupmade1 != null)
				{
					gm.SetDebugTxt("made second shot");
					gm.SetDebugTxt("third shot activated");
					thirdShotActivated = true;
					madefirstshot = false;
				}
			}
		}

		// Both slots filled means balls back. The same object in both slots means both balls went
		// into one cup.
		ballsback = ((cupmade1 != null) && (cupmade2 != null));
		bool twocupsmade = ((cupmade1 != null) && (cupmade2 != null) && (cupmade1 == cupmade2));		
		bool anyCupMade = ((cupmade1 != null) || (cupmade2 != null));
		
		gm.SetDebugTxt("MADE A CUP: " + anyCupMade);
		
		GameObject tCupmade1 = null, tCupmade2 = null;
		
		// The cups report in their own order, not per ball: count the balls that bounced and went in.
		BallScript bs1 = ball1.GetComponent<BallScript>(), bs2 = ball2.GetComponent<BallScript>();
		int bouncedIn = (bs1.bounce && bs1.cupMade ? 1 : 0) + (bs2.bounce && bs2.cupMade ? 1 : 0);
		
		if(cupmade1 != null)
		{
			//manage bounce shot making two cups worth two points
			if(bouncedIn > 0 && !localMP)
			{
				if(IsPlayer1Shot())
				{
					tCupmade1 = GetFrontMostCup(1,cupmade1,cupmade2,null,null);
					Team1CupsMade++;
				}
				else
				{
					tCupmade1 = GetFrontMostCup(2,cupmade1,cupmade2,null,null);
					Team2CupsMade++;
				}
			}

			// For a double the destruction waits for the block below, which needs cupmade1 to pick
			// the extra cups.
			if(!twocupsmade)
			{
				Destroy(cupmade1);
				if(tCupmade1 != null)
				{
					Destroy(tCupmade1);
				}
			}
		}
		
		if(cupmade2 != null)
		{
			//manage bounce shot making two cups worth two points
			if(bouncedIn > 1 && !localMP)
			{
				if(IsPlayer1Shot())
				{
					tCupmade2 = GetFrontMostCup(1,cupmade1,cupmade2,tCupmade1,null);
					Team1CupsMade++;
				}
				else
				{
					tCupmade2 = GetFrontMostCup(2,cupmade1,cupmade2,tCupmade1,null);
					Team2CupsMade++;
				}
			}

			if(!twocupsmade)
			{
				Destroy(cupmade2);
				if(tCupmade2 != null)
				{
					Destroy(tCupmade2);
				}
			}
		}
		
		// A double removes the cup plus the two front-most other cups. CupMade already counted two
		// of them, so one point is added here, keeping the score equal to the cups removed.
		if(twocupsmade)
		{
			GameObject tCupmade3 = null, tCupmade4 = null;
			
			if(IsPlayer1Shot())
			{
				tCupmade3 = GetFrontMostCup(1,cupmade1,null,tCupmade1,tCupmade2);
				tCupmade4 = GetFrontMostCup(1,cupmade1,tCupmade3,tCupmade1,tCupmade2);
				Team1CupsMade++;
			}
			else
			{
				tCupmade3 = GetFrontMostCup(2,cupmade1,null,tCupmade1,tCupmade2);
				tCupmade4 = GetFrontMostCup(2,cupmade1,tCupmade3,tCupmade1,tCupmade2);
				Team2CupsMade++;
			}
			
			Destroy(cupmade1);
			if(tCupmade1 != null)
			{
				Destroy(tCupmade1);
			}
			if(tCupmade2 != null)
			{
				Destroy(tCupmade2);
			}
			if(tCupmade3 != null)
			{
				Destroy(tCupmade3);
			}
			if(tCupmade4 != null)
			{
				Destroy(tCupmade4);
			}
		}
		
		// Balls back rewrites the state so the lastState that setState records hands the turn to
		// the same shooter. E.g. PLAYER1B2 becomes PLAYER2B2, and NextStateAfterShowScore then
		// gives player 1 ball 1 again; PLAYER1B2_R becomes PLAYER1B0_R.
		if(ballsback)
		{
			//if in rebuttal and ball is returned, return to rebuttal
			if(currentState == STATE_PLAYER1B2_R)
				currentState = STATE_PLAYER1B0_R;
			else if(currentState == STATE_PLAYER2B2_R)
				currentState = STATE_PLAYER2B0_R;
			else if(currentState == STATE_PLAYER1B2)
				currentState = STATE_PLAYER2B2;
			else
				currentState = STATE_PLAYER1B2;
		}
		else if(inRebuttal)
		{
			if(anyCupMade)
			{
				if(currentState == STATE_PLAYER1B2_R)
					currentState = STATE_PLAYER1B1_R;
				else if(currentState == STATE_PLAYER2B2_R)
					currentState = STATE_PLAYER2B1_R;
			}
			else
			{
				inRebuttal = false;
				currentState = STATE_ENDGAME;
			}
		}
		
		
		// The constant order puts each ball-2 state just before its extra-ball state, so ++ moves
		// to it.
		if(IsBall2Shot() && ruleSet == 1 && madefirstshot && madesecondshot)
		{
			gm.SetDebugTxt("SET B3  2222");
			currentState++;
		}
		
		// Under ruleSet 1, ball 1's made cup is kept so the ball-2 check above can see it.
		if(ruleSet != 1 || !IsBall1Shot())
		{
			gm.SetDebugTxt("Nullified cups");
			cupmade1 = null;
			cupmade2 = null;
		}
		
		
		// && binds tighter here too: ruleSet 0, or (ruleSet 1 and player 1 ball 1), or player 2
		// ball 1 under any rule set. The next test follows the same pattern for ball 2.
		if(ruleSet == 0 || (ruleSet == 1 && currentState == STATE_PLAYER1B1 || currentState == STATE_PLAYER2B1))
			ClearBallFromTable(ball1);
		
		if(ruleSet == 0 || (ruleSet == 1 && currentState == STATE_PLAYER1B2 || currentState == STATE_PLAYER2B2))
			ClearBallFromTable(ball2);
		
		//set rebuttal
		if(Team1CupsMade >= 10 && Team1CupsMadeLast < 10)
		{
			Team1CupsMade = 10;
			Team1CupsMadeLast = 10;
			//need OT
			if(inRebuttal)
			{
				//do overtime
				inRebuttal = false;
				OverTime();
			}
			else
			{
				//direct to rebuttal
				inRebuttal = true;
				currentState = STATE_PLAYER1B2_R;
			}
		}
		else if(Team2CupsMade >= 10 && Team2CupsMadeLast < 10)
		{
			Team2CupsMade = 10;
			Team2CupsMadeLast = 10;
			
			if(inRebuttal)
			{
				//do overtime
				inRebuttal = false;
				OverTime();
			}
			else
			{
				//direct to rebuttal
				inRebuttal = true;
				currentState = STATE_PLAYER2B2_R;
			}
		}
	}
	
	private GameObject GetFrontMostCup(int pl, GameObject c1, GameObject c2, GameObject c3, GameObject c4)
	{
		GameObject frontMost = null;
		
		// The front-most cup is the one nearest the table centre: the largest x among "Cup" cups
		// on the -x side, the smallest x among "Cup2" cups. Up to four objects are skipped and
		// null arguments skip nothing.
		if(pl == 2)
		{
			GameObject[] cups = GameObject.FindGameObjectsWithTag("Cup");
			
			if(cups.Length == 0)
			{
				return null;
			}
			
			for(int i=0;i<cups.Length;i++)
			{
				// The first cup not skipped seeds the search. The strict comparison keeps the
				// earliest cup on ties, and null returns when every cup is skipped.
				if(frontMost == null && cups[i] != c1 && cups[i] != c2 && cups[i] != c3 && cups[i] != c4)
				{
					frontMost = cups[i];
				}
				if(frontMost != null)
				{
					if(cups[i].transform.position.x > frontMost.transform.position.x && cups[i] != c1 && cups[i] != c2 && cups[i] != c3 && cups[i] != c4)
						frontMost = cups[i];
				}
			}
		}
		else
		{
			GameObject[] cups = GameObject.FindGameObjectsWithTag("Cup2");
			
			if(cups.Length == 0)
			{
				return null;
			}
			
			for(int i=0;i<cups.Length;i++)
			{
				if(frontMost == null && cups[i] != c1 && cups[i] != c2 && cups[i] != c3 && cups[i] != c4)
				{
					frontMost = cups[i];
				}
				if(frontMost != null)
				{
					if(cups[i].transform.position.x < frontMost.transform.position.x && cups[i] != c1 && cups[i] != c2 && cups[i] != c3 && cups[i] != c4)
						frontMost = cups[i];
				}
			}
		}
		
		if(frontMost != null)
			gm.SetDebugTxt("Player " + pl + " Front Most Cup: " + frontMost.transform.position);
		
		return frontMost;
	}
	
	//remove ball from table
	private void ClearBallFromTable(Transform b)
	{
		// RemoveCups counts bounced balls, so the bounce flag is cleared along with the block
		// penalty. The ball is parked at y -10, below the 1.13 table height.
		b.GetComponent<BallScript>().bounce = false;
		b.GetComponent<BallScript>().blockpenalty = false;
		b.position = new Vector3(0f,-10f,0f);
		b.GetComponent<BallScript>().MadeCup(false);
	}
	
	//num = amount of cups
	private void SpawnCups(int num)
	{
		float xpos = -1.37f;
		float ypos = 0;
		
		// num counts down from 10. With 10 the loop runs i = 0..9 and builds
		// rows of 1, 2, 3 and 4 cups. Each row steps 0.14 in x, and each row starts at z -(row
		// index)*0.08. E.g. the second row is at z -0.08 and 0.08 with x -1.51.
		int iterNum = 10 - num;
		for(int i=iterNum;i<10;i++)
		{
			Instantiate(cupPrefab1,new Vector3(xpos,1.13f,ypos),cupRotation);
			
			ypos += 0.16f;
			
			if(i == 0 || i == 2)
			{
				ypos = ((i+2) * (-0.04f));
				
				xpos -= 0.14f;
			}
			if(i == 5)
			{
				ypos = ((i+1) * (-0.04f));
				
				xpos -= 0.14f;
			}
		}
		
		// The second rack mirrors the first on +x with cupPrefab2 and the same z pattern. The
		// uploadMyGame digits describe this +x layout.
		xpos = +1.37f;
		ypos = 0;
		
		
		iterNum = 10 - num;
		for(int i=iterNum;i<10;i++)
		{
			Instantiate(cupPrefab2,new Vector3(xpos,1.13f,ypos),cupRotation);
			
			ypos += 0.16f;
			
			if(i == 0 || i == 2)
			{
				ypos = ((i+2) * (-0.04f));
				
				xpos += 0.14f;
			}
			if(i == 5)
			{
				ypos = ((i+1) * (-0.04f));
				
				xpos += 0.14f;
			}
		}
	}
	
	private void SpawnCupSet(string team1, string team2)
	{
		// Each digit spawns one cup, so the string length is the cup count. 3 to 6 digits use the
		// re-racked layout, where unknown characters fall back to the front centre; other lengths
		// use the full-rack layout, which skips unknown characters.
		if(team1.Length >= 3 && team1.Length <= 6)
		{
			foreach(char c in team1)
			{
				switch(c)
				{
					// Team 1 slots are the team 2 slots turned half a circle, with x and z both
					// negated. E.g. '1' is (-1.65, -0.08) here and (1.65, 0.08) for team 2.
					case '0':
						Instantiate(cupPrefab1,new Vector3(-1.51f,1.13f,0f),cupRotation);
						break;
					case '1':
						Instantiate(cupPrefab1,new Vector3(-1.65f,1.13f,-0.08f),cupRotation);
						break;
					case '2':
						Instantiate(cupPrefab1,new Vector3(-1.65f,1.13f,0.08f),cupRotation);
						break;
					case '3':
						Instantiate(cupPrefab1,new Vector3(-1.79f,1.13f,-0.16f),cupRotation);
						break;
					case '4':
						Instantiate(cupPrefab1,new Vector3(-1.79f,1.13f,-0f),cupRotation);
						break;
					case '5':
						Instantiate(cupPrefab1,new Vector3(-1.79f,1.13f,0.16f),cupRotation);
						break;
					default:
						Instantiate(cupPrefab1,new Vector3(-1.51f,1.13f,0f),cupRotation);
						break;
				}
			}
		}
		else
		{
			foreach(char c in team1)
			{
				switch(c)
				{
					case '0':
						Instantiate(cupPrefab1,new Vector3(-1.37f,1.13f,0f),cupRotation);
						break;
					case '1':
						Instantiate(cupPrefab1,new Vector3(-1.51f,1.13f,-0.08f),cupRotation);
						break;
					case '2':
						Instantiate(cupPrefab1,new Vector3(-1.51f,1.13f,0.08f),cupRotation);
						break;
					case '3':
						Instantiate(cupPrefab1,new Vector3(-1.65f,1.13f,-0.16f),cupRotation);
						break;
					case '4':
						Instantiate(cupPrefab1,new Vector3(-1.65f,1.13f,-0f),cupRotation);
						break;
					case '5':
						Instantiate(cupPrefab1,new Vector3(-1.65f,1.13f,0.16f),cupRotation);
						break;
					case '6':
						Instantiate(cupPrefab1,new Vector3(-1.79f,1.13f,-0.24f),cupRotation);
						break;
					case '7':
						Instantiate(cupPrefab1,new Vector3(-1.79f,1.13f,-0.08f),cupRotation);
						break;
					case '8':
						Instantiate(cupPrefab1,new Vector3(-1.79f,1.13f,0.08f),cupRotation);
						break;
					case '9':
						Instantiate(cupPrefab1,new Vector3(-1.79f,1.13f,0.24f),cupRotation);
						break;
				}
			}
		}
		
		if(team2.Length >= 3 && team2.Length <= 6)
		{
			foreach(char c in team2)
			{
				switch(c)
				{
					case '0':
						Instantiate(cupPrefab2,new Vector3(1.51f,1.13f,-0f),cupRotation);
						break;
					case '1':
						Instantiate(cupPrefab2,new Vector3(1.65f,1.13f,0.08f),cupRotation);
						break;
					case '2':
						Instantiate(cupPrefab2,new Vector3(1.65f,1.13f,-0.08f),cupRotation);
						break;
					case '3':
						Instantiate(cupPrefab2,new Vector3(1.79f,1.13f,0.16f),cupRotation);
						break;
					case '4':
						Instantiate(cupPrefab2,new Vector3(1.79f,1.13f,0f),cupRotation);
						break;
					case '5':
						Instantiate(cupPrefab2,new Vector3(1.79f,1.13f,-0.16f),cupRotation);
						break;
					default:
						Instantiate(cupPrefab2,new Vector3(1.51f,1.13f,0f),cupRotation);
						break;
				}
			}
		}
		else
		{
			foreach(char c in team2)
			{
				switch(c)
				{
					case '0':
						Instantiate(cupPrefab2,new Vector3(1.37f,1.13f,-0f),cupRotation);
						break;
					case '1':
						Instantiate(cupPrefab2,new Vector3(1.51f,1.13f,0.08f),cupRotation);
						break;
					case '2':
						Instantiate(cupPrefab2,new Vector3(1.51f,1.13f,-0.08f),cupRotation);
						break;
					case '3':
						Instantiate(cupPrefab2,new Vector3(1.65f,1.13f,0.16f),cupRotation);
						break;
					case '4':
						Instantiate(cupPrefab2,new Vector3(1.65f,1.13f,0f),cupRotation);
						break;
					case '5':
						Instantiate(cupPrefab2,new Vector3(1.65f,1.13f,-0.16f),cupRotation);
						break;
					case '6':
						Instantiate(cupPrefab2,new Vector3(1.79f,1.13f,0.24f),cupRotation);
						break;
					case '7':
						Instantiate(cupPrefab2,new Vector3(1.79f,1.13f,0.08f),cupRotation);
						break;
					case '8':
						Instantiate(cupPrefab2,new Vector3(1.79f,1.13f,-0.08f),cupRotation);
						break;
					case '9':
						Instantiate(cupPrefab2,new Vector3(1.79f,1.13f,-0.24f),cupRotation);
						break;
				}
			}
		}
		
		// Scores are derived from cups left by tag, e.g. a three-digit string leaves 3 cups and
		// gives 7 made.
		Team2CupsMade = 10 - GameObject.FindGameObjectsWithTag("Cup").Length;
		Team1CupsMade = 10 - GameObject.FindGameObjectsWithTag("Cup2").Length;
	}
}
