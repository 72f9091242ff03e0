/*
 * Holds one player's identity, Facebook data and friends, team, role flags, shot type and touch
 * positions, and survives scene loads. Start destroys the object unless GameManager's myPlayer1 or
 * myPlayer2 refers to it, which removes extra copies. The Set methods each write a fixed
 * combination of role flags.
 */
using UnityEngine;
using Facebook;
using System.Collections.Generic;

public class LANVITORPlayer: MonoBehaviour{
	public NetworkPlayer netplayer;
	public string plName;
	public string plNameFull;
	public int team = 1; //1-down left. 2-up right
	public Texture2D profilePicFB;
	public string profileNameFB;
	public string profileNameFBFull;
	public string FBID;
	public string FBPicURL;
	public Dictionary<string,string> profileInfoFB = null;
	private bool FBLoggedIn;
	public bool isNetworked;
	public bool isLocalInNetworkedGame;
	public bool isLocal;
	public bool isAsyncNetworked;//means its been timed shifted to simulate network. is AI
	public bool isAI;
	public bool isHost;
	public bool isMe;
	public List<FbFriend> FbFriends;
	public int AIDifficulty;
	public Vector2 screenTouchPos;//touch pos
	public Vector2 startSTP;//starttouchpos
	/// <summary>
	/// Joins the ids of all friends with non-null ids using commas and trims the trailing comma.
	/// For example, ids "1" and "2" build "1,2," and return "1,2". A null or empty list returns an
	/// empty string.
	/// </summary>
	public string GetFbFriendsIDs()
	{
		string toSend = string.Empty;
		if(FbFriends != null)
		{
			foreach(FbFriend frnd in FbFriends)
			{
				if (frnd.id != null)
				{
					toSend+=frnd.id+",";
				}
			}
		}
		Debug.Log("feiebnds list: "+toSend);
		if (toSend == string.Empty || toSend.Length == 0)
		{
			return toSend;
		}
		else{
			return toSend.Substring(0, toSend.Length - 1);
		}
	}
	
	public int currentShotType;

	// Use this for initialization
	void Start () {
		currentShotType = 0;
		DontDestroyOnLoad(this.gameObject);
		// Replaces any friend list that was assigned before Start ran.
		FbFriends = new List<FbFriend>();
		if(GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().myPlayer1 != this && GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().myPlayer2 != this){
			Debug.Log("Delete extra PL");
			Destroy(this.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void SetLocalAI(){
		isNetworked = false;
		isLocalInNetworkedGame = false;
		isLocal = true;
		isAI = true;
		isHost = false;
	}
	/// <summary>
	/// Sets the same flags as SetMyNetworkedHost.
	/// </summary>
	public void SetLocalPlayer(){
		isNetworked = false;
		isLocalInNetworkedGame = false;
		isLocal = true;
		isAI = false;
		isHost = true;
	}
	public void SetMyNetworkedHost(){
		
		isNetworked = false;
		isLocalInNetworkedGame = false;
		isLocal = true;
		isAI = false;
		isHost = true;
	}
	
	/// <summary>
	/// This is the only setter that writes isAsyncNetworked; the other setters leave it as it was.
	/// </summary>
	public void SetAsyncedPlayer(){
		
		isNetworked = false;
		isLocalInNetworkedGame = false;
		isLocal = false;
		isAsyncNetworked = true;
		isAI = true;
		isHost = false;
	}
	public void SetMyNetworkedPlayer(){
		
		isNetworked = false;
		isLocalInNetworkedGame = true;
		isLocal = false;
		isAI = false;
		isHost = false;
	}
	public void SetOtherNetworkedHost(){
		
		isNetworked = true;
		isLocalInNetworkedGame = false;
		isLocal = false;
		isAI = false;
		isHost = true;
	}
	public void SetOtherNetworkedPlayer(){
		
		isNetworked = true;
		isLocalInNetworkedGame = false;
		isLocal = false;
		isAI = false;
		isHost = false;
	}
	/// <summary>
	/// Falls back to the device's unique identifier when FBID is null or empty.
	/// </summary>
	public string GetFBID()
	{
		if(FBID != null && FBID != string.Empty)
		{
			return FBID;
		}
		else
		{
			return SystemInfo.deviceUniqueIdentifier; //device identifier. useful when facebook doesn't work or user cancels
		}
	}
	public void SetAllNames(string s)
	{
		this.plName = s;
		this.plNameFull = s;
		this.profileNameFB = s;
		this.profileNameFBFull = s;
	}
}
