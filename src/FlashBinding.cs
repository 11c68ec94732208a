/*
 * Receives key/value pairs and routes them by key. The init keys hand the CSRF token, game name
 * and server URL to GameServerController, and unknown keys are logged as errors. Start calls
 * BrowserCommunicator.InitCommunication.
 */
using System;
using UnityEngine;

public class FlashBinding : MonoBehaviour {
	
	public FlashBinding() {
	}
	
	public void NotifyKeyValue(KeyValue data) {
		string key = data.key;
		string val = data.val;
		
		Debug.Log("FlashBinding: KEY " + key + ": " + val);
	
		// Keys are matched exactly and case-sensitively, and a null key throws here before any
		// branch is taken.
		if(key.Equals("init.complete")) {
			Debug.Log("Completed Flash bridge registration");
		} else if(key.Equals("init.X-CSRF-Token")) {
			GameServerController.GetInstance().SetCSRF(val);
		} else if(key.Equals("init.gameName")) {
			GameServerController.GetInstance().SetGameName(val);
		} else if(key.Equals("init.serverURL")) {
			GameServerController.GetInstance().SetServerURL(val);
		} else if(key.Equals("init.error")) {
			Debug.LogError("Initialization error: " + val);
		} else {
			Debug.LogError("KEY " + key + " " + val);
		}
	}
	
	private void Start() {
		// Pass our object over to Flash to register it for communication
		BrowserCommunicator.InitCommunication();
	}
}
