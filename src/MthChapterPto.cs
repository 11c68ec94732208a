/*
 * Describes one chapter read from a JSON object. The private constructor means instances come only
 * from BuildFromJson or ReadJsonText, and a serialized copy of the object is kept for on-screen
 * display.
 */
using System.Collections.Generic;
         
using UnityEngine;

public class MthChapterPto
{
	public int m_ChapterId;

	public string m_Name = string.Empty;

	public string m_BackgroundImage = string.Empty;

	public string m_CurrentFile;

	public int m_NbStarMax;

	public int m_NbStarToUnlock;

	private string m_TheText;

	public static string TheResName;

	public static string TheChapTxt;

	private MthChapterPto()
	{
	}

	public static MthChapterPto BuildFromJson(IDictionary<string, object> _ChapterData)
	{
		MthChapterPto mthChapterPto = new MthChapterPto();
		mthChapterPto.SetDataFromJson(_ChapterData);
		return mthChapterPto;
	}

	public static MthChapterPto ReadJsonText(string _Txt)
	{
		IDictionary<string, object> dictionary = (IDictionary<string, object>)MiniJSON.Json.Deserialize(_Txt);
		return MthChapterPto.BuildFromJson(dictionary);
	}

	private void SetDataFromJson(IDictionary<string, object> _ChapterData)
	{
		this.m_TheText = MiniJSON.Json.Serialize(_ChapterData, false);
		// Required keys throw when missing, and chapterId must be stored as a string; only name is
		// optional, and it otherwise stays empty.
		this.m_ChapterId = int.Parse((string)_ChapterData["chapterId"]);
		this.m_BackgroundImage = (string)_ChapterData["backgroundImage"];
		this.m_NbStarMax = (int)_ChapterData["nbMaxStars"];
		this.m_NbStarToUnlock = (int)_ChapterData["nbStarsToUnlock"];
		this.m_CurrentFile = (string)_ChapterData["file"];
		if (_ChapterData.ContainsKey("name"))
		{
			this.m_Name = (string)_ChapterData["name"];
		}
	}

	public void OnGUISeeText()
	{
		GUI.Label(new Rect(10f, 5f, 500f, 80f), this.m_TheText);
	}

	public void OnGUIDebug()
	{
		int y = 30;
		int lineHeight = 25;
		int previousY = y;
		// y equals previousY on this first check, so the label is drawn one line down, at y = 55.
		if (y == previousY)
		{
			y += lineHeight;
		}
		previousY = y;
		GUI.Label(new Rect(5f, (float)y, 90f, (float)lineHeight), "CurrentFile " + this.m_CurrentFile);
		if (y == previousY)
		{
			y += lineHeight;
		}
		previousY = y;
	}
}
