/*
 * Finds a scene GameObject by name and sends it the named message with the data, logging an error
 * and stopping if none is found.
 */
using System;
using UnityEngine;

public class FlashToUnity {
		
	public FlashToUnity() {
	}
	
	public static void notify(string objectName, string name, object data) {
		Debug.Log("NOTIFY: " + objectName + " " + name + " " + data);
		GameObject go = GameObject.Find(objectName);
		if( null == go ) {
			Debug.LogError( "Object " + objectName + " not found" );
			return;
		}
		go.SendMessage(name, data);
	}
}
