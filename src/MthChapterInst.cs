/// <summary>
/// Holds the current chapter's prototype, its level instance and level index.
/// </summary>
public class MthChapterInst
{
	public MthChapterPto m_Pto;

	public MthLevelInst m_LevelInst;

	public int m_CurrentLevel;

	public static MthChapterInst m_Instance = null;
}
