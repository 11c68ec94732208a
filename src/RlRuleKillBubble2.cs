/*
 * Lets a bubble card be dragged from the deck and dropped onto a bracketed sum to pop it.
 * CanExecute accepts a bubble card whose m_IsRecto is false when it lies on the deck, and starts
 * its wants-to-go action. ExecuteDragStart makes the card a phantom, and ExecuteDragMoveFirstPass
 * reports whether a bracketed card lies within snapping distance. ExecuteSnappingDragEnd finds the
 * bubble around the snapped card, then either refuses an armored one or plays the pop effects and
 * flags it as simplifiable.
 */
using UnityEngine;

//-----------------------------------------------------------------------------

public class RlRuleKillBubble2 : RlRuleBase
{
    /// <summary>
    /// Set by ExecuteDragStart; both drag-end handlers clear its phantom flag, so a drag must have
    /// started first.
    /// </summary>
    private MthCardBase m_CardStart;
    private MthCardGroupAdd m_Mcga;

    public MthCardBase m_CardSnapped;

    /// <summary>
    /// Bracket of the bubble hit by the last snap; reset at each drag start.
    /// </summary>
    public MthCardFunc_Bracket.Bracket m_NearestBracket;

    /// <summary>
    /// Created by a CanExecute; while m_IsNonAutoFinished is false, later checks accept only the
    /// card this action holds.
    /// </summary>
    private ActionCardWantsToGo m_DeckCardWantsToGo;

    private GameObject m_ParticleKillBubble;
    private GameObject[] m_ParticleKillBubble2;

    /// <summary>
    /// Half a card size, read from the preferences when the rule is constructed.
    /// </summary>
    private float m_SnappingRadius = PrefMgr.m_CardSize / 2f;

    //-------------------------------------------------------------------------

    public RlRuleKillBubble2()
    {
    } // RlRuleKillBubble2

    //-------------------------------------------------------------------------

    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (_Card == null)
        {
            return false;
        }

        MthCardEltBubble mceb = _Card as MthCardEltBubble;
        if (mceb == null)
        {
            return false;
        }
        if (mceb.m_IsRecto)
        {
            return false;
        }

        // In this state no new action is started; only the card already held by the current action
        // passes.
        if (!m_IsNonAutoFinished)
        {
            return (System.Object.ReferenceEquals(_Card, m_DeckCardWantsToGo.m_Card));
        }

        // The action is created and started before the deck check, so it runs for a bubble card
        // even when this check then returns false.
        m_DeckCardWantsToGo = new ActionCardWantsToGo(_Card, RlRuleBase.OverWantsToGo(_Card));
        m_DeckCardWantsToGo.StartAction();

        if (MthLevelFunc.CardIsOnDeck(_Card))
        {
            // Allows snapping on both sides of a target.
            MthBoard.m_SnapPossibleLeft = true;
            MthBoard.m_SnapPossibleRight = true;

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
        }

        return false;
    } // CanExecute

    //-------------------------------------------------------------------------

    public override void ExecuteDragStart(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        m_CardStart = _Card;
        // The dragged card shows as a phantom until a drag-end handler clears it.
        m_CardStart.m_IsPhantom = true;
        m_CardSnapped = null;
        m_NearestBracket = null;
    } // ExecuteDragStart

    //-------------------------------------------------------------------------

    public override bool ExecuteDragMoveFirstPass(MouseUtil.Evt _Evt, ref RlRuleBase.TargetInfo _TargetInfo)
    {
        // Searches around the pointer within the snapping radius for a card with a bracket;
        // _TargetInfo is left untouched.
        MthCardBase mcb = MthLevelInst.m_Instance.FindNearestCardWithBracketAtPos(_Evt.m_Pos, m_SnappingRadius, true);
        if (mcb != null)
        {
            return true;
        }
        return false;
    } // ExecuteDragMoveFirstPass

    //-------------------------------------------------------------------------

    public override bool ExecuteDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        m_CardStart.m_IsPhantom = false;

        // Without a snap, the drop falls back to the base handling once the phantom flag is
        // cleared.
        return base.ExecuteDragEnd(_Evt, _Card);
    } // ExecuteDragEnd

    //-------------------------------------------------------------------------

    public bool IsBubble(MthCardBase _Card)
    {
        MthCardGroupAdd mcba = _Card as MthCardGroupAdd;
        if (mcba == null)
        {
            return false;
        }

        if (!mcba.HasBracket())
        {
            return false;
        }

        return true;
    } // IsBubble

    //-------------------------------------------------------------------------

    public MthCardGroupAdd FindParentBracket(MthCardBase _Card)
    {
        MthCardBase mcb = _Card;
        // Checks the card, then its ancestors, down to level 3; level 2 is never tested.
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

    public override bool ExecuteSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        m_CardStart.m_IsPhantom = false;

        if (_Card == null)
        {
            return false;
        }

        // Only the nearest bubble around the snapped card is used, not the outward search of the
        // click rule. An armored nearest bubble therefore blocks the drop even if an outer bubble
        // is not armored.
        m_Mcga = FindParentBracket(_Card);

        if (m_Mcga != null && m_Mcga.m_Bracket != null)
        {
            m_NearestBracket = m_Mcga.m_Bracket;
        }
        else
        {
            return false;
        }

        // An armored bubble only gives the snap sound and rejects the drop.
        if (m_NearestBracket.IsArmored())
        {
            StartAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_SnapDetected_snap"));
            return false;
        }

        CreateFinalAction(_Evt, _Card);
        return true;
    } // ExecuteSnappingDragEnd

    //-------------------------------------------------------------------------

    private void CreateFinalAction(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // No move is counted here. The circle count is the bubble width divided by 70, clamped to
        // between 1 and 4; for example, width 150 gives 2.
        m_Mcga.m_CanSimplify = true;

        int m_NumParticle = 1;
        m_NumParticle = Mathf.Max(1, Mathf.Min((int)m_Mcga.m_WG2.width / 70, m_ParticleKillBubble2.Length));
        Vector2 m_Vec2CenterBracket = m_Mcga.m_WG2.center;
        Vector3 m_Vec3ToParticle = MthDrawX.ParticuleV2ToV3(m_Vec2CenterBracket);

        // The burst starts at the drop point and the circles at the bubble's center, all scaled to
        // the bubble's size divided by 500.
        m_ParticleKillBubble.transform.localPosition = MthDrawX.ParticuleV2ToV3(_Evt.m_Pos);
        for (int p = 0; p < m_NumParticle; p++)
        {
            m_ParticleKillBubble2[p].transform.localPosition = m_Vec3ToParticle;
        }

        Vector3 m_Vec3ScaleSize = new Vector3(1, 1, 1);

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
} // RlRuleKillBubble2
