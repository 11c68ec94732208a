/*
 * Moves a card in an inward spiral around a pivot card. Each DoAction call shrinks the radius,
 * advances the angle and places the card on the circle around the pivot's center. This goes on
 * until the duration runs out.
 */
using UnityEngine;

public class ActionCardTurnAround : ActionCardBase{

  public bool m_DoAction =false;  
   
   public  MthCardBase m_CardPivot;  
   
   Vector2 m_Center = Vector2.zero;
   public float m_Radius = 60;
  
   float m_Angle;
   public float m_speed =1.5f; 
   public Vector2 m_Pos = Vector2.zero;
   
   public Vector2 m_Zoom = new Vector2(0.5f,0.5f);
   
	float m_Duration;
	float m_StartTime; 
    float sp2 = 1;
   
  
  public ActionCardTurnAround(MthCardBase _Card, MthCardBase _Pivot,  float _duration = 2  ){
    SetCard(_Card);
    m_CardPivot = _Pivot;
	m_Duration  = _duration;
	 
	 
	  m_Radius =  Vector2.Distance (new Vector2(_Card.m_WL2.x,_Card.m_WL2.y) , new Vector2(_Pivot.m_WL2.x,_Pivot.m_WL2.y));
	 
	 
	 // This is the radius lost per call: a 120 unit distance over 2 seconds gives 1 unit a call,
	 // so the radius reaches 0 after 120 calls.
	 sp2 = m_Radius   /  _duration;
	 sp2/= 60;
 	 
	 Vector2 v = new Vector2 (_Card.m_WL2.x - _Pivot.m_WL2.x,_Card.m_WL2.y - _Pivot.m_WL2.y);
        v = v.normalized;
        // The start angle is the direction from the pivot to the card, so the spiral begins on the
        // card's side of the pivot.
        m_Angle = Mathf.Atan2(v.y,v.x);  
    
  
  }
  
  
   public override void StartAction(){
    m_DoAction = true;
    m_Pos = m_Center;
    m_Pos.x+=m_Radius;
    m_StartTime = Time.time;
 
  }
  
  
   public override bool DoAction() {
    if(!m_DoAction){
      EndAction();
      return false;
    }
    
    if(Time.time - m_StartTime < m_Duration)
    {
      
         // The center is recomputed every call, so the spiral follows the pivot if it moves. The
         // offset of half the card's size, scaled by m_Zoom, centers the card rather than its
         // corner.
         m_Center = new Vector2(m_CardPivot.m_WL2.center.x - (m_Card.m_WL2.width/2)*m_Zoom.x, m_CardPivot.m_WL2.center.y - (m_Card.m_WL2.height/2)*m_Zoom.y );   // trouve le centre de la pivot -> moi  
        
          m_Radius-=sp2;  
          if(m_Radius<0) m_Radius = 0;
            
          float r2 = m_Radius;
          
          m_Pos.x = r2* (Mathf.Cos(m_Angle)) + m_Center.x ;
          m_Pos.y = r2*( Mathf.Sin(m_Angle)) + m_Center.y;

          m_Card.m_WL2.x = m_Pos.x ;  
          m_Card.m_WL2.y = m_Pos.y ;  
             
          m_Angle +=0.05f *m_speed;
    }else{
       
      m_DoAction = false;    
    }
  
    return true;
  
  }
  
   public override void EndAction()
  {
	 
  }


}
