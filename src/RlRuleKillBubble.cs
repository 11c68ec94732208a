/*
 * Handles a click that pops a bracketed sum, called a bubble here, enclosing the clicked card.
 * CanExecute climbs from the card to a bubble through FindParentBracketRecursiv, stores it in
 * m_Mcga and looks up the particle objects once. ExecuteClic then either plays the pop effects and
 * flags the bubble as simplifiable, or, for an armored bubble, shows refusal feedback. ExecuteClic
 * depends on m_Mcga and the particle objects set by CanExecute.
 */
using UnityEngine;

//-----------------------------------------------------------------------------

public class RlRuleKillBubble : RlRuleBase
{
    /// <summary>
    /// Bubble chosen by the last CanExecute; ExecuteClic and both action builders read it.
    /// </summary>
    private MthCardGroupAdd m_Mcga;

    public MthCardBase m_CardSnapped;

    private Texture2D m_TexCannotKillBubble;

    /// <summary>
    /// One burst effect plus four circle effects, found by scene path; how many circles play
    /// depends on the bubble's width.
    /// </summary>
    private GameObject m_ParticleKillBubble;
    private GameObject[] m_ParticleKillBubble2;

    //-------------------------------------------------------------------------

    public RlRuleKillBubble()
    {
    } // RlRuleKillBubble

    //-------------------------------------------------------------------------

    public bool IsBubble(MthCardBase _Card)
    {
        // A bubble is a sum group with a bracket; any other card type is not one.
        MthCardGroupAdd mcb = _Card as MthCardGroupAdd;
        if (mcb == null)
        {
            return false;
        }

        if (!mcb.HasBracket())
        {
            return false;
        }

        return true;
    } // IsBubble

    //-------------------------------------------------------------------------

    public MthCardGroupAdd FindParentBracket(MthCardBase _Card)
    {
        MthCardBase mcb = _Card;
        // Tests the card itself first, then its ancestors, stopping before level 2. Example: a
        // card at level 5 tests levels 5, 4 and 3, and returns the first bubble found, or null.
        int ioSymCard = _Card.CountLevel();

        // We don't check level 2 because level 2 refers to the whole board
        for (int ioSymLvl = ioSymCard; ioSymLvl > 2; ioSymLvl--)
        {
            if (IsBubble(mcb))
                return mcb as MthCardGroupAdd;
            mcb = mcb.m_Parent;
        }

        return null;
    } // FindParentBracket

    //-------------------------------------------------------------------------

    public MthCardGroupAdd FindParentBracketRecursiv(MthCardBase _Card)
    {
        MthCardGroupAdd m_Mcga = null;
        MthCardGroupAdd m_Mcga2 = null;
        // Looks for the nearest bubble from the card, then from its parent, one level higher on
        // each pass, until no bubble encloses the current card. m_Mcga keeps the last bubble
        // found, the outermost one, and m_Mcga2 keeps the outermost non-armored one, which is
        // returned when it exists.
        MthCardGroupAdd m_Mcga3 = FindParentBracket(_Card);

        while (m_Mcga3 != null && m_Mcga3.m_Bracket != null)
        {
            // Armored bubble has priority
            if (!m_Mcga3.m_Bracket.IsArmored())
            {
                m_Mcga2 = m_Mcga3;
            }
            m_Mcga = m_Mcga3;
            // Card pass on the parent
            if (_Card.m_Parent != null)
            {
                // Climbs from the card, not from the bubble found, so the same bubble can turn up
                // on several passes before the search moves beyond it.
                _Card = _Card.m_Parent;
                m_Mcga3 = FindParentBracket(_Card);
            }
            else
            {
                m_Mcga3 = null;
            }
        }

        if (m_Mcga2 != null)
        {
            return m_Mcga2;
        }
        return m_Mcga;
    } // FindParentBracketRecursiv

    //-------------------------------------------------------------------------    

    private bool IsClickedInKillZone(Vector2 _Pos, MthCardGroupAdd _Mcga)
    {
        Rect m_RectBracket = GUIUtil.AdaptToScreenR(_Mcga.m_WG2);
        // The kill zone is the bubble's screen rectangle grown by a quarter of the card size.
        m_RectBracket = GeometryUtil.ExpandRect(m_RectBracket, PrefMgr.m_CardSize / 4f);
        return m_RectBracket.Contains(_Pos);
    } // IsClickedInKillZone

    //-------------------------------------------------------------------------

    /// <summary>
    /// Test if bubble selected and adapt the transparent on bubble selected
    /// </summary>
    /// <param name="_Evt"></param>
    /// <param name="_Card"></param>
    /// <returns></returns>
    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (_Card == null)
        {
            return false;
        }

        MthCardBase mcba = _Card;

        m_Mcga = FindParentBracketRecursiv(mcba);

        if (m_Mcga == null || m_Mcga.m_Bracket == null)
        {
            return false;
        }

