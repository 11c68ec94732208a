using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The level designs as the game reads them: the chapter list, every level, and the solver check the
// ScTest scene runs on each level (its equation solved must give the level's best solution).
public class LevelDataTests
{
	[Theory]
	[InlineData("AppStore", 10)]
	[InlineData("AppDB2", 5)]
	[InlineData("Practice", 5)]
	public void EveryLevelOfTheDesignLoadsAndPassesTheSolverCheck(string _Design, int _NbChapters)
	{
		GameSession.Boot();
		List<string> failed = new List<string>();
		int nbLevels = 0;
		InDesign(_Design, delegate
		{
			Assert.Equal(_NbChapters, MthChapterBk.GetNbChapter());
			GameObject go = new GameObject("ScTest");
			ScTest solver = go.AddComponent<ScTest>();
			try
			{
				ForEachLevel(delegate(int _Chapter, MthLevelPto _Level)
				{
					nbLevels++;
					string row = solver.ApplyTest(_Level);
					if (!row.EndsWith(";TRUE;")) failed.Add("chapter " + _Chapter + ": " + row);
				});
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(go);
			}
		});
		Assert.Empty(failed);
		Assert.True(nbLevels >= 2 * _NbChapters, nbLevels + " levels");
	}

	// Switches the level design as the game does (the Options cycle of play designs, or the practice
	// side), reads its chapter list afresh, runs _Do, then puts back the design and current chapter.
	// Each level of each chapter of the design in play, as the game loads it.
	internal static void ForEachLevel(Action<int, MthLevelPto> _Do)
	{
		for (int c = 0; c < MthChapterBk.GetNbChapter(); c++)
		{
			MthChapterMgr.StartChapter(c);
			MthLevelBk.GetInstance().StartChapter(MthChapterMgr.m_ChapterCurrent.m_Pto);
			foreach (MthLevelBk.LevelInfo info in MthLevelBk.GetInstance().m_LevelInfo)
				foreach (MthLevelBk.SubLevelInfo sub in info.m_LSubLevelInfo)
					_Do(c, MthLevelBk.GetInstance().LoadLevelById(sub.m_Name, true));
		}
	}

	internal static void InDesign(string _Design, Action _Do)
	{
		string before = PrefMgr.GetSelectedLevelDesignLoaderKey();
		PrefMgr.TogglePlayLevelDesign();
		string playBefore = PrefMgr.GetSelectedLevelDesignLoaderKey();
		MthChapterInst chapter = MthChapterMgr.m_ChapterCurrent;
		int chapterId = MthChapterMgr.m_ChapterCurrentID;
		try
		{
			if (_Design == "Practice") PrefMgr.TogglePracticeLevelDesign();
			else SelectPlayDesign(_Design);
			MthChapterBk.ClearChapterList();
			MthChapterBk.GetInstance().Start();
			_Do();
		}
		finally
		{
			SelectPlayDesign(playBefore);
			if (before != playBefore) PrefMgr.TogglePracticeLevelDesign();
			MthChapterBk.ClearChapterList();
			MthChapterBk.GetInstance().Start();
			MthChapterMgr.m_ChapterCurrent = chapter;
			MthChapterMgr.m_ChapterCurrentID = chapterId;
			if (chapter != null) MthLevelBk.GetInstance().StartChapter(chapter.m_Pto);
		}
	}

	static void SelectPlayDesign(string _Design)
	{
		PrefMgr.TogglePlayLevelDesign();
		for (int i = 0; i < 3 && PrefMgr.GetSelectedLevelDesignLoaderKey() != _Design; i++) PrefMgr.ToggleLevelDesign();
		Assert.Equal(_Design, PrefMgr.GetSelectedLevelDesignLoaderKey());
	}

	// A level of the current design, as LoadLevelById gives it to the play scene.
	internal static MthLevelPto Level(int _Chapter, string _Id)
	{
		MthChapterMgr.StartChapter(_Chapter);
		MthLevelBk.GetInstance().StartChapter(MthChapterMgr.m_ChapterCurrent.m_Pto);
		return MthLevelBk.GetInstance().LoadLevelById(_Id, true);
	}
}
