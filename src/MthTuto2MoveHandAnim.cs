/*
 * Animates a tutorial hand along a path from m_StartPos to m_EndPos in three phases: an idle at
 * the start, the move, and an idle at the end. It can optionally add a faint card sprite and a
 * particle trail. Callers set the public fields before starting it. PrepareAction builds the
 * textures, DoAction keeps the trail on the current texture position, and EndAction destroys the
 * trail.
 */
using UnityEngine;


public class MthTuto2MoveHandAnim : MthTutoTextArrow
{
    public float        m_IdlePhase1Duration;
    public float        m_IdlePhase3Duration;
    public Texture2D    m_TexCard;
    public bool         m_HasSwipeTrail;

    //---------------------------------------------------------------
    protected GameObject  m_SwipeTrail;

    //---------------------------------------------------------------
    public bool     m_IsPointingHand = true;
    public Vector2  m_StartPos = Vector2.zero;
    public Vector2  m_EndPos = Vector2.zero;
    public Vector2  m_TexOffsetPos = Vector2.zero;
    public float    m_MvtPhase2Duration = 1.0f;
    protected Vector2 m_SwipeTrailOffset = new Vector2(40, 40);


    //---------------------------------------------------------------
    public override void PrepareAction()
    {
        // The hand image is chosen on each call, either the pointing or the dragging texture.
        string handType = m_IsPointingHand ? "HandPoint" : "HandDrag";
        Texture2D m_TexPointingHand = Resources.Load("Images/Tutorial/" + handType) as Texture2D;

        Clear();

        if (m_TexCard != null)
        {
            AddTexture(
                m_StartPos + m_TexOffsetPos,
                m_EndPos + m_TexOffsetPos,
                m_MvtPhase2Duration,
                m_TexCard,
                0,
                m_IdlePhase1Duration,
                m_IdlePhase3Duration);

            // The card entry just added gets its alpha pinned between 0.3 and 0.31, so it stays
            // faint along the whole path.
            MthTutoTextArrow.ShowTexture showTex = m_LTexture[m_LTexture.Count - 1];
            showTex.m_StartAlpha = 0.3f;
            showTex.m_EndAlpha = 0.31f;
        }

        // The hand path is shifted by m_TutoHandOffset and the card path by m_TexOffsetPos, so the
        // two can be aligned independently.
        AddTexture(
            m_StartPos + m_TutoHandOffset, 
            m_EndPos + m_TutoHandOffset, 
            m_MvtPhase2Duration,
            m_TexPointingHand,
            0,
            m_IdlePhase1Duration,
            m_IdlePhase3Duration);
        
        base.PrepareAction();

        if (m_HasSwipeTrail)
        {
            // m_CurrentActionShowTexture is read only after base.PrepareAction. The trail starts
            // 40, 40 from that position, converted to a 3D point by ParticuleV2ToV3.
            Vector2 pos = m_CurrentActionShowTexture.m_Pos + m_SwipeTrailOffset;
            Vector3 pos3 = MthDrawX.ParticuleV2ToV3(pos);
            GameObject swipeTrailPrefab = Resources.Load("Anims/FxTrail/FxSwipeTrail") as GameObject;
            m_SwipeTrail = Object.Instantiate(swipeTrailPrefab, pos3, Quaternion.identity) as GameObject;
        }
    }

    //---------------------------------------------------------------
    public override bool DoAction()
    {
        if (m_SwipeTrail != null)
        {
            // Keeps the same 40, 40 offset from the moving texture each frame.
            Vector2 pos = m_CurrentActionShowTexture.m_Pos + m_SwipeTrailOffset;
            Vector3 pos3 = MthDrawX.ParticuleV2ToV3(pos);
            m_SwipeTrail.transform.position = pos3;
        }
        return base.DoAction();
    }

    //---------------------------------------------------------------
    public override void EndAction()
    {
        base.EndAction();
        if (m_SwipeTrail != null)
        {
            // The trail is an instantiated scene object, so it is destroyed here; nulling it stops
            // DoAction from moving it.
            Object.Destroy(m_SwipeTrail);
            m_SwipeTrail = null;
        }
    }
}
