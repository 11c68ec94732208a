/*
 * Shows the MthTutoGoal intro first, then an in-game hint to tap the two zero cards. It tracks
 * whether the zeros left of x 200 and right of x 200 have been removed. The states go from
 * ShowMessage through NoZeroKilled and OneZeroKilled to TwoZeroKilled. While ShowMessage lasts,
 * DoAction and OnGUI only forward to the intro, which ends when its DoAction returns false. After
 * that, each DoAction calls DetectZeroes and rebuilds the hints as sides are cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class MthTutoKill0s : MthTutoTextArrow
{
    // les etats
    private enum State
    {
        ShowMessage = 0,
        NoZeroKilled = 1,
        OneZeroKilled = 2,
        TwoZeroKilled = 3
    };

    // attribut
    State m_State;

    // zeroes
    bool m_LeftZeroKilled;
    bool m_RightZeroKilled;

    // pour montrer l'ecran du skill 0s
    MthTutoGoal m_TutoGoal;

    //--------------------------------------------------------
    public MthTutoKill0s()
    {
    }

    //--------------------------------------------------------
    public override void StartAction()
    {
        // vide les vielles fleche
        Clear();

        // pour montrer l'ecran du skill 0s
        m_State = State.ShowMessage;
        // A new intro is made on every StartAction, so a restart replays it from the first stage.
        m_TutoGoal = new MthTutoGoal();
        m_TutoGoal.StartAction();


        // Ecrit et dessine les fleches
        m_Type = Type.InGameInfo;

        

        // initialise les variables
        m_LeftZeroKilled = false;
        // Both start false because the zeros are still present. Checks begin only once the intro
        // is over.
        m_RightZeroKilled = false;
    }

    //--------------------------------------------------------
    private void PlaceTutorialAndTapIt()
    {
        // bug dans l'image Tap, point accroche a la gauche
        float amplitude = 0.8f;

        Clear();
        // The same 0.8 goes to the text and both arrows. Arrow fl02 marks the right zero and
        // fl02S0 the left.
        AddText("TapTapIt", new Vector2(200.0f, 140.0f), -6.0f, FontMgr.Type.Tuto, 3, amplitude, false);
        AddArrow(new Vector2(280.0f, 200.0f), "Images/Fx/Arrows/fl02", amplitude);
        AddArrow(new Vector2(200.0f, 200.0f), "Images/Fx/Arrows/fl02S0", amplitude);
        base.StartAction();
    }

    //--------------------------------------------------------
    private void RedisplayTapIt()
    {
        Clear();
        AddText("TapIt", new Vector2(200.0f, 140.0f), -6.0f, FontMgr.Type.Tuto, 3, -m_WaitBeforeText, false);
        // Only sides that still hold a zero keep an arrow.
        if (!m_RightZeroKilled)
        {
            AddArrow(new Vector2(280.0f, 200.0f), "Images/Fx/Arrows/fl02", -m_WaitBeforeText);
        }
        if (!m_LeftZeroKilled)
        {
            AddArrow(new Vector2(200.0f, 200.0f), "Images/Fx/Arrows/fl02S0", -m_WaitBeforeText);
        }
        base.StartAction();
    }

    //--------------------------------------------------------
    private void DetectZeroes()
    {
        // variable
        bool AllLeft = true;
        bool AllRight = true;
        // A side counts as cleared when no remaining zero lies on it. A zero at exactly x 200
        // blocks neither side, and an empty list sets both flags to true.
        List<MthCardEltNum> accu = MthLevelInst.m_Instance.GetEqtLine().FindZeroesOnLeftSide();

        foreach (MthCardEltNum mCEN in accu)
        {
            if (mCEN.m_WG2.x < 200.0f)
            {
                AllLeft = false;
            }
            if (mCEN.m_WG2.x > 200.0f)
            {
                AllRight = false;
            }
        }

        m_LeftZeroKilled = AllLeft;
        m_RightZeroKilled = AllRight;
    }

    //--------------------------------------------------------
    private void DisplayEndTutorial()
    {
        // efface les anciens chemins
        Clear();

        // Ecrit et dessine les fleches
        AddText("MthTutoKill0_2", new Vector2(130.0f, 250.0f), -6.0f, FontMgr.Type.Tuto, 3,-m_WaitBeforeText, false);
        base.StartAction();
    }
    
    //--------------------------------------------------------
    public override bool DoAction()
    {
        if (m_State == State.ShowMessage)
        {
            // The intro's false return signals that Play Next was clicked. It is ended and
            // released before the tap hint is placed.
            if (!m_TutoGoal.DoAction())
            {
                m_TutoGoal.EndAction();
                m_TutoGoal = null;

                m_State = State.NoZeroKilled;
                PlaceTutorialAndTapIt();
            }
            return true;
        }

        if (m_State == State.TwoZeroKilled)
        {
            return true;
        }

        // recupere tous les sujets de la partie gauche
        DetectZeroes();

        // pas encore de zero tue
        if (m_State == State.NoZeroKilled)
        {
            m_Type = MthTutoBase.Type.InGameInfo;
            // If both sides clear in the same frame, RedisplayTapIt runs and the end message below
            // replaces it at once.
            if (m_LeftZeroKilled || m_RightZeroKilled)
            {
                // réaffiche le tap tap
                RedisplayTapIt();
                m_State = State.OneZeroKilled;
            }
        }

        // tous les zero mort
        if (m_LeftZeroKilled && m_RightZeroKilled)
        {
            // affiche le message de fin
            DisplayEndTutorial();
            m_State = State.TwoZeroKilled;
        }

        return true;
    }

    public override bool OnGUI()
    {
        // During the intro only the intro is drawn, not the inherited hints.
        if (m_State == State.ShowMessage)
        {
            m_TutoGoal.OnGUI();
            return true;
        }

        return base.OnGUI();
    }
}
