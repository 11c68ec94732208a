/*
 * Chapter-selection map that shows five islands over a water background, with a bobbing avatar
 * marker above the current island. Awake sets fixed island positions and starts the chapter bank
 * and player manager. It then builds the islands, which read their lock state from the current
 * player, and places the marker on the stored current isle. In Update, a first click on an opened
 * island moves the marker there, and a click on the island already marked starts that chapter and
 * loads its level menu. Locked islands show a padlock and ignore clicks. StartChapter_LL is static
 * and is also called from the intro scene.
 */
using UnityEngine;

public class ScMenuChap_DB2 : ScMenuChapBase
{
    public Island[] m_LIsland;
    public Vector2[] m_IslandsPos;

    public Texture2D m_Fond;
    public Texture2D m_AvatarRepereTxt;
    public Rect m_AvatarRepereRect;
    public int m_ActualIslandIndex;

    public override void Awake()
    {
        // Positions are in reference screen units and are scaled only when drawn or hit-tested,
        // through AdaptToScreenR.
        m_IslandsPos = new Vector2[5];
        m_IslandsPos[0] = new Vector2(42, 30);
        m_IslandsPos[1] = new Vector2(457, 12);
        m_IslandsPos[2] = new Vector2(45, 316);
        m_IslandsPos[3] = new Vector2(285, 589);
        m_IslandsPos[4] = new Vector2(640, 430);

        MthChapterBk.GetInstance().Start();

        // This must run before the islands are built, because each Island constructor reads
        // PlPlayerMgr.m_CurrentPlayer.
        PlPlayerMgr.Start();

        // The water texture is loaded only when no background has been assigned.
        if (m_Fond == null)
        {
            m_Fond = Resources.Load("Images/fond/water") as Texture2D;

        }

        m_LIsland = new Island[5];
        for (int i = 0; i < 5; i++)
        {
            // Islands hold 1-based chapter numbers, so array slot i always holds chapter i + 1,
            // and the chapter index minus one gives back i.
            m_LIsland[i] = new Island(i + 1);
            m_LIsland[i].SetPos(m_IslandsPos[i]);
        }

        CreateScBackButton("Intro");

        m_AvatarRepereTxt = Resources.Load("Images/fx/AvatarRepere") as Texture2D;
        m_AvatarRepereRect = new Rect(0, 0, m_AvatarRepereTxt.width, m_AvatarRepereTxt.height); ;
        SetAvatarOnIsland(GetCurrentIsleCurrentLevelDesign());
    }

    public void SetAvatarOnIsland(int _IslandIndex)
    {
        // The marker is centred horizontally on the island, with its bottom edge at the island's
        // centre; for a marker 40 units wide, x becomes centre.x − 20.
        m_AvatarRepereRect.x = m_LIsland[_IslandIndex].m_IslandRect.center.x - (m_AvatarRepereTxt.width / 2.0f);
        m_AvatarRepereRect.y = m_LIsland[_IslandIndex].m_IslandRect.center.y - m_AvatarRepereTxt.height;

        m_ActualIslandIndex = _IslandIndex;
        // The choice is also stored as the current isle, so later scenes and a return to this menu
        // read the same island.
        SetCurrentIsleCurrentLevelDesign(_IslandIndex);
    }

    void Start() {}

    public void Update()
    {
        DoUpdate();

        // A sine value of at most one unit is added each frame, so the marker bobs around its set
        // position rather than being placed from it.
        m_AvatarRepereRect.y += Mathf.Sin(Time.time * 10.0f);

        for (int i = 0; i < 5; i++)
        {
            if (m_LIsland[i].Clicked())
            {
                if (m_LIsland[i].m_State == PlPlayerStatus.LockState.Opened)
                {
                    // The first click on another opened island only moves the marker; a second
                    // click on the marked island enters it.
                    if (m_ActualIslandIndex != i)
                        SetAvatarOnIsland(m_LIsland[i].m_ChapterIndex - 1);
                    else
                    {
                        StartChapter_LL(m_LIsland[i].m_ChapterIndex - 1);

                        // For example, island 3 gives index 2, and then "ScMenuLevel3" plus the
                        // game suffix is loaded.
                        LoadLevel("ScMenuLevel" + (GetCurrentIsleCurrentLevelDesign() + 1) + PrefMgr.m_Game_Suffix);
                    }
                }
                // Only the first clicked island is handled each frame, whether or not it was open.
                break;
            }
        }
    }

