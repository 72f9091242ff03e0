/*
 * Keeps the lobby's chosen map; Pick Map shows the FileIO browser on the same object, and FileIO
 * calls SetMap when a .map file is picked.
 */
using System.IO;

using UnityEngine;

public class Lobby : MonoBehaviour {
	
	private GameManager gm;
	private FileIO fio;
	
	private string currentMapPath = string.Empty;
	private string currentMap = string.Empty;
	
	void Start() {
		gm = GetComponent<GameManager>();
		fio = GetComponent<FileIO>();
	}
	
	void Update() {
		
	}
	
	void OnGUI() {
		GUI.Label(new Rect (0, 0, 80, 20), currentMap);
		
		if(GUI.Button(new Rect (Screen.width/2, Screen.height/2, 60, 20), "Pick Map")) {
			fio.enabled = true;
			fio.SetType("map");
        }
        
        if(GUI.Button(new Rect (Screen.width * 3/4, Screen.height/2, 60, 20), "Start")) {
			
        }
	}
	
	public void SetMap(string path) {
		currentMapPath = path;
		// The label shows only the file name without extension, so picking maps/island.map
		// displays island.
		currentMap = Path.GetFileNameWithoutExtension(currentMapPath);
		// Hides the browser again once a map is chosen.
		fio.enabled = false;
	}
	
	public void SetCO(string path) {
		fio.enabled = false;
	}
	
}
