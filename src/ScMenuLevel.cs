/*
 * Runs the level-selection map for the selected isle. It loads the chapter's node graph from JSON
 * and builds one LevelDisplay per node, with icon rectangles and a locked, open or won state taken
 * from the player's status. It draws those icons, an avatar pawn, a movie button, a scrolling
 * foreground and the avatar on top. Start walks the graph into polylines, turns them into splines,
 * and caches the points for each link so the pawn can follow them in FixedUpdate. A click on an
 * open level either walks the pawn there along a searched path or loads that level. A static
 * dictionary keeps the current level per level design across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScMenuLevel : ScBase
{
    /// <summary>
    /// Upper bound for SetCurrentLevelToCurrentLevelDesign's range. It starts at 1, so before any
    /// chapter data is read that range is only 0.
    /// </summary>
    private static int m_MaxNbLevels = 1;
    /// <summary>
    /// Keyed by PrefMgr.GetSelectedLevelDesignLoaderKey(). Because it is static, the stored level
    /// survives when this scene is unloaded and entered again.
    /// </summary>
    private static Dictionary<string, int> m_CurrentLevelPerLevelDesign = new Dictionary<string, int>();

    /// <summary>
    /// Gets the current level from current level design. It's the level we will play the next time
    /// we enter the scene
    /// </summary>
    public static int GetCurrentLevelFromCurrentLevelDesign()
    {
        // Stays 0 when nothing has been stored yet for the selected level design.
        int l_CurrentLevel = 0;

        if (m_CurrentLevelPerLevelDesign.ContainsKey(PrefMgr.GetSelectedLevelDesignLoaderKey()))
        {
            l_CurrentLevel = m_CurrentLevelPerLevelDesign[PrefMgr.GetSelectedLevelDesignLoaderKey()];
        }
        return l_CurrentLevel;
    }

    /// <summary>
    /// Sets the current level (it's the level we will play the next time we enter the scene)
    /// </summary>
    public static void SetCurrentLevelToCurrentLevelDesign(int _NewCurrentLevel)
    {
        // MathUtil.Within is given the range 0 to m_MaxNbLevels - 1, the id range of the loaded
        // chapter. ComputeMaxNbLevels or LoadChapterData must run first for the range to match the
        // chapter.
        m_CurrentLevelPerLevelDesign[PrefMgr.GetSelectedLevelDesignLoaderKey()] = MathUtil.Within(_NewCurrentLevel, 0, m_MaxNbLevels - 1);
    }

    /// <summary>
    /// Increment the level on top of our ladder.
    /// </summary>
    public static void IncrCurrentLevelFromCurrentLevelDesign()
    {
        // Goes through the getter and setter, so the incremented value passes through the same
        // range as any other stored level.
        int _CurrentLevel = GetCurrentLevelFromCurrentLevelDesign();
        SetCurrentLevelToCurrentLevelDesign(_CurrentLevel + 1);
    }

    /// <summary>
    /// Chapter number used for ScInfoMgr.SetChapter, for the player's level-status lookup, and for
    /// ScMenuChap.StartChapter_LL when the scene starts without the intro.
    /// </summary>
    public int m_NumChapter = 0;

    public string m_BgStr = string.Empty;
    public string m_FgStr = string.Empty;
    /// <summary>
    /// Set in Start to the sum of MthLevelBk.GetNbSubLevel over every MthLevelBk level.
    /// </summary>
    private int m_NbSubLevel = 0;
    /// <summary>
    /// Level id the pawn stands on. AvatarHasArrivedOnDestLevel moves it forward at each node of a
    /// walk, not only at the end.
    /// </summary>
    private int m_CurrentLevelIndex = 0;
    /// <summary>
    /// Final level of the walk in progress. Clicking this level while the pawn is moving loads it
    /// at once.
    /// </summary>
    private int m_TargetLevelIndex = 0;
    private PlPlayerStatus m_Player = null;
    private Texture2D m_LevelOpenTex;
    private Texture2D m_LevelLockedTex;
    public GUISkin m_GUISkin;
    private Texture2D m_ForegroundTex;
    private Texture2D m_BackgroundTex;
    private Button m_BtMovie;
    public Texture2D m_TexBtMovie;
    public Texture2D m_TxtBtHelp;
    public Texture2D m_TxtBtNoHelp;
    public Texture2D m_TxtBtHelp2;
    public Texture2D m_TxtBtNoHelp2;
    public bool m_SelectionModeOpen = false;
    /// <summary>
    /// Time.time of the last sign flip of the wobble rotation, read in DrawForeGroundPlayerDisplay.
    /// </summary>
    private float m_LastDragonMoveDate;
    private float m_CrtDragonRot;
    private Texture2D[] m_TexDragon = new Texture2D[10];
    private Texture2D[] m_ATexEtoile = new Texture2D[4];
    private Texture2D[] m_LevelFinishedTex = new Texture2D[3];
    public float m_FgScrollSpeed = 0.001f;
    /// <summary>
    /// Source UV rectangle for the foreground. FixedUpdate shifts its x and brings it back below 1.
    /// </summary>
    private Rect m_FgUVRect = new Rect(0,0,1,1);
    public Texture2D m_AvatarPawnTex = null;
    /// <summary>
    /// Pawn rectangle in reference coordinates. It is converted with GUIUtil.AdaptToScreenR only
    /// when drawn, and its bottom-center is treated as the pawn's feet.
    /// </summary>
    public Rect m_AvatarPawnRect = new Rect();
    public float m_DragonAnimRot = 1;
    public float m_DragonAnimDuration = 0.2f;
    /// <summary>
    /// UpdateDragonDisplay acts only when this value is a valid index into m_TexDragon, 0 to 9.
    /// </summary>
    public int m_ForceDragonLevel = -1;
    public Vector2 m_AvatarDisplayOffsetPos = Vector2.zero;
    public Vector2 m_DragonDisplayOffsetPos = Vector2.zero;
    public PlayerDisplay m_PlayerDisplay = new PlayerDisplay();
    /// <summary>
    /// Keyed by node m_LvlID. The same ids serve as the level indices for the current, target and
    /// path levels.
    /// </summary>
    private Dictionary<int, LevelDisplay> m_DLevelDisplay = new Dictionary<int, LevelDisplay>();

    /// <summary>
    /// Spline points for each next-link, keyed by GetSplineSegmentStrId(from, to). The cache holds
    /// only the forward direction; GetSplineSegment builds the reverse.
    /// </summary>
    private Dictionary<string, List<Vector2>> m_DSplSegmentPoints = new Dictionary<string, List<Vector2>>();
    public float m_AvatarPawnMvtSpeed = 1f;
    private bool m_IsAvatarMoving = false;
    private int m_AvatarNextLevelIndex = 0;
    private int m_AvatarPrevLevelIndex = 0;
    /// <summary>
    /// Remaining level ids of the walk in progress, dequeued one hop at a time.
    /// </summary>
    private SimpleQueue m_QLvlIdPath = new SimpleQueue();

    #region pathFinding
    /// <summary>
    /// Every complete path collected by ComputePathToNodeRec during one search. Each path is a
    /// queue of ids that starts with the start id.
    /// </summary>
    private List<SimpleQueue> m_LPathFound = new List<SimpleQueue>();
    /// <summary>
    /// Set once a two-id path (start, dest) is found. No path can be shorter, so every pending
    /// recursive call returns at once.
    /// </summary>
    private bool m_BestPathFound = false;

    /// <summary>
    /// Polylines of level centers built by CreateNewPointsSegment. m_LSplinePointsSeg holds their
    /// splines in the same order.
    /// </summary>
    private List<List<Vector2>> m_LLevelPointsSeg = new List<List<Vector2>>();
    private List<List<Vector2>> m_LSplinePointsSeg = new List<List<Vector2>>();
    private FxTrail m_trail = null;
    /// <summary>
    /// Index of the spline point the pawn is heading for on the current link. It is reset to 0 at
    /// each arrival.
    /// </summary>
    private int m_CrtSplSegmentId = 0;


    #endregion

    /// <summary>
    /// For example (3, 5) gives "3To5". The order of the ids matters.
    /// </summary>
    private string GetSplineSegmentStrId(int id1, int id2)
    {
        string key1_2 = string.Format("{0}To{1}", id1, id2);
        return key1_2;
    }

    /// <summary>
    /// Tries the direct key first, then the reverse key, returning a reversed copy so that walking
    /// 5 to 3 follows "3To5" backwards without changing the cached list. An empty list means the
    /// two levels have no cached link.
    /// </summary>
    private List<Vector2> GetSplineSegment(int id1, int id2)
    {
        string key1_2 = GetSplineSegmentStrId(id1, id2);
        if (m_DSplSegmentPoints.ContainsKey(key1_2))
        {
            return m_DSplSegmentPoints[key1_2];
        }

        string key2_1 = GetSplineSegmentStrId(id2, id1);
        if (m_DSplSegmentPoints.ContainsKey(key2_1))
        {
            List<Vector2> l_Reversed = new List<Vector2>(m_DSplSegmentPoints[key2_1]);
            l_Reversed.Reverse();
            return l_Reversed;
        }
        return new List<Vector2>();
    }

    /// <summary>
    /// Reads the same chapter file as LoadChapterData but only counts the nodes, so the static
    /// range can be set without building displays. For example, isle index 2 reads "MenuLevel03".
    /// </summary>
    public static void ComputeMaxNbLevels()
    {
        List<ScCreateLvl.LvlNode> _LNodes = new List<ScCreateLvl.LvlNode>();
        int _Index = ScMenuChapBase.GetCurrentIsleCurrentLevelDesign() + 1;
        string _ReadText = GameDataMgr.Instance.ReadChapterText("MenuLevel0" + _Index);

        ScCreateLvl.DecodeNodesFromJSON(_ReadText, ref _LNodes);

        m_MaxNbLevels = _LNodes.Count;
    }
    /// <summary>
    /// Decodes the background and foreground resource paths and the node list, loads both textures,
    /// and creates one LevelDisplay per node. Dictionary.Add throws on a duplicate node id. If
    /// decoding fails, no display is created.
    /// </summary>
    private void LoadChapterData()

    {
        List<ScCreateLvl.LvlNode> _LNodes = new List<ScCreateLvl.LvlNode>();
        int _Index = ScMenuChapBase.GetCurrentIsleCurrentLevelDesign() + 1;
        string _ReadText = GameDataMgr.Instance.ReadChapterText("MenuLevel0" + _Index);

        bool l_DecodeChapterInfoFromJSON = ScCreateLvl.DecodeChapterInfoFromJSON(_ReadText, ref m_BgStr, ref m_FgStr, ref _LNodes);
        if (l_DecodeChapterInfoFromJSON)
        {
            m_ForegroundTex = Resources.Load(m_FgStr) as Texture2D;
            m_BackgroundTex = Resources.Load(m_BgStr) as Texture2D;

            foreach (ScCreateLvl.LvlNode node in _LNodes)
            {
                LevelDisplay level = new LevelDisplay();
                level.SetNode(node);
                m_DLevelDisplay.Add(node.m_LvlID, level);
            }
        }
        
        // Counts displays, not decoded nodes, so a failed decode leaves this at 0.
        m_MaxNbLevels = m_DLevelDisplay.Count;
    }

    /// <summary>
    /// When the intro scene has not run, as when this scene is opened directly, it creates the
    /// managers and starts the chapter first. It then sets the back button to the chapter menu,
    /// loads the pawn texture, sizes the pawn rectangle to that texture, and finds the FxTrail used
    /// as a template in Start.
    /// </summary>
    public override void Awake()
    {
        if (!ScIntro.m_WasAwaken)
        {
            GOAllMgr.Create();
            ScIntro.AwakeAllMgr();
            ScMenuChap.Awake_LL();
            ScMenuChap.StartChapter_LL(m_NumChapter);
        }
        CreateScBackButton(PrefMgr.m_Game_MenuChapitre);

        m_AvatarPawnTex = Resources.Load("Images/fx/AvatarRepere") as Texture2D;
        m_AvatarPawnRect = new Rect(0, 0, m_AvatarPawnTex.width, m_AvatarPawnTex.height);
        m_trail = FindObjectOfType(typeof(FxTrail)) as FxTrail;
    }

    /// <summary>
    /// Appends level centers while following single next-links. At a node with several next or
    /// several prev links it stops and starts a new segment for each next node, each beginning at
    /// that node's center. For example, with 0→1→2 and 2→{3,4} it builds [0,1,2], then [2,3,…] and
    /// [2,4,…]. The segment after a merge node is built again for each branch that reaches it.
    /// Centers come from m_RButtonIcon, so InitAllLevelIcons must run first.
    /// </summary>
    private void CreateNewPointsSegment(int levelId, int fromLevelId = -1)
    {
        List<Vector2> l_LevelPointsSeg = new List<Vector2>();
        m_LLevelPointsSeg.Add(l_LevelPointsSeg);

        if (fromLevelId != -1)
        {// add the from pos on the new created seg
            // Starts with the fork's center so the spline joins the segment it branches from.
            l_LevelPointsSeg.Add(m_DLevelDisplay[fromLevelId].GetCenterPos());
        }

        LevelDisplay level = m_DLevelDisplay[levelId];
        l_LevelPointsSeg.Add(level.GetCenterPos());

        // The walk ends at a node with no next link, the end of the map.
        while (level.GetLNodesNext().Count != 0)
        {
            if (level.GetLNodesNext().Count > 1 || level.GetLNodesPrev().Count > 1)
            {
                foreach (ScCreateLvl.LvlNode _Node in level.GetLNodesNext())
                {
                    CreateNewPointsSegment(_Node.m_LvlID, level.GetLevelId());
                }
                return;
            }
            else
            {
                int _LvlIdDNext = level.GetLNodesNext()[0].m_LvlID;
                level = m_DLevelDisplay[_LvlIdDNext];
                l_LevelPointsSeg.Add(level.GetCenterPos());
            }
        }
    }
    /// <summary>
    /// Order matters here. Icons come first because centers come from their rectangles. Splines
    /// come before the link cache because GetSegPointList searches m_LSplinePointsSeg. The pawn is
    /// placed last.
    /// </summary>
    void Start()
    {

        int _Index = m_NumChapter + 1;

        m_TexBtMovie = Resources.Load("Images/MenuLevel/boat") as Texture2D;

        m_TxtBtHelp = Resources.Load("Images/Fx/HelpBt") as Texture2D;
        m_TxtBtNoHelp = Resources.Load("Images/Fx/NoHelpBt") as Texture2D;

        // Defaults the level type to Game so the help toggle starts from a known state.
        if (ScInfoMgr.m_LevelType == ScInfoMgr.LevelType.None)
            ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Game;

        m_BtMovie = new Button("BtMovie", new Vector2(0.19f ,0.4f), new Vector2(48 ,48), m_TexBtMovie, null, null);
        m_BtMovie.m_BtPixelInset = new Vector2(-24, -24);
        m_BtMovie.InputDown += BtPlayMovieClicked;
        ButtonMgr.getSingleton().AddBouton(m_BtMovie);
        // The button is drawn by OnGUI through m_BtMovie.Draw, between the pawn and the
        // foreground, instead of by ButtonMgr.
        m_BtMovie.m_SelfDraw = false;
        // Adds sin(time*10)*0.25 to the inset on every update. Because the change accumulates, the
        // button bobs up and down rather than holding a fixed offset.
        m_BtMovie.BTUpdate += delegate { m_BtMovie.m_BtPixelInset.y += Mathf.Sin(Time.time * 10) * 0.25f; };
        
        ScInfoMgr.SetChapter(m_NumChapter);

        // Loads the textures for 0 to 3 stars, using the index in the resource name.
        for (int i = 0; i < 4; i++)
        {
            m_ATexEtoile[i] = (Texture2D)Resources.Load("Images/Fx/Etoiles/" + i + "Etoiles");
        }

        m_Player = PlPlayerMgr.m_CurrentPlayer;

        // Restores the level stored for this level design, where the pawn will be placed.
        m_CurrentLevelIndex = GetCurrentLevelFromCurrentLevelDesign();

        m_NbSubLevel = 0;
        for (int i=0; i< MthLevelBk.GetNbLevel(); i++)
        {
            m_NbSubLevel += MthLevelBk.GetNbSubLevel(i);
        }

        InitAllLevelIcons();

        // center background
        SetAndCenterBackground(_Index);

        // generate player display
        InitPlayerDisplay();

        // Segment building starts at level id 0. If no node has id 0, the dictionary lookup throws
        // KeyNotFoundException.
        int leveliD = 0;
        CreateNewPointsSegment(leveliD, -1);

        foreach (var _LevelPoints in m_LLevelPointsSeg)
        {
            m_LSplinePointsSeg.Add(GeometryUtil.CreateSpline(_LevelPoints, 30));
        }
        // For each next-link, cache the stretch of spline between the two level centers. End nodes
        // have no outgoing links and are skipped.
        foreach (var _KVPLevelDisplay in m_DLevelDisplay)
        {
            LevelDisplay _LevelDisplay = _KVPLevelDisplay.Value;
            if (_LevelDisplay.GetLNodesNext().Count == 0) continue;// it means it's the endning node
            int m_FromId = _LevelDisplay.GetLevelId();
            foreach (ScCreateLvl.LvlNode _LvlNode in _LevelDisplay.GetLNodesNext())
            {
                int _ToId = _LvlNode.m_LvlID;
                string m_KeyFromTo = GetSplineSegmentStrId(m_FromId, _ToId);
                // Despite its name, this holds the destination level's display.
                LevelDisplay _FromDispLvl = m_DLevelDisplay[_ToId];

                List<Vector2> l_Vspline = new List<Vector2>();
                // The stretch is found by exact Vector2 equality, so it is filled only when a
                // spline contains both centers as points. Otherwise an empty list is cached for
                // that link.
                GetSegPointList(ref l_Vspline, _LevelDisplay.GetCenterPos(), _FromDispLvl.GetCenterPos());
                if (!m_DSplSegmentPoints.ContainsKey(m_KeyFromTo))
                {
                    m_DSplSegmentPoints.Add(m_KeyFromTo, l_Vspline);
                }
            }
        }

        // Makes one trail copy per spline and gives it the spline points to build its ribbon mesh.
        // The template m_trail itself is left as it is.
        foreach (var l_CrtSplinePointsSeg in m_LSplinePointsSeg)
        {
            GameObject l_TrailCopy = Instantiate(m_trail.gameObject) as GameObject;
            FxTrail l_TrailScript = l_TrailCopy.GetComponent<FxTrail>();
            //!\\ never call awake manualy, unity does it by itself
            l_TrailScript.SetLPnt(l_CrtSplinePointsSeg);
            l_TrailScript.CreateRibbonMesh();
        }

        // Places the pawn and also writes the level back to the static store through the setter.
        SetAvatarOnLevel(m_CurrentLevelIndex);
    }


    /// <summary>
    /// create a list of Vector2 of points to follow in order to segF to go to segT
    /// </summary>
    private void GetSegPointList(ref List<Vector2> _LSegPoints, Vector2 _From, Vector2 _To)
    {
        // For each spline, collects the points from the first exact match of _From through the
        // first _To after it, and keeps the shortest match over all splines. For example,
        // [A,p,q,B,r] from A to B gives [A,p,q,B], four points. If _To comes first, the loop
        // breaks before _From is found and that spline is rejected. With no match, _LSegPoints is
        // left as passed in.
        int smallestSegSize = int.MaxValue;
        List<Vector2> l_SegPoints = new List<Vector2>();
        bool _LevelFromFound = false;
        bool _LevelToFound = false;
        foreach (List<Vector2> pointSegs in m_LSplinePointsSeg)
        {
            l_SegPoints.Clear();
            foreach (Vector2 pos in pointSegs)
            {
                // _From is tested before the add and _To after it, so both endpoints end up in the
                // list.
                if (pos == _From)
                {
                    _LevelFromFound = true;
                }

                if (_LevelFromFound)
                {
                    l_SegPoints.Add(pos);
                }
                if (pos == _To)
                {
                    _LevelToFound = true;
                    break;
                }
            }
            if (_LevelFromFound && _LevelToFound && l_SegPoints.Count > 0 && l_SegPoints.Count < smallestSegSize)
            {
                _LSegPoints = new List<Vector2>(l_SegPoints);
                smallestSegSize = l_SegPoints.Count;
            }
            // The flags are reset so each spline is judged on its own.
            _LevelFromFound = false;
            _LevelToFound = false;
        }
    }
    /// <summary>
    /// Toggles ScInfoMgr.m_LevelType between Game and GameNoHelp and leaves any other type
    /// unchanged. It then gives the "BtHelp" button the texture that matches the new type.
    /// </summary>
    private void BtHelpClicked()
    {
        Button l_BtHelp = ButtonMgr.getSingleton().GetBt("BtHelp");
        // on s'occupe de permuter
        if (ScInfoMgr.m_LevelType == ScInfoMgr.LevelType.Game)
            ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.GameNoHelp;
        else if (ScInfoMgr.m_LevelType == ScInfoMgr.LevelType.GameNoHelp)
            ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Game;

        if (ScInfoMgr.m_LevelType == ScInfoMgr.LevelType.Game)
        {
            l_BtHelp.m_Texture = m_TxtBtHelp;
        }
        else if (ScInfoMgr.m_LevelType == ScInfoMgr.LevelType.GameNoHelp)
        {
            l_BtHelp.m_Texture = m_TxtBtNoHelp;
        }
    }

    private void BtPlayMovieClicked()
    {
        // Marks the movie as not launched from the profile before loading its scene.
        ScIntroDreamMovie.m_IsLaunchedFromProfile = false;
        LoadLevel("IntroDreamMovie", true, false, null);
        ButtonMgr.getSingleton().ClearAllBt();
    }

    /// <summary>
    /// Must run before any center is read. It loads the chapter, then for each level fits the icon
    /// into an 80x80 box, sets the click and draw rectangles, and picks a locked, open or won
    /// texture from the player's status.
    /// </summary>
    private void InitAllLevelIcons()
    {
        LoadChapterData();

        m_LevelOpenTex = Resources.Load("Images/MenuLevel/btnLevelOpen", typeof(Texture2D)) as Texture2D;
        m_LevelLockedTex = Resources.Load("Images/MenuLevel/btnLevelLocked", typeof(Texture2D)) as Texture2D;

        for (int i = 0; i < 3; i++)
        {
            m_LevelFinishedTex[i] = Resources.Load(string.Format("Images/MenuLevel/btnLevelFinish{0}", i + 1), typeof(Texture2D)) as Texture2D;
        }

        foreach (LevelDisplay _LevelDisplay in m_DLevelDisplay.Values)
        {
            _LevelDisplay.IconTex = m_LevelOpenTex;

            // icon position
            Rect m_RecIco = RelativeTexturePosition(_LevelDisplay.IconTex, 80, 80);
            Vector2 m_Pos = _LevelDisplay.GetPos();
            // For a square texture at position (100,200), the click rectangle is (120,160,40,80)
            // before adaptation and the icon rectangle is (100,200,80,80). OnGUI draws the icon
            // half its height higher, so it covers y 160 to 240, matching the click area. The
            // click area spans only the middle half of the icon's width.
            _LevelDisplay.m_RButtonScrCol = GUIUtil.AdaptToScreenR(new Rect(m_Pos.x + m_RecIco.x + m_RecIco.width / 4,
                                            m_Pos.y + m_RecIco.y - m_RecIco.height / 2,
                                            m_RecIco.width / 2,
                                            m_RecIco.height));
            _LevelDisplay.m_RButtonIcon = new Rect(m_Pos.x + m_RecIco.x,
                                            m_Pos.y + m_RecIco.y,
                                            m_RecIco.width,
                                            m_RecIco.height);

            string _NumLevelId = _LevelDisplay.GetLevelId().ToString();
            // The status is fetched, or created, under the chapter number and the level id as a
            // string.
            _LevelDisplay.m_Status = m_Player.GetOrCreateLevelStatus(m_NumChapter, _NumLevelId);

            if (_LevelDisplay.m_Status.IsLocked())
            {
                _LevelDisplay.m_IsOpen = false;
                _LevelDisplay.IconTex = m_LevelLockedTex;
            }
            else
            {
                _LevelDisplay.m_IsOpen = true;
                if (_LevelDisplay.m_Status.IsWon())
                {
                    // A won level's star count, from 1 to 3, picks btnLevelFinish1 to
                    // btnLevelFinish3. A count outside 1 to 3 would index outside
                    // m_LevelFinishedTex.
                    _LevelDisplay.IconTex = m_LevelFinishedTex[_LevelDisplay.m_Status.GetNbStar() - 1];
                }
            }
        }
    }

    private void InitPlayerDisplay()
    {
        // The avatar rectangle is sized from this texture, so it has to be loaded first.
        m_PlayerDisplay.m_AvatarTex = Resources.Load("Images/AvatarDream/avatar_Idle1") as Texture2D;

        UpdateAvatarDisplayTex();
    }

    /// <summary>
    /// Sets the "Fond" object's GUITexture to the background loaded by LoadChapterData, then
    /// centers it.
    /// </summary>
    private void SetAndCenterBackground(int _ChapitreId)
    {
        GameObject goBkgr = GameObject.Find("Fond");
        goBkgr.guiTexture.texture = m_BackgroundTex;
        Center(goBkgr);
    }

    /// <summary>
    /// Puts the GUITexture at viewport center with zero scale, so its pixelInset alone sets its
    /// screen rectangle. That inset is then adapted to the screen.
    /// </summary>
    private void Center(GameObject _GO)
    {
        _GO.transform.position = new Vector3(0.5f, 0.5f, 0.0f);
        _GO.transform.localScale = new Vector3(.0f, .0f, .0f);
        _GO.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(_GO.guiTexture.pixelInset);
    }

    /// <summary>
    /// Fits the texture into a _Width by _Height box, keeping its aspect ratio and centering it on
    /// the shorter axis, using integer arithmetic. For example, a 160x80 texture in an 80x80 box
    /// gives (0,20,80,40). A square texture takes the else branch and fills the box. A zero-size
    /// texture divides by zero.
    /// </summary>
    private Rect RelativeTexturePosition(Texture2D _Texture, int _Width, int _Height)
    {
        int recIco_Width = _Width;
        int recIco_Height = _Height;
        int posIco_X = 0;
        int posIco_Y = 0;

        if (_Texture.width > _Texture.height)
        {
            recIco_Height = (_Height * _Texture.height) / _Texture.width;
            posIco_Y = (_Height - recIco_Height) / 2;
        }
        else
        {
            recIco_Width = (_Width * _Texture.width) / _Texture.height;
            posIco_X = (_Width - recIco_Width) / 2;
        }

        Rect _Rect = new Rect(posIco_X, posIco_Y, recIco_Width, recIco_Height);
        return _Rect;
    }

    /// <summary>
    /// Draws in this order: level icons with numbers, the pawn, the movie button, the scrolling
    /// foreground over the map, and the avatar on top. The saved skin is restored at the end. The
    /// early return when there are no levels happens before any skin change.
    /// </summary>
    protected override void OnGUI()
    {
        base.OnGUI();
        if (LeavingScene())
            return;

        if (PrefMgr.m_ShowVersion)
        {
            GUI.Label(new Rect(10, 10, 200, 100), "Version " + PrefMgr.GetFullDisplayVersionNumber());
        }

        GUISkin l_PrevSkin = GUI.skin;
        if (m_DLevelDisplay.Count == 0)
        {
            return;
        }
        
        foreach (KeyValuePair<int, LevelDisplay> _KVPLevelDisplay in m_DLevelDisplay)
        {
            LevelDisplay _LevelDisplay = _KVPLevelDisplay.Value;
            int _LevelId = _LevelDisplay.GetLevelId();
            Color l_CrtColor = GUI.color;
            // Each level has its own tint; StartLoadLevel turns the chosen level red.
            GUI.color = _LevelDisplay.m_Color;
            if (_LevelDisplay.IconTex != null)
            {
                Rect r = new Rect(_LevelDisplay.m_RButtonIcon);

                r.y -= r.height / 2;

                GUI.DrawTexture(GUIUtil.AdaptToScreenR(r), _LevelDisplay.IconTex);
            }
            GUI.skin.font = m_GUISkin.font;

            //on reset la couleur max la possibilité 
            GUI.color = Color.black;


            // draw number
            Rect _LevelIdPos = new Rect(_LevelDisplay.m_RButtonIcon);
            _LevelIdPos.x += _LevelIdPos.width * 0.45f;
            _LevelIdPos.y -= _LevelIdPos.height * 0.3f;
            // Ids start at 0 but are shown from 1, so level 0 shows "1".
            GUI.Label(GUIUtil.AdaptToScreenR(_LevelIdPos), (_LevelId + 1).ToString());
            GUI.color = l_CrtColor;
        }

        DrawMapPlayerDisplay();
        
        if (m_BtMovie != null)
        {
            m_BtMovie.Draw();
        }
        
        if (m_ForegroundTex != null)
        {
            Rect position = new Rect(0, 0, Screen.width, Screen.height);
            // Draws the full-screen foreground through m_FgUVRect, so the x offset that
            // FixedUpdate advances scrolls it sideways.
            Graphics.DrawTexture(position, m_ForegroundTex, m_FgUVRect, 0, 0, 0, 0);
        }

        DrawForeGroundPlayerDisplay();

        GUI.skin = l_PrevSkin;
    }


    private void DrawMapPlayerDisplay()
    {
        GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_AvatarPawnRect), m_AvatarPawnTex);
    }

    /// <summary>
    /// Stores the level as current, then puts the pawn's feet, its bottom-center, on the level
    /// center. For example, a 32x64 pawn on center (200,300) gets x 184 and y 236.
    /// UpdateAvatarPawnDisplay measures from the same feet point.
    /// </summary>
    private void SetAvatarOnLevel(int _LevelIndex)
    {
        SetCurrentLevelToCurrentLevelDesign(_LevelIndex);
        m_AvatarPawnRect.x = m_DLevelDisplay[_LevelIndex].GetCenterPos().x - m_AvatarPawnTex.width / 2f;
        m_AvatarPawnRect.y = m_DLevelDisplay[_LevelIndex].GetCenterPos().y - m_AvatarPawnTex.height;
    }
    /// <summary>
    /// Restoring GUI.matrix right after the dragon pivot undoes that rotation before anything is
    /// drawn. Only the avatar is drawn rotated, around its bottom-center, in
    /// m_PlayerDisplay.m_Color. Color and matrix are restored afterwards.
    /// </summary>
    private void DrawForeGroundPlayerDisplay()
    {
  
        Matrix4x4 l_PrevMat = GUI.matrix;

        // cal Dragon rot with animation
        if (m_IsAvatarMoving)
        {
            if (Time.time - m_LastDragonMoveDate > m_DragonAnimDuration)
            {
                // Flips between +m_DragonAnimRot and -m_DragonAnimRot once every
                // m_DragonAnimDuration seconds for a wobble. Starting from 0, the first flip gives
                // +m_DragonAnimRot.
                m_CrtDragonRot = m_CrtDragonRot == m_DragonAnimRot ? -m_DragonAnimRot : m_DragonAnimRot;
                m_LastDragonMoveDate = Time.time;
            }
        }
        else m_CrtDragonRot = 0f;

        // Dragon
        GUIUtility.RotateAroundPivot(m_CrtDragonRot, GUIUtil.AdaptToScreen(new Vector2(m_PlayerDisplay.m_RDragon.center.x, m_PlayerDisplay.m_RDragon.yMax)));
        Color l_CrtColor = GUI.color;
        GUI.color = m_PlayerDisplay.m_Color;
        GUI.matrix = l_PrevMat;

        // Avatar

        GUIUtility.RotateAroundPivot(m_CrtDragonRot, GUIUtil.AdaptToScreen(new Vector2(m_PlayerDisplay.m_RAvatar.center.x, m_PlayerDisplay.m_RAvatar.yMax)));

        if (m_PlayerDisplay.m_AvatarTex != null)
        {
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_PlayerDisplay.m_RAvatar), m_PlayerDisplay.m_AvatarTex);
        }

        GUI.matrix = l_PrevMat;
        GUI.color = l_CrtColor;
    }

    /// <summary>
    /// Sizes the avatar rectangle to its texture and sets its bottom edge at GUIUtil.IpadScreen.y
    /// plus the y offset.
    /// </summary>
    private void UpdateAvatarDisplayTex()
    {
        int l_Width = m_PlayerDisplay.m_AvatarTex.width;
        int l_Height = m_PlayerDisplay.m_AvatarTex.height;
        m_PlayerDisplay.m_RAvatar = new Rect(
                                    m_AvatarDisplayOffsetPos.x,
                                    m_AvatarDisplayOffsetPos.y + GUIUtil.IpadScreen.y - l_Height,
                                    l_Width,
                                    l_Height);
    }

    /// <summary>
    /// Same bottom-aligned layout as UpdateAvatarDisplayTex, using m_DragonDisplayOffsetPos.
    /// </summary>
    private void UpdateDragonDisplayTex()
    {
        m_PlayerDisplay.m_DragonTex = null;
        int l_Width = m_PlayerDisplay.m_DragonTex.width;
        int l_Height = m_PlayerDisplay.m_DragonTex.height;
        m_PlayerDisplay.m_RDragon = new Rect(
                                        m_DragonDisplayOffsetPos.x,
                                        m_DragonDisplayOffsetPos.y + GUIUtil.IpadScreen.y - l_Height,
                                        l_Width,
                                        l_Height);
    }

    private void UpdateDragonDisplay()
    {
        if (m_ForceDragonLevel >= 0 && m_ForceDragonLevel < m_TexDragon.Length)
        {
            UpdateDragonDisplayTex();
        }
    }

    /// <summary>
    /// Called on each FixedUpdate. Moves the pawn's feet m_AvatarPawnMvtSpeed * fixedDeltaTime
    /// toward the current spline point, for example 1 * 0.02 = 0.02 units per tick. The target
    /// point advances when it is within one step. The hop ends when the feet are within one step of
    /// the next level's center.
    /// </summary>
    private void UpdateAvatarPawnDisplay()
    {
        if (!m_IsAvatarMoving) return;

        LevelDisplay _NextLevelDisplay = m_DLevelDisplay[m_AvatarNextLevelIndex];
        Vector2 l_NextLevelCenterPos = _NextLevelDisplay.GetCenterPos();

        Vector2 l_MvCrtPos;
        Vector2 l_CrtPos1, l_DestPos;
        Vector2 l_MoveVect;
        float l_MoveStep;

        Vector2 l_MidCirclePos = m_AvatarPawnRect.center;

        // The feet are the bottom-center of the pawn, matching SetAvatarOnLevel.
        l_MvCrtPos = new Vector2(l_MidCirclePos.x, m_AvatarPawnRect.y + m_AvatarPawnRect.height);//Feet pos

        l_MoveStep = m_AvatarPawnMvtSpeed * Time.fixedDeltaTime;

        Vector2 l_VestDistUlt = l_NextLevelCenterPos - l_MvCrtPos;
        if (l_VestDistUlt.magnitude <= l_MoveStep)
        {//ok on a finit
            AvatarHasArrivedOnDestLevel();
            return;
        }

        List<Vector2> l_SplinePoints = GetSplineSegment(m_AvatarPrevLevelIndex, m_AvatarNextLevelIndex);
        // With no cached points for this link, the pawn stays where it is while m_IsAvatarMoving
        // stays true.
        if (l_SplinePoints.Count == 0)
            return;

        l_CrtPos1 = l_SplinePoints[m_CrtSplSegmentId];

        Vector2 l_VestDistSeg = l_CrtPos1 - l_MvCrtPos;
        if (l_VestDistSeg.magnitude <= l_MoveStep)
        {
            // On the last spline point the pawn keeps heading for it; the arrival test above ends
            // the hop.
            if (m_CrtSplSegmentId + 1 < l_SplinePoints.Count)// we are not on the last element
                l_CrtPos1 = l_SplinePoints[++m_CrtSplSegmentId];
        }

        l_DestPos = l_CrtPos1 - l_MvCrtPos;
        l_MoveVect = l_DestPos.normalized * l_MoveStep;

        m_AvatarPawnRect.x += l_MoveVect.x;
        m_AvatarPawnRect.y += l_MoveVect.y;
    }

    /// <summary>
    /// Searches a path from the current level. The first dequeued id is the start itself and the
    /// second is the first hop. If no path is found, the queue stays cleared and nothing moves.
    /// </summary>
    private void StartAvatarMoveToLevel(int _WantedLevelIndex)
    {
        m_QLvlIdPath.Clear();
        ComputePathToNode(m_CurrentLevelIndex, _WantedLevelIndex);
        if (m_QLvlIdPath.Count > 0)
        {
            m_AvatarPrevLevelIndex = (int)m_QLvlIdPath.Dequeue();
            m_AvatarNextLevelIndex = (int)m_QLvlIdPath.Dequeue();
            m_IsAvatarMoving = true;

            m_TargetLevelIndex = _WantedLevelIndex;
        }
    }
    /// <summary>
    /// Makes the reached level current and either continues to the next queued id or stops. The
    /// static stored level is not updated here; SetAvatarOnLevel does that.
    /// </summary>
    private void AvatarHasArrivedOnDestLevel()
    {
        m_CrtSplSegmentId = 0;
        m_CurrentLevelIndex = m_AvatarNextLevelIndex;
        if (m_QLvlIdPath.Count > 0)
        {
            m_AvatarPrevLevelIndex = m_AvatarNextLevelIndex;
            m_AvatarNextLevelIndex = (int)m_QLvlIdPath.Dequeue();
        }
        else
        {
            m_IsAvatarMoving = false;
        }
    }

    /// <summary>
    /// Depth-first search that treats both next and prev links as edges. It collects every complete
    /// path found and keeps the one with the fewest ids.
    /// </summary>
    private void ComputePathToNode(int _StartId, int _DestId)
    {
        m_LPathFound.Clear();
        SimpleQueue currentPath = new SimpleQueue();
        m_BestPathFound = false;
        ComputePathToNodeRec(_StartId, -1, _StartId, _DestId, ref currentPath);
        ComputeSmallestPath();
    }
    /// <summary>
    /// The first next neighbor and the first prev neighbor continue the shared queue; every other
    /// neighbor gets a copy. Example with 0→1 and 1→{2,3}, from 0 to 3: at 1 the queue is [0,1];
    /// the fork to 3 records [0,1,3]; then 2 is a dead end and returns. The result is [0,1,3].
    /// </summary>
    private void ComputePathToNodeRec(int _StartId, int _PrevId, int _CrtId, int _DestId, ref SimpleQueue _CrtPath)
    {
        if (m_BestPathFound)
        {
            return;
        }
        bool _IsFirstRec = _PrevId == -1;

        // Coming back to the start after the first step ends that branch, which stops loops
        // through the start.
        if (_StartId == _CrtId && !_IsFirstRec)
        { // si on est revenue sur le premier node
            return;
        }

        // A level already in this path is not visited again, which stops cycles inside one path.
        if (_CrtPath.Contains(_CrtId))
        {// ya deja ete le reseaux passe a qque chose d'autre
            return;
        }

        _CrtPath.Enqueue(_CrtId);

        if (_CrtId == _DestId)
        {
            // The queue is recorded by reference. It is found only when the destination is
            // reached, even if that destination is a leaf.
            m_LPathFound.Add(_CrtPath);

            if (_CrtPath.Count == 2) // we found the best path, currentNode => destLvl
                m_BestPathFound = true;
            return;
        }

        List<ScCreateLvl.LvlNode> nextLNodes = m_DLevelDisplay[_CrtId].GetLNodesNext();
        List<ScCreateLvl.LvlNode> prevLNodes = m_DLevelDisplay[_CrtId].GetLNodesPrev();

        // The first flag is true when the previous id is in this node's prev list, meaning the
        // search is moving forward; the second is true when the previous id is in its next list,
        // meaning it is moving backward.
        bool _IsNextLNodesContainsP = prevLNodes.Find(node => node.m_LvlID == _PrevId) != null;
        bool _IsPrevLNodesContainsN = nextLNodes.Find(node => node.m_LvlID == _PrevId) != null;

        if (!_IsFirstRec)
        {// pour le premier node, on veut copier son current path
            // A node that ends the current direction, with no next links when moving forward or no
            // prev links when moving backward, is a dead end.
            if (_IsNextLNodesContainsP && nextLNodes.Count == 0 || _IsPrevLNodesContainsN && prevLNodes.Count == 0)
            {// if the current node is a "Leaf" (only a next node with his prev, or the opposite)
                // then that's a fork that is not interesting for us 
                return;
            }
        }
        // we have to affect both cases to 2 different new queue because if nodes 0 and 1 are sons we don't want
        // to affect the same queue object to both sons
        if (nextLNodes.Count > 1)
        {
            for (int i = 1; i < nextLNodes.Count; i++)
            { // on en visite une nouvelle branche qu'on ajoute a la branche courante pour ce noeud
                ScCreateLvl.LvlNode _LNode = nextLNodes[i];
                SimpleQueue cpyCurrentPath = new SimpleQueue(_CrtPath); // fork le path
                ComputePathToNodeRec(_StartId, _CrtId, _LNode.m_LvlID, _DestId, ref cpyCurrentPath);
            }
        }
        if (prevLNodes.Count > 1)
        {
            for (int i = 1; i < prevLNodes.Count; i++)
            { // on en visite une nouvelle branche qu'on ajoute a la branche courante pour ce noeud
                ScCreateLvl.LvlNode _LNode = prevLNodes[i];
                SimpleQueue cpyCurrentPath = new SimpleQueue(_CrtPath); // fork le path
                ComputePathToNodeRec(_StartId, _CrtId, _LNode.m_LvlID, _DestId, ref cpyCurrentPath);
            }
        }

        bool _WasCtrPathPrevApplied = false;

        if (_IsFirstRec || _IsNextLNodesContainsP)
        {// on applique la current branche sur la premie branche des noeud adjacent
            if (nextLNodes.Count > 0)
            {
                _WasCtrPathPrevApplied = true;
                ComputePathToNodeRec(_StartId, _CrtId, nextLNodes[0].m_LvlID, _DestId, ref _CrtPath);
            }
        }
        if (_IsFirstRec || _IsPrevLNodesContainsN)
        {// on applique la current branche sur la premie branche des noeud adjacent
            if (prevLNodes.Count > 0)
            {
                // At the start node both directions are followed. The next direction already holds
                // the shared queue, so the prev direction gets a fresh queue holding only the
                // current id.
                if (_WasCtrPathPrevApplied)
                {// we have to renew a new _CrtPath to affect to the level from the previous recursivity
                    SimpleQueue _CrtPath2 = new SimpleQueue();
                    _CrtPath = _CrtPath2;
                    _CrtPath.Enqueue(_CrtId);
                }
                ComputePathToNodeRec(_StartId, _CrtId, prevLNodes[0].m_LvlID, _DestId, ref _CrtPath);
            }
        }
    }

    /// <summary>
    /// Picks the path with the fewest ids; on a tie the first one found is kept. The chosen queue
    /// itself is dequeued later while walking.
    /// </summary>
    private void ComputeSmallestPath()
    {
        int _MinSize = int.MaxValue;
        foreach (SimpleQueue _Path in m_LPathFound)
        {
            if (_Path.Count < _MinSize)
            {
                _MinSize = _Path.Count;
                m_QLvlIdPath = _Path;
            }
        }
    }
 
    /// <summary>
    /// After the base update, tests each level for a release. Locked levels play the locked sound.
    /// On an open level, a click on the current level while idle, or on the target while moving,
    /// loads it. Any other open level starts a walk when idle and is ignored while moving, though
    /// it still plays the click.
    /// </summary>
    public void Update()
    {
        DoUpdate();
        foreach (LevelDisplay _LevelDisplay in m_DLevelDisplay.Values)
        {
            if (MouseFinger.TestButtonUp(_LevelDisplay.m_RButtonScrCol))
            {
                string _Sample;
                if (_LevelDisplay.m_IsOpen)
                {
                    _Sample = "Sons/SndEff_click_sound";
                    int levelIndex = _LevelDisplay.GetLevelId();
                    if ((!m_IsAvatarMoving && levelIndex == m_CurrentLevelIndex) || (m_IsAvatarMoving && levelIndex == m_TargetLevelIndex))
                    {
                        // When the target is clicked during a walk, this makes it current, so
                        // StartLoadLevel snaps the pawn there.
                        m_CurrentLevelIndex = levelIndex;
                        StartLoadLevel(_LevelDisplay);
                    }
                    else if (!m_IsAvatarMoving)
                    {
                        StartAvatarMoveToLevel(levelIndex);
                    }

                }
                else
                {
                    _Sample = "Sons/locked_chapter_or_level/locked_chapter3";
                }

                AudioClip _Clip = (AudioClip)Resources.Load(_Sample);
                GOMusicMgr.PlayClip2D(_Clip, 1);
            }
        }
    }

    /// <summary>
    /// Leaving the scene or handling the back button skips both the pawn movement and the
    /// foreground scroll for that tick.
    /// </summary>
    void FixedUpdate()
    {
        if (LeavingScene())
            return;

        if (HandleOnScBackButton())
            return;

        UpdateAvatarPawnDisplay();

        // For example, 0.02 * 0.001 = 0.00002 UV per tick. Subtracting 1 past 1 keeps x in the 0
        // to 1 range.
        float l_Delta = Time.fixedDeltaTime * m_FgScrollSpeed;
        m_FgUVRect.x += l_Delta;
        if (m_FgUVRect.x > 1)
        {
            m_FgUVRect.x -= 1;
        }
    }

    /// <summary>
    /// Stores the level for this level design so the next visit starts there, then tints the icon
    /// red, passes the level id as a string to ScInfoMgr, and loads MathPlay.
    /// </summary>
    private void StartLoadLevel(LevelDisplay _LevelDisplay)
    {
        SetAvatarOnLevel(m_CurrentLevelIndex);
        _LevelDisplay.m_Color = Color.red;
        
        ScInfoMgr.m_LevelToLoad = _LevelDisplay.GetLevelId().ToString();
        LoadLevel("MathPlay", true, false, null);
        ButtonMgr.getSingleton().ClearAllBt();
    }

    /// <summary>
    /// Clears every button and the button cache, then drops the icon texture references.
    /// </summary>
    void OnDestroy()
    {
        ButtonMgr.getSingleton().ClearAllBt();
        ButtonMgr.getSingleton().ClearCache();

        foreach (KeyValuePair<int, LevelDisplay> _KVPLevelDisplay in m_DLevelDisplay)
        {
            _KVPLevelDisplay.Value.IconTex = null;
        }
    }

    /// <summary>
    /// Avatar and dragon textures with their rectangles in reference coordinates. Each rectangle is
    /// 80x80 until sized from its texture.
    /// </summary>
    public class PlayerDisplay
    {
        public Texture2D m_AvatarTex;
        public Texture2D m_DragonTex;
        public Rect m_RAvatar = new Rect(0, 0, 80, 80);
        public Rect m_RDragon = new Rect(0, 0, 80, 80);

        public Color m_Color = Color.white;
    }

    /// <summary>
    /// Wraps one decoded node. Its center comes from m_RButtonIcon, not from the node's position,
    /// so it is (40,40) until InitAllLevelIcons sets the rectangle.
    /// </summary>
    public class LevelDisplay
    {
        public ScCreateLvl.LvlNode m_LvlNode;

        public Texture2D IconTex;
        public Texture2D StarTex;
        public Rect m_RButtonScrCol;
        public Rect m_RButtonIcon = new Rect(0, 0, 80, 80);
        public bool m_IsOpen = false;

        public int m_Level;
        public int m_SubLevel;
        public PlPlayerStatus.LevelStatus m_Status;
        public Color m_Color = Color.white;

        public LevelDisplay()
        {
            m_LvlNode = new ScCreateLvl.LvlNode();
        }
        public void SetNode(ScCreateLvl.LvlNode node)
        {
            m_LvlNode = node;
        }
        public int GetLevelId()
        {
            return m_LvlNode.m_LvlID;
        }
        public Vector2 GetPos()
        {
            return m_LvlNode.m_IcoPosition;
        }
        public Vector2 GetCenterPos()
        {
            return m_RButtonIcon.center;
        }
        /// <summary>
        /// Next and prev lists are the node's own lists, used both to build segments and as edges
        /// for the path search.
        /// </summary>
        public List<ScCreateLvl.LvlNode> GetLNodesNext()
        {
            return m_LvlNode.m_LNodesNext;
        }
        public List<ScCreateLvl.LvlNode> GetLNodesPrev()
        {
            return m_LvlNode.m_LNodesPrec;
        }
    }
}