        // An armored bubble is reached only through a group card; a plain element inside it is not
        // accepted.
        if (m_Mcga.m_Bracket.IsArmored() && !_Card.IsAGroup())
        {
            return false;
        }

        // With the kill-corner preference on, the click must fall inside the kill zone.
        if (PrefMgr.m_UseKillBubbleCorner && !IsClickedInKillZone(GUIUtil.AdaptToScreen(_Evt.m_Pos), m_Mcga))
        {
            return false;
        }

        // The particle objects are looked up only on the first successful check and then reused.
        if (m_ParticleKillBubble == null)
        {
            m_ParticleKillBubble = GameObject.Find("PartKillBubble/CercleExplose");
            m_ParticleKillBubble2 = new GameObject[4];
            for (int ioSnd = 0; ioSnd < m_ParticleKillBubble2.Length; ioSnd++)
            {
                m_ParticleKillBubble2[ioSnd] = GameObject.Find("PartKillBubble/Cercle" + ioSnd);
            }
        }
        return true;
    } // CanExecute
    //-------------------------------------------------------------------------

    public override void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (!m_Mcga.m_Bracket.IsArmored())
        {
            CreateFinalAction(_Evt, _Card);
        }
        else
        {
            CreateActionForbidden();
        }
    } // ExecuteClic

    private void CreateActionForbidden()
    {
        Rect m_RectArea = m_Mcga.m_Bracket.m_Where;

        // The feedback texture is loaded on first use. If it cannot be loaded, the method returns
        // before the sound and the sign animations.
        if (m_TexCannotKillBubble == null)
        {
            m_TexCannotKillBubble = (Texture2D)Resources.Load("Anims/brackets/BulleArmureFeedback");
        }
        if (m_TexCannotKillBubble == null)
        {
            return;
        }

        ActionShowTexture m_ActionShowTexture = new ActionShowTexture(m_RectArea, m_TexCannotKillBubble, 1, Color.white);
        // The texture is skipped when transparent cards are preferred, but the sound and the sign
        // animations still play.
        if (RlRuleMgr.GetPreferedCardType() != MthCardPto.CardType.Transparent)
        {
            StartAction(m_ActionShowTexture);
        }

        // Play the "Action forbidden" sound
        ActionPlaySound m_ActionPlaySound = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_Abort");
        StartAction(m_ActionPlaySound);
        ActionAnimSign mct = new ActionAnimSign(m_Mcga, 1);
        // The bubble's parent, cast to a group, is animated as well as the bubble itself.
        ActionAnimSign mct2 = new ActionAnimSign((MthCardGroupBase)m_Mcga.m_Parent, 1);
        StartAction(mct);
        StartAction(mct2);
    }

    private void CreateFinalAction(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        MthLevelInst.AddAMove();
        // Flags the bubble as simplifiable; the board refresh started at the end of this method
        // follows.
        m_Mcga.m_CanSimplify = true;


        int m_NumParticle = 1;
        // One circle per 70 units of bubble width, clamped to between 1 and 4. Example: width 250
        // gives 3, width 50 gives 1, width 400 gives 4.
        m_NumParticle = Mathf.Max(1, Mathf.Min((int)m_Mcga.m_WG2.width / 70, m_ParticleKillBubble2.Length));
        Vector2 m_Vec2CenterBracket = m_Mcga.m_WG2.center;
        Vector3 m_Vec3ToParticle = MthDrawX.ParticuleV2ToV3(m_Vec2CenterBracket);

        // The burst starts at the click point, while the circles start at the bubble's center.
        m_ParticleKillBubble.transform.localPosition = MthDrawX.ParticuleV2ToV3(_Evt.m_Pos);
        for (int p = 0; p < m_NumParticle; p++)
        {
            m_ParticleKillBubble2[p].transform.localPosition = m_Vec3ToParticle;
        }

        Vector3 m_Vec3ScaleSize = new Vector3(1, 1, 1);

        // The scale is the bubble's size divided by 500, with z left at 1. Example: a bubble of
        // 250 by 100 gives (0.5, 0.2, 1).
        m_Vec3ScaleSize.x = m_Mcga.m_WG2.width / 500.0f;
        m_Vec3ScaleSize.y = m_Mcga.m_WG2.height / 500.0f;

        m_ParticleKillBubble.transform.localScale = m_Vec3ScaleSize;

        for (int p = 0; p < m_NumParticle; p++)
        {
            m_ParticleKillBubble2[p].transform.localScale = m_Vec3ScaleSize;
        }


        m_ParticleKillBubble.particleSystem.Play();

        for (int p = 0; p < m_NumParticle; p++)
        {
            m_ParticleKillBubble2[p].particleSystem.Play();
        }

        ActionPlaySound m_ActionPlaySound = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_Bubble_destroy");
        StartAction(m_ActionPlaySound);

        StartAction(new ActionRefreshBoard());

    }
} // RlRuleKillBubble
