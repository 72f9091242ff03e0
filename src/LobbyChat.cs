/*
 * Runs a lobby chat: the text field and the SEND button send the typed line to every peer by RPC,
 * and each peer keeps its recent messages in a list drawn above the field.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyChat : MonoBehaviour {
	
	private List<string> messages;
	private string mymsg = string.Empty;
	
	public GUIStyle gs;
	
	private GameManager gm;
	
	void Start () {
		gm = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
		messages = new List<string>();
	}
	
	void Update () {
		
	}
	
	void OnGUI () {
		for(int i = 0; i < messages.Count; i++) {
			GUI.Label(new Rect(Screen.width / 2, Screen.height / 2 + 20 * i, Screen.width * 3/8, 20), messages[i], gm.gs_main);
		}
		
		mymsg = GUI.TextField(new Rect(Screen.width * 1/2, Screen.height - 40, Screen.width * 3/8, 20), mymsg, 25, gm.gs_main);
		
		// Pressing Enter leaves a newline in the field; stripping it and sending whatever remains
		// lets Enter work like SEND.
		if(mymsg.IndexOf("\n") > -1) {
			mymsg = string.Join(string.Empty, mymsg.Split(new char [] { '\n' }));
			if(mymsg != string.Empty) {
				NetworkViewID viewID = Network.AllocateViewID();
				// AllBuffered also delivers the message to players who connect later.
				networkView.RPC("AddMessage", RPCMode.AllBuffered, viewID, gm.GetFullName() + ": " + mymsg);
				
				mymsg = string.Empty;
			}
		}
		
		if(GUI.Button(new Rect(Screen.width * 7/8, Screen.height - 40, 20, 20), "SEND", gs)) {
			if(mymsg != string.Empty) {
				NetworkViewID viewID = Network.AllocateViewID();
				networkView.RPC("AddMessage", RPCMode.AllBuffered, viewID, gm.GetFullName() + ": " + mymsg);
				
				mymsg = string.Empty;
			}
		}
	}
	
	[RPC] 
	public void AddMessage(NetworkViewID view, string msg) {
		messages.Add(msg);
		
		// Dropping the oldest entry caps the list at six lines.
		if(messages.Count > 6) {
			messages.RemoveAt(0);
		}
	}
	
}
