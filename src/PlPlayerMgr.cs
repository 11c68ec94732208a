/*
 * Keeps the current player as static state: an avatar, its progress status and cached textures.
 * Known players are listed by file name under the "Players" preference as newline-separated
 * strings, and each player's progress is stored by PlPlayerStatus under that file name. Saving
 * writes the status, adds the file name to the list, flushes PreviewLabs.PlayerPrefs and then
 * notifies NotifyMgr. A status needs a level design selected before use, so every path here that
 * creates one calls SetCurrentLevelDesign right away.
 */
using UnityEngine;


using System.Collections.Generic;




public class PlPlayerMgr {



	public static PlPlayerStatus m_CurrentPlayer;

	public static PlPlayerAvatar m_CurrentPlayerAvatar = null;

	static Texture2D m_CurrentPlayerAvatarTex;
	static Texture2D m_CurrentPlayerAvatarIntroTex;



	public static bool m_IsPlayerSelected;


	public PlPlayerMgr() {

	}//Cons



	/// <summary>
	/// Runs its setup only while no avatar exists: it builds a default avatar, loads that avatar's
	/// saved progress if its file is listed, and registers it in the list.
	/// </summary>
	public static void Start()  {

		if (m_CurrentPlayerAvatar == null) {

			m_CurrentPlayerAvatar =  new PlPlayerAvatar();
			m_CurrentPlayerAvatar.SetNameAndTextureChoice("Joe",1);

			m_CurrentPlayerAvatarTex = (Texture2D)Resources.Load(m_CurrentPlayerAvatar.m_TexName);

			m_CurrentPlayer = new PlPlayerStatus();
			SetCurrentLevelDesign();

			LoadPlayer(m_CurrentPlayerAvatar);
		
			// Set after LoadPlayer, which sets the flag to true, so start-up leaves no player
			// counted as selected.
			m_IsPlayerSelected = false;

			if (m_CurrentPlayer.m_UnlockedPractice && PrefMgr.IsPracticeAvailable()) {
				PrefMgr.OpenPractice();
			}//if_

		}//if_

	}//Start


	public static void SetCurrentLevelDesign() {
		if (m_CurrentPlayer == null) {
			m_CurrentPlayer = new PlPlayerStatus();
		}//if_
		m_CurrentPlayer.SetCurrentLevelDesign(PrefMgr.GetSelectedLevelDesignLoaderKey());
	}//SetCurrentLevelDesign



	/// <summary>
	/// Rebuilds avatars from the listed file names; entries that CreateFromLongFilename rejects are
	/// skipped, so the result can be shorter than the list.
	/// </summary>
	public static List<PlPlayerAvatar> GetLPlayer() {
		
		List<string> lFiles = ListStatusFiles();

		List<PlPlayerAvatar> lPlayerAvatar = new List<PlPlayerAvatar>();

		foreach(string filename in lFiles) {
			PlPlayerAvatar playerAvatar = new PlPlayerAvatar();

			if ( playerAvatar.CreateFromLongFilename(filename) != false ) {
				lPlayerAvatar.Add(playerAvatar);
			}//if_
		}//foreach_

		return lPlayerAvatar;
	}//GetLPlayer



	public static Texture2D GetCurrentAvatarTex() {

	
		if (m_CurrentPlayerAvatarTex == null) {
			m_CurrentPlayerAvatarTex = (Texture2D)Resources.Load(m_CurrentPlayerAvatar.m_TexName);
		}//if_

		return m_CurrentPlayerAvatarTex;
	}//GetCurrentAvatarTex


	/// <summary>
	/// Falls back to the main avatar texture when the intro texture can't be loaded; once found,
	/// the intro texture is cached.
	/// </summary>
	public static Texture2D GetCurrentAvatarIntroTex() {

		
		if (m_CurrentPlayerAvatarIntroTex == null) {
			m_CurrentPlayerAvatarIntroTex = (Texture2D)Resources.Load(m_CurrentPlayerAvatar.m_TexIntroName);
		}//if_

		if (m_CurrentPlayerAvatarIntroTex == null) {
			return GetCurrentAvatarTex();
		}//if_

		
		return m_CurrentPlayerAvatarIntroTex;

	}//GetCurrentAvatarIntroTex



	/// <summary>
	/// Starts a fresh status rather than loading one, and saves at once, which also adds the player
	/// to the list.
	/// </summary>
	public static void CreatePlayer(string _Name, int _ImageNum) {

		if (m_CurrentPlayerAvatar == null) {
			m_CurrentPlayerAvatar = new PlPlayerAvatar();
		}//if_

		m_CurrentPlayerAvatar.SetNameAndTextureChoice(_Name, _ImageNum);
		m_CurrentPlayerAvatarTex = (Texture2D)Resources.Load(m_CurrentPlayerAvatar.m_TexName);

		m_CurrentPlayer = new PlPlayerStatus(); 
		SetCurrentLevelDesign();
		
		SaveCurrentPlayer();

	}//CreatePlayer



