/*
 * Sets up and draws the title-screen buttons. The constructor finds each GUITexture object by
 * name, rescales its pixel inset with GUIUtil.AdaptToScreenR, and derives hit rects for the play
 * and profile buttons. Those rects are flipped from GUITexture coordinates, which have a bottom
 * origin, to GUI coordinates, which have a top origin. Which buttons are visible depends on game
 * mode, side A or B, whether a player is selected, and the number of allowed profiles. ChangeSide
 * and UpdateSideButtons re-apply the side-dependent state. OnGUI writes localized labels over the
 * buttons through the static DrawButtonText overloads.
 */
using UnityEngine;

public class ActionFirstPage
{
    GameObject TheFond;

    public GameObject m_ButQuit;
    public GameObject m_ButProfile;
    public GameObject m_ButProfileName;
    public GameObject m_ButHallOfFame;
    public GameObject m_ButPlay;
    public GameObject m_ButCreateProfile;
    public GameObject m_ButModifyProfile;
    public GameObject m_ButNextProfile;
    public GameObject m_ButPrevProfile;
    public GameObject m_ButEditor;
    public GameObject m_ButSide;
    public GameObject m_ButPractice;
    public GameObject m_ButWeb;

    // Derived rects
    public Rect m_RectQuit;
    public Rect m_RectWeb;
    public Rect m_RectNextProfile;
    public Rect m_RectPrevProfile;
    public Rect m_RectCreateProfile;
    public Rect m_RectModifyProfile;
    public Rect m_RectPlay;
    public ActionFirstPage()
    {
        //------------------- Init UI

        TheFond = GameObject.Find("Fond");
        // Every object found here, except ButProfileName and ButHallOfFame, is used without a null
        // check, so each must exist in the scene.
        TheFond.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(TheFond.guiTexture.pixelInset);
        m_ButQuit = GameObject.Find("ButQuit");
        // Quit is shown only on the platforms listed in CanShowQuit, or in the editor.
        m_ButQuit.guiTexture.enabled = CanShowQuit();
        m_ButQuit.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButQuit.guiTexture.pixelInset);
        m_RectQuit = m_ButQuit.guiTexture.GetScreenRect().ExpandRectAtBottom();

