/*
 * Runs a name-entry prompt that takes input from the physical keyboard and from an on-screen
 * QWERTY keyboard, with a cross button that cancels and a tick button that confirms. Start stores
 * the initial text, loads the icons and builds the 29 key rectangles. Update then edits m_Text
 * each frame and records the answer, while OnGUI draws the prompt, the keys and both buttons from
 * those same rectangles. Each keyboard pass ends with IsAValidName, which strips forbidden
 * characters from m_Text in place and sets m_IsValidText. Only a valid name enables the tick
 * button and the Return key, and after an answer the key list is emptied and Update reads no more
 * input.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//---------------------------------------------------------------------------------------------------------------------
public class ScMenuProfileText
{
    /// <summary>
    /// Maximum name length; it is also the divisor that sets the keyboard's left margin in
    /// PrepareKeyBoard.
    /// </summary>
    const int m_NameSizeMax = 10;
    public string m_Text;
    public bool   m_IsValidText;
    /// <summary>
    /// OnPressNo or OnPressYes sets m_Answered together with one of m_AnswerYes or m_AnswerNo;
    /// ResetAnswers clears all three.
    /// </summary>
    public bool   m_Answered, m_AnswerYes, m_AnswerNo;

    private Texture2D m_TexNo;
    private Texture2D m_TexYes;
    private Texture2D m_TexKey;
    /// <summary>
    /// Screen rectangles of the cross (cancel) and tick (confirm) buttons, sized and placed in
    /// Start from the cross texture.
    /// </summary>
    private Rect      m_RNo, m_RYes;
    /// <summary>
    /// Key rectangles in a fixed order: 0-25 letters matching m_QwertyChars, 26 space, 27 back, 28
    /// shift. UpdateKeyBoard and OnGUIKeyBoard both index into this list by these numbers.
    /// </summary>
    private List<Rect> m_LRKey = new List<Rect>();
    private Rect      m_RKeyBoard;
    private bool      m_KeyMajuscule = true;
    /// <summary>
    /// Rows of 10, 9 and 7 letters, so index i here labels and types the key at m_LRKey[i].
    /// </summary>
    private char[] m_QwertyChars = { 'Q','W','E','R','T','Y','U','I','O','P','A','S','D','F','G','H','J','K','L','Z','X','C','V','B','N','M' };

    /// <summary>
    /// Characters that IsAValidName strips from the name; the repeated entries do not change the
    /// result.
    /// </summary>
    private char[] ForbiddenChar = { ';', '=', '+', '<', '>', '|', '\"', '[', ']', '\'', '<', '>', '|', '\\', '/', ':', '*', '?', '\t', '\n' };

    //-----------------------------------------------------------------------------------------------------------------
    public ScMenuProfileText()
    {
    }

    //-----------------------------------------------------------------------------------------------------------------
    public void Start(string _StartText)
    {
        m_Text        = _StartText;
        m_IsValidText = false;
        // ResetAnswers empties m_LRKey before PrepareKeyBoard refills it, so the list holds
        // exactly 29 rectangles; swapping the two calls would leave it empty.
        ResetAnswers();
        m_TexNo  = (Texture2D)Resources.Load("Images/Fx/Cross64");
        m_TexYes = (Texture2D)Resources.Load("Images/Fx/Tick64");

        PrepareKeyBoard();

        // The buttons take the cross texture's size and sit at the bottom centre: on a 1024x768
        // screen with a 64x64 icon, No is at x = 512 - 96 = 416 and Yes at 512 + 32 = 544, leaving
        // a 64-pixel gap.
        m_RNo.width  = m_TexNo.width;
        m_RNo.height = m_TexNo.height;
        m_RNo.x      = Screen.width / 2 - m_RNo.width * 3 / 2;
        m_RNo.y      = Screen.height - m_RNo.height;

        // On screens at least 768 pixels tall both buttons are lifted by half their height, e.g.
        // from y 704 to 672.
        if (Screen.height >= 768)
            m_RNo.y -= m_RNo.height / 2;

        // Yes copies No's size and y and changes only x.
        m_RYes   = m_RNo;
        m_RYes.x = Screen.width / 2 + m_RNo.width / 2;
    }

    /// <summary>
    /// Each pass removes the first forbidden character until none remain, e.g. "a:b?" becomes "ab?"
    /// and then "ab"; the caller's string is replaced through ref.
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
    /// <summary>
    /// Returns true for an empty string as well, because the loop never runs; IsAValidName rejects
    /// empty names before calling this.
    /// </summary>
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
        // Stripping happens before the length test and writes back through ref, so passing m_Text
        // also removes forbidden characters from the displayed text.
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
        // Once answered, no input is read, which also keeps UpdateKeyBoard from indexing m_LRKey
        // after OnPressNo or OnPressYes has emptied it.
        if (m_Answered)
            return;

        UpdateKeyBoard();

        // Cancel is accepted whatever the text.
        if (MouseFinger.TestButtonUp(m_RNo))
            OnPressNo();

        // Confirm, by tick or by Return, is only accepted while the UpdateKeyBoard call just made
        // judged the name valid.
        if (m_IsValidText)
        {
            if (MouseFinger.TestButtonUp(m_RYes) ||
                Input.GetKeyDown(KeyCode.Return))
                OnPressYes();
        }
    }

    //-----------------------------------------------------------------------------------------------------------------
    public void ResetAnswers()
    {
        m_Answered = m_AnswerNo = m_AnswerYes = false;
        m_LRKey.Clear();
    }

    //-----------------------------------------------------------------------------------------------------------------
    public void OnPressNo()
    {
        ScBase.PlayClickButtonSound();
        m_Answered = m_AnswerNo = true;
        m_LRKey.Clear();

    }
    //-----------------------------------------------------------------------------------------------------------------
    public void OnPressYes()
    {
        ScBase.PlayClickButtonSound();
        m_Answered = m_AnswerYes = true;
        m_LRKey.Clear();
    }

    public void PrepareKeyBoard()
    {
        // The keyboard area uses integer division on the screen size: at 1024x768 it spans x 102
        // to 922 and y 336 to 624 (820 by 288), split into four rows of 72 pixels.
        m_RKeyBoard.x      = Screen.width / m_NameSizeMax;
        m_RKeyBoard.y      = Screen.height * 7 / 16;
        m_RKeyBoard.width  = Screen.width - m_RKeyBoard.x * 2;
        m_RKeyBoard.height = Screen.height * 3 / 8;

        // Each key is a tenth of the area wide and a fifth of it high, 82 by 57.6 at 1024x768, and
        // is centred vertically in its 72-pixel row.
        Rect rkey = new Rect(0.0f, 0.0f, m_RKeyBoard.width / 10.0f, m_RKeyBoard.height / 5.0f);
        for (int i = 0; i < m_NameSizeMax; i++)
        {
            rkey.x = m_RKeyBoard.x + i * m_RKeyBoard.width / 10 + (m_RKeyBoard.width / 10 - rkey.width) / 2;
            rkey.y = m_RKeyBoard.y + (m_RKeyBoard.height / 4 - rkey.height) / 2;
            m_LRKey.Add(rkey);
        }

        // The second row is shifted right by half a key width, so its first key starts at 102 + 41
        // = 143.
        for (int i = 0; i < 9; i++)
        {
            rkey.x = m_RKeyBoard.x + i * m_RKeyBoard.width / 10 + m_RKeyBoard.width / 10 / 2;
            rkey.y = m_RKeyBoard.y + m_RKeyBoard.height / 4 + (m_RKeyBoard.height / 4 - rkey.height) / 2;
            m_LRKey.Add(rkey);
        }

        // The third row starts one and a half keys in, at 102 + 123 = 225 for 1024x768.
        for (int i = 0; i < 7; i++)
        {
            rkey.x = m_RKeyBoard.x + (i + 1.5f) * m_RKeyBoard.width / 10 + (m_RKeyBoard.width / 10 - rkey.width) / 2;
            rkey.y = m_RKeyBoard.y + m_RKeyBoard.height * 2/ 4 + (m_RKeyBoard.height / 4 - rkey.height) / 2;
            m_LRKey.Add(rkey);
        }
        // The space bar goes in the bottom row; its x is computed with the letter width before the
        // width is widened to a third of the area (about 273 pixels).
        rkey.x     = m_RKeyBoard.x + 3 * m_RKeyBoard.width / 9 + (m_RKeyBoard.width / 9 - rkey.width) / 2;
        rkey.y     = m_RKeyBoard.y + m_RKeyBoard.height * 3 / 4 + (m_RKeyBoard.height / 4 - rkey.height) / 2;
        rkey.width = 3 * m_RKeyBoard.width / 9;
        m_LRKey.Add(rkey);

        //Back
        rkey.width = m_RKeyBoard.width / 8;
        // Back and shift share the space bar's row and are each an eighth of the area wide; back
        // sits one and a half widths from the right edge and shift half a width from the left.
        rkey.x     = m_RKeyBoard.x + m_RKeyBoard.width - rkey.width * 3 / 2;
        m_LRKey.Add(rkey);

        //Majuscule
        rkey.x = m_RKeyBoard.x + rkey.width / 2;
        m_LRKey.Add(rkey);

        m_TexKey       = (Texture2D)Resources.Load("Images/Fx/gauffre");
        m_KeyMajuscule = true;
    }

    private void UpdateKeyBoard()
    {
        // Physical keys are read only on frames where a key went down, and their characters arrive
        // in Input.inputString in typing order.
        if (Input.anyKeyDown)
        {
            String inputString = Input.inputString;
            for (int i = 0; i < inputString.Length; ++i)
            {
                char c = inputString[i];
                String theKey = c.ToString();

                if (theKey == "\b")
                {//back
                    if (m_Text.Length > 0)
                        m_Text = m_Text.Substring(0, m_Text.Length - 1);
                }
                else if (theKey == "\n" || theKey == "\r") // remove new line characters
                {
                    // Return is not added to the text; Update treats it as confirm.
                    continue;
                }
                else
                {
                    // Characters past the tenth are dropped; forbidden ones are appended here and
                    // stripped by IsAValidName below.
                    if (m_Text.Length < m_NameSizeMax)
                        m_Text += theKey;
                }
            }
        }

        //back
        if (m_Text.Length>0 && MouseFinger.TestButtonUp(m_LRKey[27]))
            m_Text = m_Text.Substring(0, m_Text.Length - 1);

        //maj
        if (MouseFinger.TestButtonUp(m_LRKey[28]))
            m_KeyMajuscule = !m_KeyMajuscule;


        // At full length the letter and space keys are skipped; the text is still validated
        // before returning.
        if (m_Text.Length >= m_NameSizeMax)
        {
            m_IsValidText = IsAValidName(ref m_Text);
            return;
        }
        // Each released letter key appends its letter, in lowercase when shift is off.
        for(int i=0;i<26;i++)
        if (MouseFinger.TestButtonUp(m_LRKey[i]))
        {
            string toAdd = m_QwertyChars[i].ToString();
            if (!m_KeyMajuscule)
                toAdd = toAdd.ToLower();
            m_Text += toAdd;
        }
        //space
        if (MouseFinger.TestButtonUp(m_LRKey[26]))
            m_Text += (' ').ToString();
        // Both exits validate, so m_IsValidText matches the text as it stands after this call's
        // edits.
        m_IsValidText = IsAValidName(ref m_Text);
    }

    //-----------------------------------------------------------------------------------------------------------------
    public void OnGUIKeyBoard()
    {
        int i;
        for (i = 0; i < m_LRKey.Count; i++)
        {
            // Space (26) is skipped here and drawn below with borders; every other key is
            // stretched upward by a sixth of its height while keeping its bottom edge.
            if (i != 26)
            { 
                Rect r = m_LRKey[i];
                r.y     -= r.height/6;
                r.height+=r.height/6;
                GUI.DrawTexture(r, m_TexKey);
            }
        }
        Rect rspace = m_LRKey[26];
        // Draws the space key with 30-pixel left and right borders and none at top or bottom, so
        // its ends keep their size while the middle stretches across the wide rect.
        Graphics.DrawTexture(rspace, m_TexKey, 30, 30, 0, 0);

        for (i = 0; i < 26; i++)
        {
            string s = m_QwertyChars[i].ToString();
            if (!m_KeyMajuscule)
                s = s.ToLower();
            FontMgr.GUILabelCenteredInRect(m_LRKey[i], s, FontMgr.Type.Title, 3 );
        }
        FontMgr.GUILabelCenteredInRect(m_LRKey[27], "<-", FontMgr.Type.Title, 3 );
        FontMgr.GUILabelCenteredInRect(m_LRKey[28], "^", FontMgr.Type.Title, 3 );
    }

    //-----------------------------------------------------------------------------------------------------------------
    public void OnGUI()
    {
        GUISkin prevSkin  = GUI.skin;
        Color   prevColor = GUI.color;

        GUI.skin.font = FontMgr.GetFontTitle(3).font;
        GUI.color     = new Color(1, 1, 1, 1);

        GUIUtil.DrawTextXCentered(Screen.height / 3, "> " + m_Text);


        OnGUIKeyBoard(); ;

        GUI.DrawTexture(m_RNo, m_TexNo);

        // The tick is drawn half grey and half transparent while the name is invalid, the same
        // condition under which Update ignores it.
        if (!m_IsValidText)
            GUI.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

        GUI.DrawTexture(m_RYes, m_TexYes);

        GUI.color = prevColor;

        GUI.skin.font = FontMgr.GetFontTitle(3).font;
        Rect r;
        r = new Rect();
        string s = TextMgr.Get("Profile.ChooseName" );
        Vector2 v = GUIUtil.MeasureString( s );
        // Centres the localized prompt horizontally at one sixth of the screen height, using its
        // measured size.
        r.x = Screen.width / 2 - v.x / 2;
        r.y = Screen.height / 6 - v.y / 2;
        r.width = v.x;
        r.height = v.y;

        GUI.Label(r, s);

        GUI.skin = prevSkin;
    }

};