	public static void	ModifyCurrentPlayer(string _Name, int _ImageNum) {

		PlPlayerStatus.Rename(PlPlayerAvatar.GetFileName(_Name, _ImageNum), m_CurrentPlayerAvatar.m_Filename);
		// The old file name also leaves the "Players" list; saving the player lists the new one.
		Destroy(m_CurrentPlayerAvatar);

		m_CurrentPlayerAvatar.SetNameAndTextureChoice(_Name, _ImageNum);
		m_CurrentPlayerAvatarTex = (Texture2D)Resources.Load(m_CurrentPlayerAvatar.m_TexName);

	}//ModifyCurrentPlayer



	/// <summary>
	/// Does nothing without an avatar; the avatar reference itself stays set afterwards.
	/// </summary>
	public static void DestroyCurrentPlayer() {

		if (m_CurrentPlayerAvatar == null) {
			return;
		}//if_

		PlPlayerStatus.Destroy(m_CurrentPlayerAvatar.m_Filename);
		Destroy(m_CurrentPlayerAvatar);

	}//DestroyCurrentPlayer



	public static void SetNoPlayer() {
		m_CurrentPlayerAvatar = null;
		m_CurrentPlayer = null;
	}//SetNoPlayer



	public static void CloseAllCurrentPlayer() {

		if (m_CurrentPlayer == null) {
			return;
		}//if_

		m_CurrentPlayer.CloseAllLevelDesigns();
		
		SaveCurrentPlayer();

	}//CloseAllCurrentPlayer



	public static void OpenAllCurrentPlayer() {
		if (m_CurrentPlayer == null) {
			return;
		}//if_
		m_CurrentPlayer.OpenAllLevelDesigns();
		
		SaveCurrentPlayer();
	}//OpenAllCurrentPlayer



	/// <summary>
	/// Loads into the existing status object when there is one, creating it only if it is null; the
	/// saved JSON is read only when the avatar's file name is already listed, and the name is added
	/// to the list afterwards.
	/// </summary>
	public static void LoadPlayer(PlPlayerAvatar _PlayerAvatar) {

		if ( _PlayerAvatar == null ) {
			throw new System.Exception("Null argument _PlayerAvatar");
		}//if_

		if (m_CurrentPlayer == null) {
			SetCurrentLevelDesign();
		}//if_

		m_CurrentPlayerAvatar = _PlayerAvatar;

		m_CurrentPlayerAvatarTex = (Texture2D)Resources.Load(m_CurrentPlayerAvatar.m_TexName);
		m_CurrentPlayerAvatarIntroTex = (Texture2D)Resources.Load(m_CurrentPlayerAvatar.m_TexIntroName);

		Load(m_CurrentPlayer, m_CurrentPlayerAvatar);

		UpdatePlayerList(_PlayerAvatar);

		m_IsPlayerSelected = true;

	}//LoadPlayer



	public static void SaveCurrentPlayer() {

		if (m_CurrentPlayer == null) {
			return;
		}

		Save(m_CurrentPlayer, m_CurrentPlayerAvatar);

	}//SaveCurrentPlayer



	static List<string> ListStatusFiles() {
		return PlayerPrefsX.GetStringList("Players", '\n');
	}//ListStatusFiles



	/// <summary>
	/// An empty list removes the key instead of storing an empty value.
	/// </summary>
	static void SetStatusFiles(List<string> _Files) {
		if (_Files.Count == 0) {
			PreviewLabs.PlayerPrefs.DeleteKey("Players");
		} else {
			PlayerPrefsX.SetStringList("Players", _Files);
		}//if_
		
	}//SetStatusFiles



	/// <summary>
	/// Removes the file name from the list if present, deletes its status key and flushes the
	/// preferences.
	/// </summary>
	static void Destroy(PlPlayerAvatar _PlayerAvatar) {
		List<string> lFiles = ListStatusFiles();

		if (lFiles.Contains(_PlayerAvatar.m_Filename)) {
			lFiles.Remove(_PlayerAvatar.m_Filename);
			SetStatusFiles(lFiles);
		}//if_

		PlPlayerStatus.Destroy(_PlayerAvatar.m_Filename);

		PreviewLabs.PlayerPrefs.Save();
	}//Destroy

	

	static void Load(PlPlayerStatus _Status, PlPlayerAvatar _PlayerAvatar) {

		List<string> lFiles = ListStatusFiles();

		if (lFiles.Contains(_PlayerAvatar.m_Filename)) {

			_Status.Load(_PlayerAvatar.m_Filename);

		}//if_
		
	}//Load

	/// <summary>
	/// Keeps the list free of duplicate names; the preference is written only when the name is new,
	/// and is not flushed here.
	/// </summary>
	static void UpdatePlayerList(PlPlayerAvatar _PlayerAvatar) {

		List<string> lFiles = ListStatusFiles();

		if (!(lFiles.Contains(_PlayerAvatar.m_Filename))) {
			lFiles.Add(_PlayerAvatar.m_Filename);
			SetStatusFiles(lFiles);
		}//if for first save

	}//UpdatePlayerList
	


	/// <summary>
	/// The list is updated before the flush so the status and the listing are written together, and
	/// listeners run only after the flush.
	/// </summary>
	static void Save(PlPlayerStatus _Status, PlPlayerAvatar _PlayerAvatar) {

		_Status.Save(_PlayerAvatar.m_Filename);//Save the player status

		UpdatePlayerList(_PlayerAvatar);

		PreviewLabs.PlayerPrefs.Save();//save the changes

		NotifyMgr.OnAfterSavePrefs();

	}//Save
	

}//PlPlayerMgr
