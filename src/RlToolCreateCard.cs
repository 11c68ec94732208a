/*
 * Create-card tool: click, drag and double click drive the create-card rule, and double click also
 * drives the anti-create-card rule. The button is drawn at a fixed 92 by 107 size, and its final
 * rect is published in the static m_TexRect.
 */
using UnityEngine;

public class RlToolCreateCard : RlToolBase
{

    public RlRuleCreateCard m_RuleCreateCard = new RlRuleCreateCard();
    public RlRuleAntiCreateCard m_RuleAntiCreateCard = new RlRuleAntiCreateCard();
    /// <summary>
    /// Static, so all instances share one rect; each GUIDrawButton call overwrites it with the rect
    /// just drawn.
    /// </summary>
    public static Rect m_TexRect;

    public RlToolCreateCard()
    {
        m_TexOn = (Texture2D)Resources.Load("Images/Fx/Tools/ToolCreateCardOn");
        m_TexOff = (Texture2D)Resources.Load("Images/Fx/Tools/ToolCreateCardOff");

        m_LRuleClic.Add(m_RuleCreateCard);
        m_LRuleDrag.Add(m_RuleCreateCard);
        m_LRuleDoubleClic.Add(m_RuleCreateCard);
        m_LRuleDoubleClic.Add(m_RuleAntiCreateCard);

        m_TexRect.width = 92;
        m_TexRect.height = 107;
        m_TexRect = GeometryUtil.ZoomRect(m_TexRect, 2);
    }

    public override void Start()
    {
        base.Start();
        m_RuleCreateCard.Start();
        GOMusicMgr.PlayClip2D("Sons/SndEff_CreateCard_mode_on", 1);
    }

    public override void GUIDraw()
    {
        m_RuleCreateCard.GUIDraw();
    }

    public override void DisableAll()
    {
        base.DisableAll();
        m_RuleCreateCard.m_IsActive = false;
        m_RuleAntiCreateCard.m_IsActive = false;
    }

    public override void ComputeAvailability()
    {
        base.ComputeAvailability();
        if (m_RuleCreateCard.IsActive() || m_RuleAntiCreateCard.IsActive())
        {
            m_IsAvalaible = true;
        }
    }

    public override void GUIDrawButton(Rect _where, bool _IsOn)
    {
        // Example: a toolbar slot 80 high gives vertDiff 27, so the rect becomes 92 by 107 and
        // moves up 13.5, keeping its vertical centre; it then goes through ZoomRect with factor
        // 0.8, and y is pinned to the toolbar's top.
        float vertDiff = Mathf.Abs(_where.height - 107);
        _where.width = 92;
        _where.height = 107;
        _where.y -= vertDiff / 2;
        _where = GeometryUtil.ZoomRect(_where, 0.8f);
        _where.y = RlToolMgr.m_Inst.m_RToolBar.y;
        m_TexRect = _where;

        if (_IsOn)
        {
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(_where), m_TexOn);
        }
        else
        {
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(_where), m_TexOff);
        }
    }
}
