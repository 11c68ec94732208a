/*
 * Plays a frame-by-frame avatar animation and shows timed dialog text, using one shared instance.
 * The constructor builds one StateDisplay per State from textures under Images/AvatarDream/. Start
 * must run before FixedUpdate or OnGUI, since it sets the current display. Each FixedUpdate
 * advances the current animation, switches to that state's next state when it ends, and expires
 * the text. OnGUI draws the text bubble and the avatar, either in the bottom-left corner or near a
 * card set with SetPosOnCard.
 */
using System.Collections.Generic;
using UnityEngine;

public class MthDecorAvatar
{
    #region PROPERTIES
    public enum State
    {
        Idle,
        Kill0,
        XminX,
        DeckToAdd,

    }
    #endregion

    /// <summary>
    /// One animation frame: a texture and the seconds it stays on screen.
    /// </summary>
    private class AnimFrame
    {
        public Texture2D m_Texture;
        public float m_Duration;

        public AnimFrame(Texture2D _tex, float _duration)
        {
            m_Texture = _tex;
            m_Duration = _duration;
        }
    }

    /// <summary>
    /// Plays one state's frames in order, and reports that it is done once its total duration
    /// passes or, when it does not loop, once the frames run out.
    /// </summary>
    private class StateDisplay
    {
        public State m_State;
        public State m_NextState;
        /// <summary>
        /// Seconds after Start when the state reports done, whatever frame it is on; infinity
        /// leaves only the frames to end it.
        /// </summary>
        public float m_TotalDuration = 1f;
        public bool m_IsLooped;
        public List<AnimFrame> m_LAnimTex = new List<AnimFrame>();

        private float m_StartTime;

        private float m_CurFrameStartTime;
        /// <summary>
        /// List&lt;T&gt;.Enumerator is a struct, so it is kept in a field and advanced in place.
        /// </summary>
        private List<AnimFrame>.Enumerator m_EnumAnimFrame;

        public StateDisplay(State _state)
        {
            m_State = _state;
        }

        /// <summary>
        /// _startTime drives the total-duration check, while frame timing always uses
        /// Time.fixedTime. The enumerator moves onto the first frame.
        /// </summary>
        public void Start(float _startTime)
        {
            m_StartTime = _startTime;

            m_CurFrameStartTime = Time.fixedTime;
            m_EnumAnimFrame = m_LAnimTex.GetEnumerator();
            m_EnumAnimFrame.MoveNext();
        }

        /// <summary>
        /// Returns true when finished. Kill0, at 0.5 s total with a 1 s frame, ends on the total
        /// duration. A non-looping single frame ends when MoveNext finds no next frame.
        /// </summary>
        public bool FixedUpdate()
        {
            if (Time.fixedTime > m_StartTime + m_TotalDuration)
            {
                return true;
            }
            else
            {
                AnimFrame currFrame = m_EnumAnimFrame.Current;
                // At most one frame step per call, however much time has passed.
                if (Time.fixedTime > m_CurFrameStartTime + currFrame.m_Duration)
                {
                    if (m_EnumAnimFrame.MoveNext())
                    {
                        m_CurFrameStartTime = Time.fixedTime;
                    }
                    else
                    {
                        if (m_IsLooped)
                        {
                            // Restarting the enumerator also restarts the frame timing, so the
                            // first frame after a wrap gets its full duration.
                            m_EnumAnimFrame = m_LAnimTex.GetEnumerator();
                            m_EnumAnimFrame.MoveNext();
                            m_CurFrameStartTime = Time.fixedTime;
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public Texture2D GetCurTex()
        {
            return m_EnumAnimFrame.Current.m_Texture;
        }
    }

    #region MEMBERS
    //Current state, need to be public
    public State m_CurState = State.Idle;
    private State m_PrevState = State.Idle;

    private StateDisplay m_CurStateDisplay;

    /// <summary>
    /// One display per State, filled by the constructor; GoToState ignores states not in it.
    /// </summary>
    private Dictionary<State, StateDisplay> m_DStateDisplay = new Dictionary<State, StateDisplay>();

    //Displaying Text
    public string m_CurrentText = string.Empty;
    public float m_TextDisplayDuration;
    private float m_TextDisplayStartTime;
    public Color m_TextColor = Color.white;
    public int m_FontSize = 3;

    //Background Dialog
    private Texture2D m_TexBgDialog;

    /// <summary>
    /// Default dialog y in iPad coordinates, 200 above the bottom; used when SetText gets -1.
    /// </summary>
    private float m_DefaultDialogYOffset = GUIUtil.IpadScreen.y - 200f;
    /// <summary>
    /// Padding around the text for the dialog background.
    /// </summary>
    private float m_BgDialogBorder = 1f;

    private float m_DialogPosX;

    //Avatar
    private string m_TexAvatarPath = "Images/AvatarDream/";
    private Vector2 m_AvatarDisplayOffsetPos = Vector2.zero;
    /// <summary>
    /// Subtracted from a card's centre, so the Kill0 avatar is drawn up and to the left of it.
    /// </summary>
    private Vector2 m_Kill0CardPosOffset = new Vector2(122, 126);
    public bool m_ShowAvatar = true;

    private Rect m_RectAvatar;
    private Rect m_RectDialog;
    #endregion

    private static MthDecorAvatar m_Instance = null;

    /// <summary>
    /// Creates the instance lazily; the constructor also records the first instance, so later
    /// constructions do not replace it.
    /// </summary>
    public static MthDecorAvatar GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new MthDecorAvatar();
        }
        return m_Instance;
    }

    public MthDecorAvatar()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
        }

        //Create the different display state
        LoadStateDisplay(State.Idle, float.PositiveInfinity, 1f, 2, true, State.Idle);
        // Idle has no time limit; after its two 1 s frames it reports done and its next state,
        // Idle, restarts it. Kill0 ends after 0.5 s, and XminX and DeckToAdd after 1 s, each
        // returning to Idle.
        LoadStateDisplay(State.Kill0, .5f, 1f, 1, false, State.Idle);
        LoadStateDisplay(State.XminX, 1f, 1f, 1, false, State.Idle);
        LoadStateDisplay(State.DeckToAdd, 1f, 1f, 1, false, State.Idle);

        m_TexBgDialog = Resources.Load("Images/Fx/Dialog_Bg") as Texture2D;
    }

