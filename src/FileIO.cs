using System;
using System.IO;

using System.Collections.Generic;

using UnityEngine;

public class FileIO : MonoBehaviour {
	private const int HowDeepToScan = 1;
	public string searchDir; //the full directory to glance at
	public string lastPath; //to detect if we leave the parent directory
	public List<string> fileEntries; //the directories and .map files in the current directory
	
	private string type;
	
	//the current number of fileEntries we're on
	private int showMin;
	//upper bounds of the current number of fileEntries we're on
	private int showMax = 15;
	 
	void Awake() {
		fileEntries = new List<string>();
		searchDir = PlayerPrefs.GetString("LastDir");
		Debug.Log(searchDir);
		ProcessDir(searchDir);
	}
	
	public void SetType(string typ) {
		type = typ;
	}
	
	void Update() {
		
	}
	
	/// <summary>
	/// Lists the directories and .map files in the given directory,
	/// adds an entry for going back up, and makes the given
	/// directory the current one
	/// </summary>
	public void ProcessDir(string sourceDir) {
		string[] entries;
		try {
		  entries = Directory.GetFileSystemEntries(sourceDir);
		} catch (UnauthorizedAccessException) {
		  Debug.Log("UnauthorizedAccessException");
		  return;
		} catch (ArgumentException) {
		  Debug.Log("ArgumentException");
		  return;
		} catch (IOException) {
		  Debug.Log("IOException");
		  return;
		}
		
		// lastPath keeps the directory being left, so "..", compared against it in OpenFile, knows
		// where to climb from.
		lastPath = searchDir;
		// A new listing always starts scrolled to the top, showing fifteen entries.
		showMin = 0;
		showMax = 15;
		
		fileEntries.Clear();
		
		for (int i = 0; i < entries.Length; i++) {
			// Anything whose name has no dot is treated as a directory, so a folder whose name has
			// a dot is hidden.
			if(!Path.GetFileName(entries[i]).Contains(".") || entries[i].EndsWith(".map")) {
				fileEntries.Add(entries[i]);
			}
		}
		
		// The up entry is added every time, so the list is never empty and the Count checks always
		// pass.
		fileEntries.Add(sourceDir + "..");
		
		if(fileEntries.Count != 0) {
			fileEntries.Sort();
		}
		
		searchDir = sourceDir;
	}
	
	void OnGUI() {
		
		if(fileEntries.Count != 0) {
			
			GUI.Label(new Rect(0, 0, Screen.width-20, 20), "Current Directory: "+searchDir);
			
			for(int i = 0; i < fileEntries.Count; i++) {
				if(i < showMax && i >= showMin) {
					// Button text drops the current directory prefix; with searchDir "C:/maps" the
					// entry "C:/maps/a.map" shows as "/a.map".
					if(GUI.Button(new Rect(0, (i-showMin+1) * Screen.height/16, Screen.width-20, Screen.height/16),
							fileEntries[i].Substring(searchDir.Length, fileEntries[i].Length-searchDir.Length)))
					{
						OpenFile(fileEntries[i]); 
					}
                }
            }
			
			if(GUI.Button(new Rect(Screen.width-20, 0, 20, Screen.height/16), "/\\")) {
				if(showMin > 0) {
					showMin--;
					showMax--;
				}
			}
			if(GUI.Button(new Rect(Screen.width-20, 15*Screen.height/16, 20, Screen.height/16), "\\/")) {
				// Scrolling moves the fifteen-entry window one row and stops once its end reaches
				// the list end.
				if(showMax < fileEntries.Count) {
					showMin++;
					showMax++;
				}
			}
		}
	}
	
	/// <summary>
	/// Picks a map file, or moves into or back out of a directory.
	/// </summary>
	void OpenFile(string path) {
		Debug.Log(path);
		if(path.EndsWith(".map")) {
			PlayerPrefs.SetString("LastDir", searchDir);
			if(GetComponent<Lobby>()) {
				GetComponent<Lobby>().SetMap(path);
			}
		} else if(path.EndsWith("..")) {
			Debug.Log(lastPath);
			// Climbing only happens when the directory being left is longer than the ".." entry.
			if(lastPath.Length > path.Length) {
				int lastSlash = path.LastIndexOf("\\");
				if(lastSlash == -1) lastSlash = path.LastIndexOf("/");
				int nSlashes = 0;
				foreach(char chr in path) {
					if(chr.Equals('/') || chr.Equals('\\')) {
						nSlashes++;
					}
				}
				// With more than one separator the trailing one is dropped; at a root like "C:/"
				// it is kept.
				if(nSlashes > 1) {
					lastPath = path.Substring(0, lastSlash); 
				} else  {
					lastPath = path.Substring(0, lastSlash + 1);
				}
			}
			ProcessDir(lastPath);
		} else if(!Path.GetFileName(path).Contains(".")) {
			ProcessDir(path);
		}
	}
	
}
