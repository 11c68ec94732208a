/*
 * Guides the player to remove the generic zero card from both sides of the equation line.
 * StartAction shows the tutorial text. Each DoAction then counts zero cards on the right side.
 * When none are left, it clears the text, ends the hint hand, restarts the base action and stops
 * checking. While the right side still holds a zero and the left holds exactly one, a
 * pointing-hand hint starts once. OnGUI draws the base content and then the hint.
 */
using UnityEngine;

// 9: Clean both sides
public class MthTuto2CleanBothSides : MthTutoTextArrow
{
  private MthTuto2PayAttentionAnim m_Tuto2PayAttentionHand=null;
  private MthCardEltNum m_CardZero;
  private bool m_ZeroKilled=false;
  /// <summary>
  /// Set when the hint starts and never reset by StartAction, so the hint appears at most once per
  /// instance.
  /// </summary>
  private bool m_PayAttentionDisplayed=false;

  public MthTuto2CleanBothSides()
  {
    m_CardZero = new MthCardEltNum(0, MthCardPto.CardType.Pokemon);   // Generic card 0
  }

  public override void StartAction()
  {
    Clear();
    AddText("MthTutoCleanBothSides", new Vector2(550, 90), -6, FontMgr.Type.Tuto, 3);
    base.StartAction();

    m_ZeroKilled = false;
  }

  void StartPayAttention()
  {
    m_Tuto2PayAttentionHand = new MthTuto2PayAttentionAnim();
    m_Tuto2PayAttentionHand.m_StartPos = new Vector2(615, 320);
    // FOREVER keeps the hand running until EndPayAttention ends it.
    m_Tuto2PayAttentionHand.m_ActionDuration = FOREVER;
    m_Tuto2PayAttentionHand.StartAction();
  }

  void EndPayAttention()
  {
    if(m_Tuto2PayAttentionHand!=null)
    {
      m_Tuto2PayAttentionHand.EndAction();
      m_Tuto2PayAttentionHand=null;
    }
  }

  public override bool DoAction()
  {
    if(m_Tuto2PayAttentionHand!=null)
    {
      if(!m_Tuto2PayAttentionHand.DoAction())
        EndPayAttention();
    }

    // Once the right side has been cleared, only the hint update above still runs and the sides
    // are no longer counted.
    if(m_ZeroKilled)
      return true;

    MthCardLine xEqtLine = MthLevelInst.m_Instance.GetEqtLine();

    MthCardGroupAdd xCardGpRight = (MthCardGroupAdd)xEqtLine.m_RightSide;
    int i_Nb=0;
    xCardGpRight.CountCard(ref i_Nb, m_CardZero, false);

    if( i_Nb==0 )
    {
      Clear();
      m_ZeroKilled = true;
      EndPayAttention();
      base.StartAction();
    }
    else
    {
      if( !m_PayAttentionDisplayed )
      {
        MthCardGroupAdd xCardGpLeft = (MthCardGroupAdd)xEqtLine.m_LeftSide;
        int i_Nb2 = 0;
        xCardGpLeft.CountCard(ref i_Nb2, m_CardZero, false);

        // The hint needs exactly one zero on the left while the right side still holds at least
        // one.
        if ( i_Nb2==1 )
        {
          Clear();
          m_PayAttentionDisplayed=true;
          StartPayAttention();
        }
      }
    }

    return true;
  }

    //---------------------------------------------------------------------
    public override bool OnGUI()
    {
      base.OnGUI();

      if( m_Tuto2PayAttentionHand!=null )
        m_Tuto2PayAttentionHand.OnGUI();

      return true;
    }

}
