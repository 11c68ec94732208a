/*
 * Turns a card's rotation angle a step on each DoAction call, in one of two modes. Mode 1 steps
 * toward a fixed end angle at five degrees a call. Mode 2 spins for a set time, with m_Speed
 * multiplied by m_Acceleration each call, and then EndAction puts the angle back to zero. Both
 * modes restore the shadow at the end.
 */
using UnityEngine;

public class ActionCardRotation : ActionCardBase{

  public bool m_DoAction =false;  

  float m_Duration;
  float m_StartTime;
  public float m_StartDegree;   
  public float m_EndDegree;    
  int m_Mode;
  float m_Speed = 1;
  float m_RotDegreeStep = 1;
  
  public bool m_ShowCardShadow = true;
  public float m_Acceleration = 1.15f;
  
  public ActionCardRotation(MthCardBase _card,float _endDegree){
    SetCard(_card);
    m_Speed = 1;
    m_EndDegree = _endDegree;
    m_RotDegreeStep = 1;
    // The step takes the sign of the target: an end of -90 gives -5 degrees a call, which reaches
    // the end after 18 calls when starting from 0.
    if(_endDegree <0){m_RotDegreeStep*=-1;}
    m_Mode =1;
    m_Speed = 5;
  }
  
  public ActionCardRotation(MthCardBase _card,float _speed,float _duration ){
    SetCard(_card);
    m_Speed = _speed;
    m_Duration = _duration;
	m_Mode =2;
  }
  
  public override void StartAction(){
    m_DoAction = true;
    m_StartTime = Time.time;
    m_Card.m_ShowShadow = m_ShowCardShadow;
  }
  
  /// <summary>
  /// DoAction still returns true on the call that finishes; the next call runs EndAction and
  /// returns false.
  /// </summary>
  public override bool DoAction (){
    if(!m_DoAction){
      EndAction();
      return false;
    }
    
    switch(m_Mode)
    {
      case 1: UpdateMode1();break;
      case 2: UpdateMode2();break;
      default: return false;
    }
    
    return true;
  }
  
  void UpdateMode1()
  {
    if(Mathf.Abs(m_Card.m_RotationAngleDegree)<Mathf.Abs(m_EndDegree)){
      m_Card.m_RotationAngleDegree+=m_RotDegreeStep*m_Speed;
    }else{
      m_Card.m_RotationAngleDegree = m_EndDegree;
      m_DoAction = false;
    } 
  }
  
  void UpdateMode2()
  {
    if((Time.time- m_StartTime)>m_Duration){
      m_DoAction = false;
    }else{
      m_Card.m_RotationAngleDegree+=m_RotDegreeStep*m_Speed;
      m_Speed*=m_Acceleration;
    }    
  }
  
  public override void EndAction()
  {
	if(m_Mode == 2)
		m_Card.m_RotationAngleDegree  = 0;
    m_Card.m_ShowShadow = true;
  }


}
