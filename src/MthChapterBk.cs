/*
 * Loads the chapter list from the chapter JSON into a static list, and hands out a lazily created
 * shared instance.
 */
using System.Collections.Generic;
  
using UnityEngine;

public class MthChapterBk
{
	private static MthChapterBk m_Inst = null;

	public static List<MthChapterPto> m_LChapterPto = new List<MthChapterPto>();

	public static MthChapterBk GetInstance()
	{
		if (MthChapterBk.m_Inst == null)
		{
			MthChapterBk.m_Inst = new MthChapterBk();
		}
		return MthChapterBk.m_Inst;
	}

	public static int GetNbChapter()
	{
		return MthChapterBk.m_LChapterPto.Count;
	}

	public static void ClearChapterList()
	{
		MthChapterBk.m_LChapterPto.Clear();
	}

	public void Start()
	{
		// Loading happens only while the list is empty, so ClearChapterList must run before Start
		// can reload; the JSON must be an array of objects or the casts throw.
		if (MthChapterBk.m_LChapterPto.Count != 0)
		{
			return;
		}
		string txt = GameDataMgr.Instance.ReadChapterBkText();
		object obj = MiniJSON.Json.Deserialize(txt);
		List<object> list = (List<object>)obj;
		for (int i = 0; i < list.Count; i++)
		{
			IDictionary<string, object> dictionary = (IDictionary<string, object>)list[i];
			MthChapterPto item = MthChapterPto.BuildFromJson(dictionary);
			MthChapterBk.m_LChapterPto.Add(item);
		}
	}
}