    /// <summary>
    /// Frames load as "avatar_" plus the state name plus a one-based number when there are several,
    /// e.g. avatar_Idle1 and avatar_Idle2, or just avatar_Kill0. Dictionary.Add throws if a state
    /// is loaded twice.
    /// </summary>
    private StateDisplay LoadStateDisplay(State _state, float _duration = float.PositiveInfinity, float _frameDuration = 1f, int _nbFrames = 1, bool _isLooped = false, State _nextState = State.Idle)
    {
        // Zero frames is treated as one.
        if (_nbFrames == 0)
        {
            _nbFrames = 1;
        }

        StateDisplay dis = new StateDisplay(_state);
        dis.m_NextState = _nextState;
        dis.m_TotalDuration = _duration;

        string append = string.Empty;
        for (int frameCount = 1; frameCount < _nbFrames + 1; ++frameCount)
        {
            if (_nbFrames > 1)
            {
                append = frameCount.ToString();
            }

            Texture2D tex = Resources.Load(m_TexAvatarPath + "avatar_" + _state.ToString() + append) as Texture2D;
            AnimFrame frame = new AnimFrame(tex, _frameDuration);
            dis.m_LAnimTex.Add(frame);
        }

        m_DStateDisplay.Add(_state, dis);

        return dis;
    }

    /// <summary>
    /// Resets to Idle and starts its animation; m_CurStateDisplay is only set here or in GoToState.
    /// </summary>
    public void Start()
    {
        m_CurState = State.Idle;
        m_CurStateDisplay = m_DStateDisplay[m_CurState];
        m_CurStateDisplay.Start(Time.fixedTime);
    }

    public void FixedUpdate()
    {
        //Use to update figures' state or animation
        bool anim_is_over = m_CurStateDisplay.FixedUpdate();
        if (anim_is_over)
        {
            GoToState(m_CurStateDisplay.m_NextState);
        }

        UpdateTextDisplay();
    }

    private void UpdateTextDisplay()
    {
        if (m_CurrentText != string.Empty)
        {
            if (Time.fixedTime > m_TextDisplayStartTime + m_TextDisplayDuration)
            {
                m_CurrentText = string.Empty;
            }
        }
    }

    /// <summary>
    /// Leaving Kill0 returns the avatar to the default corner. Going to the current state again
    /// restarts its animation.
    /// </summary>
    public void GoToState(State _wantedState)
    {
        if (m_DStateDisplay.ContainsKey(_wantedState))
        {
            m_PrevState = m_CurState;
            if (m_PrevState == State.Kill0 && _wantedState != State.Kill0)
            {
                ResetPos();
            }
            m_CurState = _wantedState;
            m_CurStateDisplay = m_DStateDisplay[m_CurState];
            m_CurStateDisplay.Start(Time.fixedTime);
        }
        else
        {
            Debug.LogWarning("State " + _wantedState.ToString() + " doesn't exist in MthDecorAvatar");
        }
    }

