/*
 * Starts WWW requests as coroutines on this component and tracks them in static lists: in progress
 * in m_CurrentDownload, failed in m_DownloadCanceld. DownloadFile hands the finished request to a
 * callback, while DownloadSaveFile first writes its bytes to disk. Start creates the lists, so it
 * must have run before any request is made.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class DownloadMgr : MonoBehaviour 
{
	public delegate void VoidDelegateWWW(WWW _www);

	public static List<WWW> m_CurrentDownload = null;
	public static List<WWW> m_DownloadFinished;
	public static List<WWW> m_DownloadCanceld;
	public static DownloadMgr m_Inst;
	public static bool m_ShowDebug;

	public void Start()
	{
		m_CurrentDownload = new List<WWW>();
		m_DownloadFinished = new List<WWW>();
		m_DownloadCanceld = new List<WWW>();
		m_Inst = this;
	}

	public void Update()
	{
	}

	public bool DownloadSaveFile(string _urlFile, string _savePath, VoidDelegateWWW _AfterDownload = null)
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			WWW _temp = new WWW(_urlFile);

			m_CurrentDownload.Add(_temp);

			StartCoroutine(DownloadSave_LL(_temp, _savePath, _AfterDownload));
			return true;
		}
		return false;
	}

	public bool DownloadFile(string _url, bool _local = false, VoidDelegateWWW _AfterDownload = null)
	{
		if (_local || Application.internetReachability != NetworkReachability.NotReachable)
		{
			if( _local )
				_url = "file://" + _url;

			WWW _temp = new WWW(_url);

			m_CurrentDownload.Add(_temp);
			StartCoroutine(Download_LL(_temp, _AfterDownload));
			return true;
		}
		return false;
	}

	IEnumerator Download_LL(WWW www, VoidDelegateWWW _AfterDownload = null)
	{
		// Resumes once the request completes. The callback runs only on success; failures are
		// logged and kept in m_DownloadCanceld.
		yield return www;
		m_CurrentDownload.Remove(www);
		if (www.error == null)
		{
			if (_AfterDownload != null)
				_AfterDownload(www);
		}
		else
		{
			Debug.Log("Erreur telechargement :" + www.url);
			m_DownloadCanceld.Add(www);
		}
	}

	IEnumerator DownloadSave_LL(WWW www, string _savePath, VoidDelegateWWW _AfterDownload = null)
	{
		yield return www;
		m_CurrentDownload.Remove(www);
		if (www.error == null)
		{
			// The request sits in m_DownloadFinished only until Save writes it and removes it
			// again.
			m_DownloadFinished.Add(www);
			Save(www, _savePath);
			if (_AfterDownload != null)
				_AfterDownload(www);
		}
		else
		{
			m_DownloadCanceld.Add(www);
			Debug.Log("Erreur telechargement :" + www.url);
		}
	}
	
	bool Save(WWW _file, string _path)
	{
		if (_file.error == null)
		{
			// Overwrites any existing file at _path.
			File.WriteAllBytes(_path, _file.bytes);
			m_DownloadFinished.Remove(_file);
			return true;
		}
		return false;
	}

	private void OnGUI()
	{
	}

}
