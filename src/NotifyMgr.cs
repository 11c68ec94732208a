/*
 * A static hook run after prefs are saved: it logs and invokes each subscriber, and does nothing
 * when none are registered.
 */
using UnityEngine;

public class NotifyMgr {

	public delegate void AfterSavePrefsListener();
	public static AfterSavePrefsListener AfterSavePrefs = null;

	public static void OnAfterSavePrefs(){
		if(AfterSavePrefs != null){
			Debug.Log("Saved Prefs");
			AfterSavePrefs();
		}
	}

}
