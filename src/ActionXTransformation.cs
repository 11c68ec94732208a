/*
 * Card action that plays a chain of texture fades on an MthCardEltStr card through an internal
 * ActionSerie, then restores the card's original textures and names. StartAction builds the chain
 * from the loop count: a single fade for zero loops, otherwise a fade-out and fade-back pair per
 * loop plus an optional final fade. When set to stay transformed, EndAction also swaps the card in
 * its parent for a new transparent card carrying the same WG2 and WL2.
 */
using UnityEngine;
public class ActionXTransformation : ActionCardBase
{
	public bool m_DoAction = false;
    private ActionSerie m_ActSerie = null;
    private Texture2D m_TextureOrignale = null;
    private Texture2D m_TextureOrignaleInv = null;
    private Texture2D m_TextureFade = null;
    private bool m_StayTransformed = false;

    public string m_TexName = null;
    public string m_TexInvName = null;

    private float m_ElapseTime = 1f;
    private int m_NbrLoop = 1;



    // Ctor
    public ActionXTransformation(MthCardBase _card, float _elapseTime, Texture2D _textureFade, int _NbrLoop = 1, bool _StayTransformed = false)
		:base()
	{        
		// The card must be an MthCardEltStr, or the casts below throw.
		SetCard(_card);        

		m_ElapseTime = _elapseTime;

		m_ActSerie = new ActionSerie();
        // The original textures are captured at construction, before any fade changes them.
        m_TextureOrignale = ((MthCardEltStr)m_Card).m_Pto.m_TexIma;
        m_TextureOrignaleInv = ((MthCardEltStr)m_Card).m_Pto.m_TexInv;
        m_TextureFade = _textureFade;
        m_NbrLoop = _NbrLoop;
        m_StayTransformed = _StayTransformed;
	}	        

	public override void StartAction()
	{
		m_DoAction = true;

        // The names are saved before the fades run so that EndAction can restore them.
        m_TexName = ((MthCardEltStr)m_Card).m_Pto.m_TexName;
        m_TexInvName = ((MthCardEltStr)m_Card).m_Pto.m_TexInvName;

        if (m_NbrLoop == 0)
        {
            m_ActSerie.AddAction(new ActionCardFadeTex(m_Card, m_TextureFade, m_ElapseTime, 1));
        }
        else
        {
            for (int i = 0; i < m_NbrLoop; i++)
            {
                // Each loop fades to the effect texture over twice the base time, then back to the
                // original; with 2 loops at 0.5 s the durations are 1, 0.5, 1, 0.5.
                m_ActSerie.AddAction(new ActionCardFadeTex(m_Card, m_TextureFade, m_ElapseTime * 2f, 1));
                m_ActSerie.AddAction(new ActionCardFadeTex(m_Card, m_TextureOrignale, m_ElapseTime, 0.5f));
            }
            if (m_StayTransformed == true)
            {
                m_ActSerie.AddAction(new ActionCardFadeTex(m_Card, m_TextureFade, m_ElapseTime, 1));
            }
        }

		m_ActSerie.StartAction();
	}


	public override bool DoAction()
	{
		if (m_DoAction == false)
        {
            EndAction();  
            return false;
        }

		// Once the serie ends, the next DoAction or OnGUI call runs EndAction and returns false.
		if (m_ActSerie.DoAction() == false)
		{	
			m_DoAction = false;
        }

        return true;
    }

	public override void EndAction()
	{
        ((MthCardEltStr)m_Card).m_Pto.m_TexName = m_TexName;
        ((MthCardEltStr)m_Card).m_Pto.m_TexInvName = m_TexInvName;
        ((MthCardEltStr)m_Card).m_Pto.m_TexIma = m_TextureOrignale;
        ((MthCardEltStr)m_Card).m_Pto.m_TexInv = m_TextureOrignaleInv;
        
        // The original textures are restored first, then the card is replaced, so the replaced
        // card is left in its original look.
        if (m_StayTransformed == true)
        {
            MthCardEltStr lMthNewCard = new MthCardEltStr("x", MthCardPto.CardType.Transparent);
            lMthNewCard.m_WG2 = m_Card.m_WG2;
            lMthNewCard.m_WL2 = m_Card.m_WL2;

            m_Card.m_Parent.ReplaceChild(m_Card, lMthNewCard);
        }
    }

	override public bool OnGUI()
	{

		// EndAction can run from both OnGUI and DoAction once the flag drops.
		if (m_DoAction == false)
        {
            EndAction();  
			return false;
		}

        m_ActSerie.OnGUI();

		return true;
	}
}