        m_ButPlay = GameObject.Find("ButPlay");
        m_ButPlay.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButPlay.guiTexture.pixelInset);
        m_RectPlay = m_ButPlay.guiTexture.GetScreenRect();
        // This is the y-flip to GUI space. With a screen height of 768, a rect at y 100 with
        // height 80 becomes y 588.
        m_RectPlay.y = Screen.height - m_RectPlay.y - m_RectPlay.height;
        m_RectPlay = m_RectPlay.ZoomRect(0.88f);

        m_ButPractice = GameObject.Find("ButPractice");
        m_ButPractice.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButPractice.guiTexture.pixelInset);

        // The previous and next profile buttons are active only when more than one profile is
        // allowed.
        bool canHavePrevAndNext = PrefMgr.GetMaxAllowedProfiles() > 1;
        m_ButCreateProfile = GameObject.Find("ButCreateProfile");
        m_ButCreateProfile.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButCreateProfile.guiTexture.pixelInset);
        m_RectCreateProfile = m_ButCreateProfile.guiTexture.GetScreenRect();
        m_RectCreateProfile.y = Screen.height - m_RectCreateProfile.y - m_RectCreateProfile.height;
        m_RectCreateProfile = m_RectCreateProfile.ZoomRect(0.85f);

        m_ButModifyProfile = GameObject.Find("ButModifyProfile");
        m_ButModifyProfile.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButModifyProfile.guiTexture.pixelInset);
        m_RectModifyProfile = m_ButModifyProfile.guiTexture.GetScreenRect();
        m_RectModifyProfile.y = Screen.height - m_RectModifyProfile.y - m_RectModifyProfile.height;
        m_RectModifyProfile = m_RectModifyProfile.ExpandRect(m_RectModifyProfile.width * 0.4f);

        m_ButNextProfile = GameObject.Find("ButNextProfile");
        m_ButNextProfile.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButNextProfile.guiTexture.pixelInset);
        m_ButNextProfile.SetActive(canHavePrevAndNext);
        m_RectNextProfile = m_ButNextProfile.guiTexture.GetScreenRect();
        m_RectNextProfile.y = Screen.height - m_RectNextProfile.y - m_RectNextProfile.height;
        m_RectNextProfile = m_RectNextProfile.ExpandRect(m_RectNextProfile.width / 2);

        m_ButPrevProfile = GameObject.Find("ButPrevProfile");
        m_ButPrevProfile.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButPrevProfile.guiTexture.pixelInset);
        m_ButPrevProfile.SetActive(canHavePrevAndNext);
        m_RectPrevProfile = m_ButPrevProfile.guiTexture.GetScreenRect();
        m_RectPrevProfile.y = Screen.height - m_RectPrevProfile.y - m_RectPrevProfile.height;
        m_RectPrevProfile = m_RectPrevProfile.ExpandRect(m_RectPrevProfile.width / 2);

        m_ButEditor = GameObject.Find("ButEditor");
        m_ButEditor.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButEditor.guiTexture.pixelInset);

        m_ButSide = GameObject.Find("ButSide");
        // The side button shows the opposite side, so on side A it loads btnSideB.
        string side = ScIntro.IsSideA() ? "B" : "A";
        m_ButSide.guiTexture.texture = Resources.Load("Images/IntroDB2/btnSide" + side) as Texture;
        m_ButSide.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButSide.guiTexture.pixelInset);

        m_ButWeb = GameObject.Find("ButWeb");
        m_ButWeb.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButWeb.guiTexture.pixelInset);
        m_RectWeb = m_ButWeb.guiTexture.GetScreenRect().ExpandRectAtBottom();

        //------------------- Init old code
        m_ButProfile = GameObject.Find("ButCreateProfile");
        m_ButProfileName = GameObject.Find("ButProfileName");
        if (m_ButProfileName != null)
        {
            m_ButProfileName.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButProfileName.guiTexture.pixelInset);
        }

        m_ButHallOfFame = GameObject.Find("ButHallOfFame");
        if (m_ButHallOfFame != null)
        {
            m_ButHallOfFame.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButHallOfFame.guiTexture.pixelInset);
        }

        // In Dream mode, editor, play, practice and both profile buttons are hidden. The side
        // background and player-based visibility are not applied.
        if (PrefMgr.m_Game == PrefMgr.Game.Dream)
        {
            m_ButEditor.SetActive(false);
            m_ButPlay.SetActive(false);
            m_ButPractice.SetActive(false);
            m_ButModifyProfile.SetActive(false);
            m_ButCreateProfile.SetActive(false);
        }
        else
        {
            // Side
            side = ScIntro.IsSideA() ? "A" : "B";
            TheFond.guiTexture.texture = Resources.Load("Images/IntroDB2/fond" + side) as Texture;
            UpdateSideButtons();

            // Profiles
            m_ButModifyProfile.SetActive(PlPlayerMgr.m_IsPlayerSelected);
            m_ButCreateProfile.SetActive(!PlPlayerMgr.m_IsPlayerSelected);
        }
    }

    public void ChangeSide()
    {
        string side = ScIntro.IsSideA() ? "A" : "B";
        TheFond.guiTexture.texture = Resources.Load("Images/IntroDB2/fond" + side) as Texture;
        UpdateSideButtons();
    }

    public void UpdateSideButtons()
    {
        // Editor appears only on side B outside the production build. Play appears on side A and
        // practice on side B, and both require a selected player.
        m_ButEditor.SetActive(ScIntro.IsSideB() && IsFeaturedEditor());
        m_ButPlay.SetActive(PlPlayerMgr.m_IsPlayerSelected && ScIntro.IsSideA());
        m_ButPractice.SetActive(PlPlayerMgr.m_IsPlayerSelected && ScIntro.IsSideB());
    }

    bool IsFeaturedEditor()
    {
        if (PrefMgr.m_ProdVersion)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public bool Update()
    {
        return true;
    }

    public enum TextAlignment {
        Centered, Below
    }

    /// <summary>
    /// Returns true when the text is too large, not when it fits: width at least half the rect, or
    /// height at least five sixths. For example, text 110 wide in a 200 x 60 rect returns true.
    /// </summary>
    static bool TextFitsInRectangle(Vector2 _TextSize, Rect _Rect)
    {
        return _TextSize.x >= _Rect.width*0.5f || _TextSize.y >= (_Rect.height * 5)/ 6 ;
    }

    /// <summary>
    /// Changes the global GUI.skin font as a side effect. The measurement, and the GUI.Label drawn
    /// after it, both use that font.
    /// </summary>
    static Vector2 PrepareSkinForSize(int fontSize, string _LocalizedText)
    {
        GUI.skin.font = FontMgr.GetFontTitle(fontSize).font;
        return GUI.skin.label.CalcSize(new GUIContent(_LocalizedText));
    }

    public static void DrawButtonText(GameObject _Button, string _txt, TextAlignment _Align = TextAlignment.Centered, float _YOffset = 0, bool _IsLocalizedText = true, int _FontSize = 3, bool _ForceFontSize = false)
    {
        // Inactive buttons get no label.
        if (!_Button.activeSelf) { return; }
        Rect rect = _Button.guiTexture.GetScreenRect();
        DrawButtonText(rect, _txt, 0, _Align, _YOffset, _IsLocalizedText, _FontSize, _ForceFontSize);
    }

    public static void DrawButtonText(GameObject _Button, string _txt, float _RotAngle)
    {
        if (!_Button.activeSelf) { return; }
        Rect rect = _Button.guiTexture.GetScreenRect();
        DrawButtonText(rect, _txt, _RotAngle, TextAlignment.Centered);
    }

    public static void DrawButtonText(Rect ROption, string _txt, float _RotAngle, TextAlignment _Align = TextAlignment.Centered, float _YOffset = 0, bool _IsLocalizedText = true, int _FontSize = 3, bool _ForceFontSize = false)
    {
        string _LocalizedText = _IsLocalizedText ? TextMgr.Get(_txt): _txt;
        Vector2 textSize = PrepareSkinForSize(_FontSize, _LocalizedText);
        // The font drops at most one size step; _ForceFontSize keeps the requested size even when
        // the text is too large.
        if (!_ForceFontSize && TextFitsInRectangle(textSize, ROption))
        {
            textSize = PrepareSkinForSize(_FontSize-1, _LocalizedText);
        }
        Rect textRect;
        switch (_Align)
        {
            // ROption uses GUITexture coordinates, so y is converted with Screen.height. Centered
            // puts the text centre on the rect centre. Below puts the top of the text at the
            // button's bottom edge. _YOffset then shifts both down.
            case TextAlignment.Centered:
                textRect = new Rect(ROption.x + ROption.width / 2 - textSize.x / 2, Screen.height - (ROption.y + (ROption.height * 1.0f / 2) + textSize.y / 2) + _YOffset, textSize.x, textSize.y);
                break;
            case TextAlignment.Below:
                textRect = new Rect(ROption.x + ROption.width / 2 - textSize.x / 2, Screen.height - (ROption.y) + _YOffset, textSize.x, textSize.y);
                break;
            default:
                throw new System.Exception("Invalid state: " + _Align);
        }
        Vector2 pivot = new Vector2(textRect.x, textRect.y);
        // The rotation pivots on the text's top-left corner and is undone afterwards, so later GUI
        // calls are not rotated.
        GUIUtility.RotateAroundPivot(_RotAngle, pivot);
        GUI.Label(textRect, _LocalizedText);
        GUIUtility.RotateAroundPivot(-_RotAngle, pivot);
    }

    public void OnGUI()
    {
        GUISkin backup = GUI.skin;
        GUI.skin.font = FontMgr.GetFontTitle(3).font;
        Color backupColor = GUI.color;
        if (PrefMgr.m_Game == PrefMgr.Game.Dream) { GUI.color = Color.black;  }

        GUI.color = new Color(0.22352941f, 0.1254902f, 0.078431375f);
        DrawButtonText(m_ButPlay, "Play", TextAlignment.Centered, 10);
        DrawButtonText(m_ButPractice, "Intro.Practice", TextAlignment.Centered);
        DrawButtonText(m_ButProfile, "Intro.Profiles", TextAlignment.Centered, 10, _ForceFontSize: true);

        if (PlPlayerMgr.m_IsPlayerSelected)
        {
            string name = PlPlayerMgr.m_CurrentPlayerAvatar.m_Name;
            GUI.color = new Color(0.16078432f, 0.078431375f, 0.043137256f);
            // The player name is user text, so localization is turned off.
            DrawButtonText(m_ButProfileName, name, TextAlignment.Centered, 0, false);
        }

        string sideStr = ScIntro.IsSideA() ? "A" : "B";
        GUI.color =  new Color(0.5137255f, 0.29803923f, 0.2901961f);
        DrawButtonText(m_ButSide, "Intro.Side" + sideStr, TextAlignment.Centered);

        GUI.color = backupColor;
        GUI.skin = backup;
    }
    public void EndAction()
    {

    }

    /// <summary>
    /// Quit is available on Android, Wii, desktop macOS and Windows players, and in the editor.
    /// </summary>
    public static bool CanShowQuit()
    {
        return (Application.platform == RuntimePlatform.Android ||
             Application.platform == RuntimePlatform.WiiPlayer ||
            Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.WindowsPlayer || Application.isEditor);
    }


}
