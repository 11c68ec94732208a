/*
 * Provides the name-entry keyboard for the profile-editing menu, taking typed characters and taps
 * on an on-screen QWERTY layout, with no confirm or cancel buttons of its own. Start stores the
 * initial text and builds 29 key rectangles. Update edits m_Text each frame unless
 * ScMenuEditProfile is in its Question state, and pressing Return calls
 * ScMenuEditProfile.m_Inst.OnClickButtonOk instead of adding a character. After each keyboard pass
 * IsAValidName strips forbidden characters from m_Text and sets m_IsValidText. OnGUI shows a
 * localized default name while the text is empty and has never been edited, then draws the keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//---------------------------------------------------------------------------------------------------------------------
public class ScMenuProfileText2
{
    const int m_NameSizeMax = 10;
    public string m_Text;
    public bool   m_IsValidText;

    private Texture2D m_TexKey;
    private Texture2D m_TexMaj;
    private Texture2D m_TexBack;
    private List<Rect> m_LRKey = new List<Rect>();
    private Rect      m_RKeyBoard;
    private bool      m_KeyMajuscule = true;
    /// <summary>
    /// Becomes true once a non-empty start text is given or the user types, backspaces or taps a
    /// letter; Start never clears it, so once set it stays set for this instance.
    /// </summary>
    private bool      m_NameHasBeenEdited;
    /// <summary>
    /// Read from TextMgr when the object is constructed, and shown only in place of an empty,
    /// unedited name.
    /// </summary>
    private string    m_DefaultName = TextMgr.Get(  "Profile.Name" );
    /// <summary>
    /// Index i labels and types the key at m_LRKey[i]; the rows hold 10, 9 and 7 letters.
    /// </summary>
    private char[] m_QwertyChars = { 'Q','W','E','R','T','Y','U','I','O','P','A','S','D','F','G','H','J','K','L','Z','X','C','V','B','N','M' };

    private char[] ForbiddenChar = { ';', '=', '+', '<', '>', '|', '\"', '[', ']', '\'', '<', '>', '|', '\\', '/', ':', '*', '?', '\t', '\n' };

    //-----------------------------------------------------------------------------------------------------------------
    public ScMenuProfileText2()
    {
    }

    //-----------------------------------------------------------------------------------------------------------------
    public void Start(string _StartText)
    {
        // Any non-empty start text counts as edited, so the default name never reappears for an
        // existing name, even after it is deleted.
        if (_StartText != string.Empty)
            m_NameHasBeenEdited = true;
        m_Text        = _StartText;
        m_IsValidText = false;
        // ResetAnswers empties m_LRKey, so PrepareKeyBoard leaves exactly 29 rectangles: 0-25
        // letters, 26 space, 27 back, 28 shift.
        ResetAnswers();

        PrepareKeyBoard();
    }

    /// <summary>
    /// Deletes the first forbidden character on each pass until none remain, rewriting the caller's
    /// string through ref.
    /// </summary>
    void RemoveAllForbiddenChar(ref string _Name)
    {
        bool update = true;
        while (update)
        {
            update = false;
            int index = _Name.IndexOfAny(ForbiddenChar);
            if (index != -1)
            {
                _Name = _Name.Remove(index, 1);
                update = true;
            }
        }
    }
    bool ContainsOnlySpace(string _Name)
    {
        for (int i = 0; i < _Name.Length; i++)
            if (_Name[i] != ' ' && _Name[i] != '\t')
                return false;
        return true;
    }
    //-----------------------------------------------------------------------------------------------------------------
    bool IsAValidName(ref string _Name)
    {
        // Because _Name is ref, forbidden characters also vanish from m_Text before the length and
        // blank tests.
        RemoveAllForbiddenChar(ref _Name);
        if (_Name.Length == 0 || _Name.Length > m_NameSizeMax)
            return false;
        if (ContainsOnlySpace(_Name))
            return false;

        return true;
    }

    //-----------------------------------------------------------------------------------------------------------------
    public void Update()
    {
        // While the edit menu shows its question, neither physical nor on-screen keys change the
        // text.
        if (ScMenuEditProfile.m_WhichMenu == ScMenuEditProfile.State.Question )
            return;

        UpdateKeyBoard();
    }

    //-----------------------------------------------------------------------------------------------------------------
    public void ResetAnswers()
    {
        m_LRKey.Clear();
    }

    public void PrepareKeyBoard()
    {
        // The origin uses float division: at 1024x768 the area starts at (102.4, 384) and measures
        // 819.2 by 288, in four 72-pixel rows.
        m_RKeyBoard.x      = Screen.width / 10f;
        m_RKeyBoard.y      = Screen.height / 2f;
        m_RKeyBoard.width  = Screen.width - m_RKeyBoard.x * 2;
        m_RKeyBoard.height = Screen.height * 3 / 8;

        // Keys are a tenth of the area wide and 23% of its height, 81.92 by 66.24 at 1024x768,
        // centred in their row.
        Rect rkey = new Rect(0.0f, 0.0f, m_RKeyBoard.width / 10.0f, m_RKeyBoard.height * 0.23f);
        for (int i = 0; i < m_NameSizeMax; i++)
        {
            rkey.x = m_RKeyBoard.x + i * m_RKeyBoard.width / 10 + (m_RKeyBoard.width / 10 - rkey.width) / 2;
            rkey.y = m_RKeyBoard.y + (m_RKeyBoard.height / 4 - rkey.height) / 2;
            m_LRKey.Add(rkey);
        }

        for (int i = 0; i < 9; i++)
        {
            rkey.x = m_RKeyBoard.x + i * m_RKeyBoard.width / 10 + m_RKeyBoard.width / 10 / 2;
            rkey.y = m_RKeyBoard.y + m_RKeyBoard.height / 4 + (m_RKeyBoard.height / 4 - rkey.height) / 2;
            m_LRKey.Add(rkey);
        }

        for (int i = 0; i < 7; i++)
        {
            rkey.x = m_RKeyBoard.x + (i + 1.5f) * m_RKeyBoard.width / 10 + (m_RKeyBoard.width / 10 - rkey.width) / 2;
            rkey.y = m_RKeyBoard.y + m_RKeyBoard.height * 2/ 4 + (m_RKeyBoard.height / 4 - rkey.height) / 2;
            m_LRKey.Add(rkey);
        }
        // The space bar's x is computed with the letter width, before the width is set to a third
        // of the area.
        rkey.x     = m_RKeyBoard.x + 3 * m_RKeyBoard.width / 9 + (m_RKeyBoard.width / 9 - rkey.width) / 2;
        rkey.y     = m_RKeyBoard.y + m_RKeyBoard.height * 3 / 4 + (m_RKeyBoard.height / 4 - rkey.height) / 2;
        rkey.width = 3 * m_RKeyBoard.width / 9;
        m_LRKey.Add(rkey);

        //Back
        rkey.width = m_RKeyBoard.width / 8;
        // Back is an eighth of the area wide and flush with the right edge of the third (Z) row,
        // and shift reuses that size at the left edge. At 1024x768 back spans 819.2 to 921.6 and
        // shift 102.4 to 204.8, clear of the letters at 225.28 to 798.72.
        rkey.x = m_RKeyBoard.x + m_RKeyBoard.width - rkey.width;
        rkey.y = m_RKeyBoard.y + m_RKeyBoard.height * 2 / 4 + (m_RKeyBoard.height / 4 - rkey.height) / 2;
        m_LRKey.Add(rkey);

        rkey.x = m_RKeyBoard.x ;
        m_LRKey.Add(rkey);

        m_TexKey       = (Texture2D)Resources.Load("Images/MenuProfil/touche");
        m_TexMaj       = (Texture2D)Resources.Load("Images/MenuProfil/maj");
        m_TexBack      = (Texture2D)Resources.Load("Images/MenuProfil/retour");
        m_KeyMajuscule = true;
    }

    private void UpdateKeyBoard()
    {
        // Input.inputString is read on every call, not only on frames where a key went down.
        String inputString = Input.inputString;
        for (int i = 0; i < inputString.Length; ++i)
        {
            char c = inputString[i];
            String theKey = c.ToString();

            if (theKey == "\b")
            {//back
                m_NameHasBeenEdited = true;
                if (m_Text.Length > 0)
                    m_Text = m_Text.Substring(0, m_Text.Length - 1);
            }
            else if (theKey == "\n" || theKey == "\r")
            {
                // Return confirms through the edit menu instead of being added to the text.
                ScMenuEditProfile.m_Inst.OnClickButtonOk();
            }
            else
            {
                m_NameHasBeenEdited = true;
                // Characters beyond the tenth are dropped; forbidden ones are stripped by the
                // validation below.
                if (m_Text.Length < m_NameSizeMax)
                    m_Text += theKey;
            }
        }

        //back
        if (m_Text.Length>0 && MouseFinger.TestButtonUp(m_LRKey[27]))
            m_Text = m_Text.Substring(0, m_Text.Length - 1);

        //maj
        if (MouseFinger.TestButtonUp(m_LRKey[28]))
            m_KeyMajuscule = !m_KeyMajuscule;


        // At full length the letter and space keys are skipped, but the text is still validated.
        if (m_Text.Length >= m_NameSizeMax)
        {
            m_IsValidText = IsAValidName(ref m_Text);
            return;
        }

        // Released letter keys append their letter, in lowercase when shift is off, and mark the
        // name as edited; the space key below does not set that flag.
        for(int i=0;i<26;i++)
        if (MouseFinger.TestButtonUp(m_LRKey[i]))
        {
            string toAdd = m_QwertyChars[i].ToString();
            if (!m_KeyMajuscule)
                toAdd = toAdd.ToLower();
            m_Text += toAdd;
            m_NameHasBeenEdited = true;
        }
        //space
        if (MouseFinger.TestButtonUp(m_LRKey[26]))
            m_Text += (' ').ToString();

        // Validation runs after the taps, so m_IsValidText reflects the text this call leaves.
        m_IsValidText = IsAValidName(ref m_Text);
    }

    //-----------------------------------------------------------------------------------------------------------------
    public void OnGUIKeyBoard()
    {
        int i;
        for (i = 0; i < m_LRKey.Count; i++)
        {
            // Space is drawn separately below; back and shift use their own textures and get no
            // label. Every drawn key is stretched upward by a sixth of its height with its bottom
            // edge kept.
            if (i != 26)
            { 
                Rect r = m_LRKey[i];
                r.y     -= r.height/6;
                r.height+=r.height/6;
                if (i == 27)
                    GUI.DrawTexture(r, m_TexBack);
                else if (i == 28)
                    GUI.DrawTexture(r, m_TexMaj);
                else
                    GUI.DrawTexture(r, m_TexKey);
            }
        }
        Rect rspace = m_LRKey[26];
        // The 30-pixel left and right borders keep the space key's ends from stretching with its
        // width.
        Graphics.DrawTexture(rspace, m_TexKey, 30, 30, 0, 0);

        for (i = 0; i < 26; i++)
        {
            string s = m_QwertyChars[i].ToString();
            if (!m_KeyMajuscule)
                s = s.ToLower();
            Rect r = m_LRKey[i];
            // Labels are raised by 2% of their own y, so the shift grows further down the screen:
            // the top row's 386.88 becomes about 379.1 at 1024x768.
            r.y*=0.98f;
            FontMgr.GUILabelCenteredInRect(r, s, FontMgr.Type.Title, 3 );
        }
    }

    //-----------------------------------------------------------------------------------------------------------------
    public void OnGUI()
    {
        string textToDisplay = m_Text;


        // An empty name shows the default only until the first edit; after that an empty field
        // stays blank.
        if (textToDisplay == string.Empty && !m_NameHasBeenEdited)
            textToDisplay = m_DefaultName;

        GUISkin prevSkin  = GUI.skin;
        Color   prevColor = GUI.color;

        GUI.skin.font = FontMgr.GetFontTitle(3).font;
        GUI.color     = new Color(1, 1, 1, 1);

        GUIUtil.DrawTextXCentered(Screen.height *0.36f, textToDisplay);



        OnGUIKeyBoard(); ;

        GUI.color     = prevColor;
        GUI.skin      = prevSkin;
    }
};
