/*
 * Holds static state that lasts across scenes, such as which kind of level to load next and dragon
 * texture names, and builds Resources paths for dragon images. Each Get...Tex method loads the
 * path built by its ...Name method; the Current variants take the chapter and level from other
 * static state.
 */
using UnityEngine;


public class ScInfoMgr
{

    public enum LevelType
    {
        Editor,
        Game,
        GameNoHelp,
        None
    }

    public static string m_LevelToLoad;

    public static LevelType m_LevelType = LevelType.Game;

    public static Texture2D[] m_ATexDragon = new Texture2D[10];

    public static string[] m_ATexDragonName = new string[10];

    public static void SetChapter(int ChapitreId)
    {
        for (int i = 0; i < m_ATexDragonName.Length; i++)
        {
            // For chapter 0 this yields "L1_01" to "L1_09", and the tenth entry becomes "L1_010"
            // because the "_0" prefix is fixed.
            m_ATexDragonName[i] = "L" + (ChapitreId + 1) + "_0" + (i + 1);
        }
    }

    public static string GetDragonTexName(int _numChapter, int _numLevel, bool _HalfSize)
    {
		string levelId = MthLevelBk.GetInstance().FindLevelId(_numLevel);
		// The caller's level index is first resolved to a level id through MthLevelBk, so the
		// number in the name is that level's own number plus one.
		int numLevel = MthLevelBk.GetLevel(levelId) + 1;
		string dragonTexName = "Dragons/L";
		if (_HalfSize)
		{
			dragonTexName += "Demi/L";
		}
		// Example: chapter 0 with a resolved level of 2 gives "Dragons/L1_03"; with _HalfSize it
		// gives "Dragons/LDemi/L1_03".
		dragonTexName += (_numChapter + 1) + "_0" + numLevel;
		return dragonTexName;
    }

    public static Texture2D GetDragonTex(int _numChapter, int _numLevel, bool _HalfSize)
    {
        return (Texture2D)Resources.Load(GetDragonTexName(_numChapter, _numLevel, _HalfSize));
    }

    public static string GetCurrentDragonTexName(bool _HalfSize)
    {
        int chapID = MthChapterMgr.m_ChapterCurrentID;
        return GetDragonTexName(chapID, ScPlayBase.m_CurrentScene.m_CurrentLevelIntIdx, _HalfSize);
    }

    public static Texture2D GetCurrentDragonTex(bool _HalfSize)
    {
        return (Texture2D)Resources.Load(GetCurrentDragonTexName(_HalfSize));
    }


}
