// Stand-in for the ECPN push-notification plug-in (a push service, not rebuilt): registering
// gives this device a token, and a message to all is only printed.
using System;
using UnityEngine;

public class ECPNManager : MonoBehaviour {
	private string devToken;

	public void RequestDeviceToken (string userId) {
		devToken = "token-" + SystemInfo.deviceUniqueIdentifier;
		Console.WriteLine("[push] device registered for " + userId + ": " + devToken);
	}

	public string GetDevToken () {
		return devToken;
	}

	public void SendMessageToAll (string title, string message) {
		Console.WriteLine("[push] to all: " + title + ": " + message);
	}
}
