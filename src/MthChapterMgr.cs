/*
 * Starts a chapter by index, keeping the instance and index in static fields.
 */
using UnityEngine;

public class MthChapterMgr
{
    public static MthChapterBk m_ChapterBk = new MthChapterBk();

    public static MthChapterInst m_ChapterCurrent;

    public static int m_ChapterCurrentID;

	public static void StartChapter(int which)
	{
		// Indexes past the end clamp to the last chapter; with none loaded this gives -1 and the
		// lookup throws.
		if (which >= MthChapterBk.GetNbChapter())
		{
			which = MthChapterBk.GetNbChapter() - 1;
		}
		MthChapterMgr.m_ChapterCurrentID = which;
		MthChapterMgr.m_ChapterCurrent = new MthChapterInst();
		MthChapterMgr.m_ChapterCurrent.m_Pto = MthChapterBk.m_LChapterPto[which];
	}
}
