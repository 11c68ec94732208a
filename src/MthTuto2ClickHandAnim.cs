/*
 * Plays a tap hint at m_ClickPos: a clicking-hand picture with a tap caption and sound, then a
 * pointing-hand picture. It ends after one tap or, with m_OptionDoubleClick, after two. DoAction
 * steps a timed state machine and returns false when the sequence is over. Each state change
 * records m_StateStartTime, and the next timeout is measured from it.
 */
using UnityEngine;

// 11: tap it anim
public class MthTuto2ClickHandAnim : MthTutoTextArrow
{
  public Vector2 m_ClickPos = Vector2.zero;  // GlobalSpace

  enum State
  {
    WaitClickingHand,
    ShowClickingHand,
    ShowPointingHand,
    ShowClickingHand2,
    ShowPointingHand2,
  }
  State m_State;
  float m_StateStartTime=0;

  public float m_ClickDuration = 0.25f;
  public float m_ClickDuration2 = 0.333f;

  public bool m_OptionDoubleClick = false;
  public float m_BetweenClickDuration = 0.1f;

  public override void StartAction()
  {
    m_State = State.ShowClickingHand;
    PrepareClickHand();
  }

  public void PrepareClickHand()
  {
    Clear();

    Texture2D xTex = (Texture2D)Resources.Load("Images/Tutorial/HandClick");
    AddTexture(new Rect(m_ClickPos.x+m_TutoHandOffset.x, m_ClickPos.y+m_TutoHandOffset.y,
      (float)xTex.width,(float)xTex.height), xTex);

    m_WaitBeforeText=0;
    
    string s_T="TapIt";
    Vector2 p_Offset = new Vector2(15, -30);
    if(m_State==State.ShowClickingHand2)
      s_T="TapTapIt";
      
    // The caption sits higher, 80 instead of 30 above the tap point, on the second tap and also on
    // the first tap of a double-click sequence.
    if( m_State == State.ShowClickingHand2 || m_OptionDoubleClick )
      p_Offset = new Vector2(15, -80);
    
    AddText(s_T, m_ClickPos + p_Offset, 1, FontMgr.Type.Tuto, 3);
    base.StartAction();

    m_StateStartTime = Time.time;

    GOMusicMgr.PlayClip2D("Sons/SndEff_Tuto_hand_tap");
  }

  public void ShowPointingHand()
  {
    Clear();

    Texture2D xTex = (Texture2D)Resources.Load("Images/Tutorial/HandPoint");
    AddTexture(new Rect(m_ClickPos.x+m_TutoHandOffset.x, m_ClickPos.y+m_TutoHandOffset.y,
      (float)xTex.width,(float)xTex.height), xTex);

    base.StartAction();
    m_State = State.ShowPointingHand;
    
    m_StateStartTime = Time.time;
  }

  public override bool DoAction()
  {
    if(m_State == State.ShowClickingHand && Time.time > m_StateStartTime+m_ClickDuration)
    {
      ShowPointingHand();
      if( !m_OptionDoubleClick )
        return false;   // End
    }

    // With default timings a double tap runs 0.25 s clicking, 0.1 s pointing and 0.333 s clicking
    // again, about 0.68 s before the final pointing hand.
    if(m_State == State.ShowPointingHand && Time.time > m_StateStartTime+m_BetweenClickDuration)
    {
      m_State= State.ShowClickingHand2;
      PrepareClickHand();
    }
    
    if(m_State == State.ShowClickingHand2 && Time.time > m_StateStartTime+m_ClickDuration2)
    {
      ShowPointingHand();
      
      return false;   // End
    }

    base.DoAction();
    return true;
  }
}