    protected override void OnGUI()
    {
        base.OnGUI();
        // Once the scene is being left, nothing more is drawn.
        if (LeavingScene()) return;

        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_Fond);

        for (int i = 0; i < 5; i++)
            m_LIsland[i].Draw();

        GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_AvatarRepereRect), m_AvatarRepereTxt);
    }

    public static void StartChapter_LL(int which)
    {
        // The order matters: MthLevelBk reads MthChapterMgr.m_ChapterCurrent, which StartChapter
        // sets on the line before it.
        ScMenuChapBase.SetCurrentIsleCurrentLevelDesign(which);
        ScMenuLevel.SetCurrentLevelToCurrentLevelDesign(0);
        MthChapterMgr.StartChapter(which);
        MthLevelBk.GetInstance().StartChapter(MthChapterMgr.m_ChapterCurrent.m_Pto);
    }

    public class Island
    {
        public Texture2D    m_IslandTxt;
        /// <summary>
        /// Static, so the padlock texture is loaded once and shared by all islands.
        /// </summary>
        public static Texture2D m_txtCadenas = Resources.Load("Images/Fx/Cadenas") as Texture2D;
        public int          m_ChapterIndex;
        public Rect         m_IslandRect;
        public Rect         m_CadenasRect;

        public PlPlayerStatus.LockState m_State = PlPlayerStatus.LockState.Locked;

        public Island(int _index)
        {
            m_ChapterIndex = _index;
            m_IslandTxt = Resources.Load("Images/MenuChapter/ile" + m_ChapterIndex.ToString()) as Texture2D;
            m_IslandRect = new Rect(0.0f, 0.0f, m_IslandTxt.width, m_IslandTxt.height);
            // The padlock is centred on the island; SetPos recomputes it because moving the island
            // moves its centre.
            m_CadenasRect = new Rect(m_IslandRect.center.x - m_txtCadenas.width / 2.0f, m_IslandRect.center.y - m_txtCadenas.height / 2.0f, m_txtCadenas.width, m_txtCadenas.height);
            // ChapterIsOpen takes a zero-based index, hence the minus one.
            m_State = ChapterIsOpen(m_ChapterIndex - 1) ? PlPlayerStatus.LockState.Opened : PlPlayerStatus.LockState.Locked;
        }

        public void SetPos(Vector2 _pos)
        {
            m_IslandRect.x = _pos.x;
            m_IslandRect.y = _pos.y;

            m_CadenasRect.x = m_IslandRect.center.x - m_txtCadenas.width / 2.0f;
            m_CadenasRect.y = m_IslandRect.center.y - m_txtCadenas.height / 2.0f;
        }


        public void InitWithPlayerPref()
        {
        }

        public bool Clicked()
        {

            if (MouseFingerAdv.InputButtonDown(GUIUtil.AdaptToScreenR(m_IslandRect)))
            {
                MouseFingerAdv.m_MasterFinger = -1;
                return true;
            }
            return false;
        }

        public void Update()
        {

        }

        public void Draw()
        {
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_IslandRect), m_IslandTxt);

            // Locked islands get the padlock drawn over them, and Update ignores clicks on them.
            if (m_State == PlPlayerStatus.LockState.Locked)
            {
                GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_CadenasRect), m_txtCadenas);
            }
        }

        bool ChapterIsOpen(int _which)
        {
            PlPlayerStatus _ppds = PlPlayerMgr.m_CurrentPlayer;
            // The unlock check runs for the chapter before its status is fetched and tested.
            _ppds.VerifyChapterUnlock(_which);
            PlPlayerStatus.ChapterStatus _chapPlayerStatus = _ppds.GetOrCreateChapterStatus(_which);

            if (_chapPlayerStatus.IsLocked())
                return false;

            return true;
        }
    }

}
