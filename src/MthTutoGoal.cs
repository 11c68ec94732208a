/*
 * Runs a timed intro screen in five stages (two areas, a box, flying cards, the win prompt) over a
 * full-screen background drawn through a material that keeps one spot clear. Each Prepare method
 * clears the inherited items, adds its own text or textures, calls base.StartAction, then sets
 * m_State, m_StateStartTime and the clear-spot values. DoAction moves to the next stage once
 * enough time has passed, then ticks m_AP and the base. OnGUI draws the background, m_AP and the
 * base, and in the last stage draws Play Next and Replay. DoAction returns false once Play Next is
 * clicked, which is how MthTutoKill0s knows to end it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MthTutoGoal : MthTutoTextArrow
{
    /// <summary>
    /// Holds sounds, text and card animations that run alongside the inherited items.
    /// PrepareShowCaisse replaces it, which drops every action added before that stage.
    /// </summary>
    private ActionParallel m_AP = new ActionParallel();

    // pour l'effet Fuzzy
    Material  m_MaterialFuzzy;
    /// <summary>
    /// Clear-spot values sent to the material on every OnGUI and to each card through SetClearSpot.
    /// The Caisse stage does not set them, so it keeps the values from DeuxZones2.
    /// </summary>
    float     m_CenterX = 0.3f;
    float     m_CenterY = 0.7f;
    float     m_RadiusX = 0.25f;
    float     m_RadiusY = 0.35f;

    /// <summary>
    /// Cards made by AddCard, so Cartes and Gagner can move their clear spot. StartAction and
    /// PrepareShowCartes empty it, so the Caisse key card is no longer updated, though it stays in
    /// m_AP.
    /// </summary>
    List<ActionShowTextureFuzzy> m_LAShowCard = new List<ActionShowTextureFuzzy>();

    /// <summary>
    /// DoAction compares Time.time with m_StateStartTime to decide when this stage ends.
    /// </summary>
    State m_State;

    /// <summary>
    /// Bound to _MainTex and _MaskTex. Once EndAction sets m_TexFond to null, OnGUI returns false
    /// at once.
    /// </summary>
    Texture2D m_TexFond;
    Texture2D m_TexFondFuzzy;
    float     m_StateStartTime;    
    
    ActionShowText m_AShowTextTwoArea;

    public MthTutoGoal()
    {
        m_TexFond = (Texture2D)Resources.Load("Images/fond/Fond1");
        m_TexFondFuzzy = (Texture2D)Resources.Load("Anims/TutoGoal/Fond1Fuzzy20");
        m_MaterialFuzzy = (Material)Resources.Load("Anims/TutoGoal/MatFuzzy");

        if (m_ButNext == null)
        {
            m_ButNext = (Texture2D)Resources.Load("Images/Fx/ButOptionGEN");
        }

        // Both buttons share one texture size. Each is laid out in base coordinates, adapted to
        // the screen, and paired with a shrunk rect for its label.
        RNext = new Rect(562.0f, 600.0f, m_ButNext.width, m_ButNext.height);
        RNext = GUIUtil.AdaptToScreenR(RNext);
        RNext2 = SmallerRect(RNext);

        RReplay = new Rect(362.0f, 600.0f, m_ButNext.width, m_ButNext.height);
        RReplay = GUIUtil.AdaptToScreenR(RReplay);        
        RReplay2 = SmallerRect(RReplay);
    }

    //---------------------------------------------------------------
    public override void StartAction()
    {        
        // Resetting these flags lets a restarted instance run again: DoAction returns true until
        // Play Next is clicked.
        m_PlayButtonHasBeenClicked = false;
        m_RestartButtonHasBeenClicked = false;
        m_LAShowCard.Clear();

        Clear();
        PrepareShowDeuxZones1();
    }

    private void PrepareShowDeuxZones1()
    {
        m_AShowTextTwoArea = new ActionShowText(new Vector2(100f, 110f), FontMgr.Type.Tuto, 3, "Goal.TwoAreas", 3000f, Color.white, true);
        // The TwoAreas text is started once through m_AP together with a click sound, so it keeps
        // running after PrepareShowDeuxZones2 calls Clear.
        m_AShowTextTwoArea.m_Alpha = -6;
        m_AP.AddAction(m_AShowTextTwoArea);
        ActionPlaySound aPLaySound = new ActionPlaySound("Sons/SndEff_A_ClickBox", 1.0f, 1.0f);
        m_AP.AddAction(aPLaySound);
        m_AP.StartAction();

        AddText("Goal.Here", new Vector2(240.0f, 260.0f), -6.0f, FontMgr.Type.Tuto, 3, Color.white, 0.5f, false);
        Texture2D TexCadre = (Texture2D)Resources.Load("Images/fond/CadrePointille");
        AddTexture(new Rect(50.0f, 25.0f, TexCadre.width, TexCadre.height), TexCadre, 0.5f);


        // Called after the Add calls, as in every stage, so the base starts with this stage's
        // items.
        base.StartAction();

        m_State = State.DeuxZones1;
        m_StateStartTime = Time.time;
        m_CenterX = 0.3f;
        m_CenterY = 0.7f;
        m_RadiusX = 0.25f;
        m_RadiusY = 0.35f;
    }

    private void PrepareShowDeuxZones2()
    {
        GOMusicMgr.PlayClip2D("Sons/SndEff_A_ClickBox", 1.0f);

        Texture2D TexCadre = (Texture2D)Resources.Load("Images/fond/CadrePointille");

        // Removes the first "Here" text and frame before the right-hand ones are added. m_AP, and
        // the TwoAreas text in it, is left alone.
        Clear();

        AddText("Goal.AndHere", new Vector2(752.0f, 260.0f), -6.0f, FontMgr.Type.Tuto, 3, Color.white, -0.1f, false);
        AddTexture(new Rect(562.0f, 25.0f, TexCadre.width, TexCadre.height), TexCadre, -0.1f);

        base.StartAction();

        m_State = State.DeuxZones2;
        m_StateStartTime = Time.time;
        m_CenterX = 0.7f;
        m_CenterY = 0.7f;
        m_RadiusX = 0.25f;
        m_RadiusY = 0.35f;
    }

    void PrepareShowCaisse()
    {
        // The new ActionParallel must exist before AddCard, which adds to m_AP.
        m_AP = null;
        m_AShowTextTwoArea = null;

        Clear();

        AddText("Goal.ABox", new Vector2(752.0f, 100.0f), -6.0f, FontMgr.Type.Tuto, 3, Color.white, 0.0f, false);

        m_AP = new ActionParallel();
        // No delay, so the key card starts flying right away. From (0,384) to (762,225) the
        // distance is about 778, so its flight value is about 0.78.
        AddCard("Clef", new Vector2(762.0f, 225.0f), 0.0f, 3000f);
        GOMusicMgr.PlayClip2D("Sons/SndEff_A_DragonEats", 1.0f);
        m_AP.StartAction();

        base.StartAction();

        m_State = State.Caisse;
        m_StateStartTime = Time.time;
    }

    private void AddCard(string _CardName, Vector2 _Pos, float _Delay, float _HowLong)
    {
        // Builds a series: an optional wait, then one fuzzy card that moves through a path of
        // PosTargets.
        ActionSerie asp = new ActionSerie();
        if (_Delay > 0.0f)
        {
            asp.AddAction(new ActionWait(_Delay));
        }

        // besoin de multiple texture pour l'effet fuzzy
        Texture2D Tex = (Texture2D)Resources.Load("Images/Cartes/" + _CardName);
        Texture2D TexFuzzy = (Texture2D)Resources.Load("Anims/TutoGoal/" + _CardName);

        // carte qui vol
        Vector2 pos0 = new Vector2(0.0f, 384.0f);
        // The card starts at the left edge, mid-height, at the preference zoom size, and its first
        // target has alpha 0.
        Rect R0 = new Rect(pos0.x, pos0.y, Tex.width * PrefMgr.m_CardZoomFactor, Tex.height * PrefMgr.m_CardZoomFactor);
        ActionShowTextureFuzzy AShowTex = new ActionShowTextureFuzzy(R0, Tex, TexFuzzy, _HowLong + 5.0f, Color.white);
        AShowTex.m_LPosTarget[0].m_Alpha = 0.0f;
        float dist = Vector2.Distance(pos0, _Pos);
        // Indexes [0] and [1] must already exist after the constructor. The flight value is
        // distance/1000, and the hold target keeps the card at _Pos for _HowLong.
        AShowTex.m_LPosTarget[1] = new PosTarget(_Pos, dist / 1000f, 1f);
        AShowTex.m_LPosTarget.Add(new PosTarget(_Pos, _HowLong, 1.0f));
        // The exit point pushes the offset from the centre (512,384) out a hundredfold. For
        // (762,225) that gives (25512,-15516), so the card leaves along the same direction and
        // fades to alpha 0.
        Vector2 pos2 = new Vector2(512.0f + (_Pos.x - 512.0f) * 100.0f, 384.0f + (_Pos.y - 384.0f) * 100.0f);
        PosTarget postarg2 = new PosTarget(pos2, _HowLong + 0.5f, 1.0f);
        postarg2.m_Alpha = 0.0f;
        AShowTex.m_LPosTarget.Add(postarg2);
        asp.AddAction(AShowTex);
        m_LAShowCard.Add(AShowTex);

        // The series is started before it goes into m_AP, which must not be null here.
        asp.StartAction();
        m_AP.AddAction(asp);
    }

    private void PrepareShowCartes()
    {
        m_LAShowCard.Clear();

        Clear();

        AddText("Goal.SomeCards", new Vector2(240.0f, 250.0f), -6.0f, FontMgr.Type.Tuto, 3, Color.white, 0.0f, false);


        ActionPlaySound apls = null;
        // Seven cards start 0.3 s apart: at 0.5, 0.8, 1.1, 1.4, 1.7, 2.0 and 2.3 s.
        float currentDelay = 0.5f;
        float deltaDelay = 0.3f;
        float HowLong = 3000.0f;

        AddCard("C1", new Vector2(200.0f, 80.0f), currentDelay, HowLong);
        currentDelay += deltaDelay;

        // Each sound is created after the delay step, so it uses the next card's delay plus 4.
        // Here that is 4.8 s, for C2, the same 4 s that card holds for.
        apls = new ActionPlaySound("Sons/SndEff_A_XmXTo0", 1f, 4f + currentDelay);
        apls.StartAction();
        m_AP.AddAction(apls);
        AddCard("C2", new Vector2(700.0f, 380.0f), currentDelay, 4.0f);
        currentDelay += deltaDelay;

        apls = new ActionPlaySound("Sons/SndEff_A_XmXTo0", 1f, 4f + currentDelay);
        apls.StartAction();
        m_AP.AddAction(apls);
        AddCard("C3", new Vector2(900.0f, 220.0f), currentDelay, 4.0f);
        currentDelay += deltaDelay;

        AddCard("C4", new Vector2(70.0f, 280.0f), currentDelay, HowLong);
        currentDelay += deltaDelay;

        AddCard("C5", new Vector2(400.0f, 220.0f), currentDelay, HowLong);
        currentDelay += deltaDelay;

        apls = new ActionPlaySound("Sons/SndEff_A_XmXTo0", 1f, 4f + currentDelay);
        apls.StartAction();
        m_AP.AddAction(apls);
        AddCard("C1", new Vector2(600.0f, 180.0f), currentDelay, 4.0f);
        currentDelay += deltaDelay;

        AddCard("C2", new Vector2(250.0f, 400.0f), currentDelay, HowLong);
        currentDelay += deltaDelay;

        base.StartAction();

        m_State = State.Cartes;
        m_StateStartTime = Time.time;
        // Radii of 5.0 widen the clear spot well past the 0.25/0.35 used in the other stages, and
        // every card is updated to match.
        m_CenterX = 0.5f;
        m_CenterY = 0.5f;
        m_RadiusX = 5.0f;
        m_RadiusY = 5.0f;

        // met a jour les zones claires
        foreach (ActionShowTextureFuzzy ASTF in m_LAShowCard)
        {
            ASTF.SetClearSpot(m_CenterX, m_CenterY, m_RadiusX, m_RadiusY);
        }
    }

    private void PrepareShowGagner()
    {
        Clear();

        AddText("Goal.ToWin", new Vector2(562.0f, 100.0f), -6.0f, FontMgr.Type.Tuto, 3, Color.white, 0.0f, false);
        // The second text uses 1.5 where the first uses 0.0 in the same argument slot.
        AddText("Goal.YouMust", new Vector2(582.0f, 350.0f), -6.0f, FontMgr.Type.Tuto, 3, Color.white, 1.5f, false);
        
        base.StartAction();

        m_State = State.Gagner;
        m_StateStartTime = Time.time;
        // Moves the spot back to the right-hand area and pushes it to the seven cards from the
        // Cartes stage.
        m_CenterX = 0.7f;
        m_CenterY = 0.7f;
        m_RadiusX = 0.25f;
        m_RadiusY = 0.35f;

        // met a jour les zones claires
        foreach (ActionShowTextureFuzzy ASTF in m_LAShowCard)
        {
            ASTF.SetClearSpot(m_CenterX, m_CenterY, m_RadiusX, m_RadiusY);
        }
    }

    //---------------------------------------------------------------    
    public override bool DoAction()
    {
        // The timeline is 3 s, 3 s, 2 s, then 4 s, after which Gagner has no timed exit. A stage
        // change happens before m_AP ticks, so new actions are ticked in the same frame.
        switch (m_State)
        {
            case State.DeuxZones1:
                if (Time.time > m_StateStartTime + 3.0f)
                {
                    PrepareShowDeuxZones2();
                }
                break;

            case State.DeuxZones2:
                if (Time.time > m_StateStartTime + 3.0f)
                {
                    PrepareShowCaisse();
                }
                break;

            case State.Caisse:
                if (Time.time > m_StateStartTime + 2.0f)
                {
                    PrepareShowCartes();
                }
                break;
            case State.Cartes:
                if (Time.time > m_StateStartTime + 4.0f)
                {
                    PrepareShowGagner();
                }
                break;
        }

        // action parallele
        if (m_AP != null)
        {
            m_AP.DoAction();
        }

        base.DoAction();

        // Returns false only after Play Next is clicked. Replay restarts the level instead.
        return !m_PlayButtonHasBeenClicked;
    }

    //---------------------------------------------------------------    
    public override void EndAction()
    {
        // After this, OnGUI returns false. m_MaterialFuzzy and m_AP are left as they are.
        m_ButNext = null;
        m_TexFond = null;
        m_TexFondFuzzy = null;
        m_AShowTextTwoArea = null;
        base.EndAction();
    }



    #region Eat

    Texture2D m_ButNext;
    Rect RNext;
    Rect RNext2;

    Rect RReplay;
    Rect RReplay2;

    bool m_PlayButtonHasBeenClicked;
    bool m_RestartButtonHasBeenClicked;

    /// <summary>
    /// Shrinks a rect about its centre: 40 % off the width and 20 % off the height. A 100×50 rect
    /// at (0,0) becomes x 20, width 60, y 5, height 40.
    /// </summary>
    Rect SmallerRect(Rect _R)
    {
        Rect Res = new Rect();
        float Factor1 = 0.4f;
        Res.x = _R.x + Factor1 * 0.5f * _R.width;
        Res.width = (1.0f - Factor1) * _R.width;

        float Factor2 = 0.2f;
        Res.y = _R.y + Factor2 * 0.5f * _R.height;
        Res.height = (1.0f - Factor2) * _R.height;

        return Res;
    }

    public override bool OnGUI()
    {
        if (m_TexFond == null)
            return false;

        // Material values are set again every frame, so changes made by the Prepare methods show
        // up on the next draw.
        m_MaterialFuzzy.SetTexture("_MainTex", m_TexFond);
        m_MaterialFuzzy.SetTexture("_MaskTex", m_TexFondFuzzy);
        m_MaterialFuzzy.SetFloat("_CenterX", m_CenterX);
        m_MaterialFuzzy.SetFloat("_CenterY", m_CenterY);
        m_MaterialFuzzy.SetFloat("_RadiusX", m_RadiusX);
        m_MaterialFuzzy.SetFloat("_RadiusY", m_RadiusY);


        Graphics.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), m_TexFond, m_MaterialFuzzy);


        // action parallele
        if (m_AP != null)
        {
            m_AP.OnGUI();
        }

        bool Res = base.OnGUI();

        // The buttons appear only after Gagner has run for 4 s. Each flag lets its click act once.
        if (m_State == State.Gagner && Time.time > (m_StateStartTime + 4.0f))
        {
            GUI.DrawTexture(RNext, m_ButNext);
            FontMgr.GUILabelCenteredInRect(RNext2, "Win.PlayNext", FontMgr.Type.Title, 3, true);

            GUI.DrawTexture(RReplay, m_ButNext);
            FontMgr.GUILabelCenteredInRect(RReplay2, "Replay", FontMgr.Type.Title, 3, true);

            Rect tmpButId = RNext;
            if (MouseFinger.TestButtonUp(tmpButId) && m_PlayButtonHasBeenClicked == false)
            {
                ScBase.PlayClickButtonSound();
                m_PlayButtonHasBeenClicked = true;
            }

            Rect tmpButRestart = RReplay;
            if (MouseFinger.TestButtonUp(tmpButRestart) && m_RestartButtonHasBeenClicked == false)
            {
                ScBase.PlayClickButtonSound();
                // Restarts through the current scene, not through this object.
                ScPlayBase.m_CurrentScene.ScRestartLevel();
                m_RestartButtonHasBeenClicked = true;
            }
        }

        return Res;
    }
    #endregion

    // etat d'elements du tuto
    private enum State
    {
        /// <summary>
        /// DoAction steps through these values in declared order.
        /// </summary>
        DeuxZones1 = 0,
        DeuxZones2 = 1,
        Caisse = 2,
        Cartes = 3,
        Gagner = 4,
    }
}