    /// <summary>
    /// Same as the colour overload, with white text.
    /// </summary>
    public void SetText(string _localizedText, float _duration, float _xOffset = 0, float _yOffset = -1, int _fontSize = 3, bool _isCentered = true, float _border = 1f)
    {
        this.SetText(_localizedText, _duration, Color.white, _xOffset, _yOffset, _fontSize, _isCentered, _border);
    }

    /// <summary>
    /// A y of -1 picks the default; the font size is capped at 3. X is half of GUIUtil.IpadScreen.x
    /// plus _xOffset when centred. OnGUI recomputes x, width and height, so only y is kept from the
    /// rect built here.
    /// </summary>
    public void SetText(string _localizedText, float _duration, Color _color, float _xOffset = 0, float _yOffset = -1, int _fontSize = 3, bool _isCentered = true, float _border = 1f)
    {
        m_TextDisplayStartTime = Time.fixedTime;
        m_CurrentText = _localizedText;
        m_TextDisplayDuration = _duration;
        m_TextColor = _color;
        m_BgDialogBorder = _border;

        _yOffset = (_yOffset == -1) ? m_DefaultDialogYOffset : _yOffset;

        m_FontSize = Mathf.Min(_fontSize, 3);

        m_DialogPosX = (_isCentered) ? GUIUtil.IpadScreen.x / 2 : 0;
        m_DialogPosX += _xOffset;
        float offset = _yOffset;
        m_RectDialog = new Rect(m_DialogPosX, offset, 200, 100);
        m_RectDialog = GUIUtil.AdaptToScreenR(m_RectDialog);
    }

    /// <summary>
    /// A card centred at (400,300) puts the avatar at (278,174); it stays there until the state
    /// leaves Kill0.
    /// </summary>
    public void SetPosOnCard(MthCardBase _card)
    {
        m_AvatarDisplayOffsetPos = _card.m_WG2.center - m_Kill0CardPosOffset;
    }

    public void ResetPos()
    {
        m_AvatarDisplayOffsetPos = Vector2.zero;
    }

    /// <summary>
    /// A zero duration makes the next UpdateTextDisplay clear the text.
    /// </summary>
    public void HideText()
    {
        m_TextDisplayStartTime = Time.fixedTime;
        m_TextDisplayDuration = 0f;
    }

    private Texture2D GetCurStateTex()
    {
        if (m_CurStateDisplay != null)
        {
            return m_CurStateDisplay.GetCurTex();
        }

        return null;
    }

    /// <summary>
    /// The dialog is as wide as the localized text and centred on m_DialogPosX; the background
    /// grows by the border on every side, e.g. 120 wide with border 1 gives 122.
    /// </summary>
    public void OnGUI()
    {
        //Text display
        if (m_CurrentText != string.Empty)
        {
            Vector2 textSize = FontMgr.GetFont(FontMgr.Type.Title, m_FontSize).label.CalcSize(new GUIContent(TextMgr.Get(m_CurrentText)));
            m_RectDialog.x = GUIUtil.AdaptToScreenR(new Rect(m_DialogPosX, 0, 0, 0)).x - textSize.x / 2;
            m_RectDialog.width = textSize.x;
            m_RectDialog.height = textSize.y;

            Color col = GUI.color;

            Rect bgRect = new Rect(m_RectDialog.x - m_BgDialogBorder,
                                    m_RectDialog.y - m_BgDialogBorder,
                                    m_RectDialog.width + m_BgDialogBorder * 2f,
                                    m_RectDialog.height + m_BgDialogBorder * 2f);
            GUI.DrawTexture(bgRect, m_TexBgDialog);

            GUI.color = m_TextColor;
            FontMgr.GUILabelCenteredInRect(bgRect, m_CurrentText, FontMgr.Type.Title, m_FontSize, true);
            GUI.color = col;
        }

        if (m_ShowAvatar)
        {
            //Avatar display
            Texture2D curStateTex = GetCurStateTex();

            int texWidth = curStateTex.width;
            int texHeight = curStateTex.height;

            // A zero offset means the default bottom-left placement, so a card centred exactly at
            // (122,126) also falls back to the corner.
            if (m_AvatarDisplayOffsetPos != Vector2.zero)
            {
                m_RectAvatar = new Rect(m_AvatarDisplayOffsetPos.x, m_AvatarDisplayOffsetPos.y, texWidth, texHeight);
            }
            else
            {
                m_RectAvatar = new Rect(0, GUIUtil.IpadScreen.y - texHeight, texWidth, texHeight);
            }

            GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_RectAvatar), curStateTex);
        }
    }
}
