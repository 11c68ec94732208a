using UnityEngine;
using System.Collections.Generic;

//////////////////////////////////////////Placement of element on the board
/// We place the equation and we adequate everything to the space 
/// 
public class DplMgr {
	
	public static DplMgr m_Inst;
	
	public MthLevelInst m_LvlInstanceRoot;
	
	
	/// DebugZone
	private Rect m_RBoard;
	private Texture2D m_TexDebug;
	
	
	
	
	
	//Our simulation list
	private List<RMoving> m_LRM = new List<RMoving>();
	
	
	
	//Inline parameter
	public int m_NbLineMax = 1;//Maximum nb of line
	
	
	//The orderlist
	private int[] m_AOrderLine;
	
	//Dpl parameters
	private float m_AlphaStart = 0.1f;
	private float m_AlphaEnd = 0.1f;
	private int m_NbIteration = 200;
	private float m_IterZoom = 0.999f;
	private float m_MaxLineY = 240f;//Max size in Y of a Card
	private float m_MaxLineYStart = 240f;//Max size in Y of a Card
	
	
	public DplMgr(){
		m_Inst = this;
	}
	
	public DplMgr(MthLevelInst _Root){
		m_Inst = this;
		m_LvlInstanceRoot = _Root;
	}
	
	
	#region GeneralMethod
	private class RMoving{
		public Rect m_R;
		public Vector2 m_OrigSize;
		public float m_InfLeft;
		public float m_InfRight;
		public float m_InfTop;
		public float m_InfBottom;
		public MthCardBase m_Card;
		
		
		public RMoving(){
		}
		
		
		public void ResetInfluence(){
			m_InfLeft =0;m_InfRight = 0;m_InfTop= 0;m_InfBottom= 0;
		}
		
		

		void AddBoardInfluenceX(Rect _Board){
			// Overflow past the board edge is weighted by m_FactBoard, so the board pushes harder
			// than neighbours; m_EcartBoardMini keeps a small margin inside the edge.
			if(m_R.x<_Board.x) m_InfLeft+=m_FactBoard*(_Board.x+m_EcartBoardMini-m_R.x);
			if(m_R.x+m_R.width>_Board.x+_Board.width) m_InfRight+=m_FactBoard*(m_R.x+m_R.width-_Board.x-_Board.width - m_EcartBoardMini);
		}
		
		void AddBoardInfluenceY(Rect _Board){
			if(m_R.y<_Board.y) m_InfTop+=m_FactBoard*(_Board.y+m_EcartBoardMini-m_R.y);
			if(m_R.y+m_R.height>_Board.y+_Board.height) m_InfBottom+=m_FactBoard*(m_R.y+m_R.height-_Board.y-_Board.height - m_EcartBoardMini);
		}
		
		
		
		public void AddBoardInfluence(Rect _Board){
			AddBoardInfluenceX(_Board);
			AddBoardInfluenceY(_Board);
		}
		
		
		
		
		
		
		
		
		
		void AddCardInfluenceX(ref float InterLeft,
							   ref float InterRight,
				    		   Rect _Neighbour, 
		                       bool _IsAfterInList){
			
			float Dist;
			// Centers are compared to choose the push side; on a tie the list order breaks it so
			// two stacked cards never push each other the same way.
			if((m_R.x+m_R.width/2) < (_Neighbour.x+_Neighbour.width/2) ||
			   ((m_R.x+m_R.width/2) == (_Neighbour.x+_Neighbour.width/2) &&_IsAfterInList)){
				Dist = m_R.x+m_R.width-_Neighbour.x + m_EcartCardMini;
				if(Dist>0) InterRight =Dist;
			}
			else {
				Dist = _Neighbour.x+_Neighbour.width-m_R.x + m_EcartCardMini;
				if(Dist>0) InterLeft=Dist;
			}
		}
		void AddCardInfluenceY(ref float InterTop,
							   ref float InterBottom,
				    		   Rect _Neighbour, 
		                       bool _IsAfterInList){
			
			float Dist;
			// The tie rule is reversed from the X case, so tied cards go different ways on each
			// axis.
			if((m_R.y+m_R.height/2) < (_Neighbour.y+_Neighbour.height/2) ||
			   ((m_R.y+m_R.height/2) == (_Neighbour.y+_Neighbour.height/2) && !_IsAfterInList)){
				Dist = m_R.y+m_R.height-_Neighbour.y + m_EcartCardMini;
				if(Dist>0) InterBottom = Dist;
			}
			else {
				Dist = _Neighbour.y+_Neighbour.height-m_R.y + m_EcartCardMini;
				if(Dist>0) InterTop =Dist;
			}
		}
		
		public void AddCardInfluence(Rect _Neighbour, 
					                 bool _IsAfterInList,
		                      		 Rect _Board){
			
			float InfTop =0;
			float InfBottom =0;
			float InfLeft =0;
			float InfRight = 0;
			
			
			AddCardInfluenceX(ref InfLeft,ref InfRight,_Neighbour,_IsAfterInList);
			AddCardInfluenceY(ref InfTop,ref InfBottom,_Neighbour,_IsAfterInList);
			
			
			// A horizontal overlap only counts in proportion to the vertical overlap, so two cards
			// side by side on different rows push each other weakly. Example: 20 px of right
			// overlap with 30 px of vertical overlap on a 60 px high card adds 20*0.5 = 10.
			m_InfRight+= InfRight*((InfTop+InfBottom)/m_R.height);
			m_InfLeft+= InfLeft*((InfTop+InfBottom)/m_R.height);
			
			// Same weighting the other way: vertical push is scaled by the horizontal overlap over
			// the width. Zero width or height here gives a division by zero.
			m_InfTop+= InfTop*((InfRight+InfLeft)/m_R.width);
			m_InfBottom+= InfBottom*((InfRight+InfLeft)/m_R.width);
			
		}
		
		
		public void DoMove(Rect _Board, float _ZoomToGo){
			
			
			// The card moves at most 1 unit per axis per iteration, and only when the net push is
			// over 1, which keeps the simulation from jumping or shaking on small forces.
			float VX = m_InfLeft-m_InfRight;
			if(VX>1) m_R.x+=1;
			else if(VX<-1) m_R.x+=-1;
			
			float VY = m_InfTop-m_InfBottom;
			if(VY>1) m_R.y+=1;
			else if(VY<-1) m_R.y+=-1;
			
			// The size is always rebuilt from the original size and the board zoom, never from the
			// current rect, so zoom steps don't add up per card.
			m_R.width = m_OrigSize.x*_ZoomToGo;
			m_R.height = m_OrigSize.y*_ZoomToGo;
			
		}
	
		
	}
	
	
	
	
	const float m_FactBoard = 3;
	const float m_EcartMini = 25;
	const float m_EcartBoardMini = 5;
	const float m_EcartCardMini = 25;
		
	
	/// <summary>
	/// Here we compute the square dist between a point and a rect
	/// </summary>
	public static float SquareDist(Vector2 _Pos, Rect _R){
		// This gives the largest per-axis gap between the point and the rect, not a squared
		// distance; it is negative when the point is inside.
		float Val1,Val2,Max;
		Val1 = _R.x-_Pos.x;
		Val2 = _Pos.x - (_R.x+_R.width);
		Max = Mathf.Max(Val1,Val2);
		
		
		Val1 = _R.y-_Pos.y;
		Val2 = _Pos.y - (_R.y+_R.height);
		
		Max = Mathf.Max(Max,Mathf.Max(Val1,Val2));
		
		return Max;
	}
	
	
	/// <summary>
	/// From here we compute the point that is the furthest from each card
	/// </summary>
	public static Vector2 FindFurtherPosition(Rect _B, List<Rect> _LRect){
		
		int BestX = -1;
		int BestY = 0;
		
		// A grid of cells 50 wide is sampled at their centres; each point scores the smallest of
		// its distance to the board edges and its gap to each rect, and the highest score wins.
		int Step = 50;
		
		float CurMax = -100000;
		float SqrDist,SqrDist2;
		//Test each pos in the whole screen grid pos step by pos step
		
		//Test all vertical pos
		//Vertical positions
		if(_B.height>0){
			
			for(int i = Step/2; i<_B.width; i+=Step){
				for(int j = Step/2; j<_B.height; j+=Step){
					
					SqrDist2 = 1000000;
					
					if(i<SqrDist2) SqrDist2 = i;
					if((_B.width-i)<SqrDist2) SqrDist2 = (_B.width-i);
					if(j<SqrDist2) SqrDist2 = j;
					if((_B.height-j)<SqrDist2) SqrDist2 = (_B.height-j);
					
					
					
					//We must save the value of his nearest element
					foreach(Rect R in _LRect){
						SqrDist = SquareDist(new Vector2(_B.x+i,_B.y+j),R);
						
						//We keep the lesser
						if(SqrDist<SqrDist2) SqrDist2 = SqrDist;
					}
					
					//We are maintening the best choice in the loop
					if(SqrDist2>CurMax){
						BestX = i;
						BestY = j;
						CurMax = SqrDist2;
					}
					
				}
			}
		}
		//or horizontal pos
		else{
			for(int i = Step/2; i<_B.width; i+=Step){

					
					SqrDist2 = 1000000;
					
					if(i<SqrDist2) SqrDist2 = i;
					if((_B.width-i)<SqrDist2) SqrDist2 = (_B.width-i);
					
					
					
					//We must save the value of his nearest element
					foreach(Rect R in _LRect){
						SqrDist = SquareDist(new Vector2(_B.x+i,_B.y),R);
						
						//We keep the lesser
						if(SqrDist<SqrDist2) SqrDist2 = SqrDist;
					}
					
					//We are maintening the best choice in the loop
					if(SqrDist2>CurMax){
						BestX = i;
						CurMax = SqrDist2;
					}
					
				
			}
		}
		
		// If the board is narrower than 25, no point is tested and BestX stays -1.
		return new Vector2(_B.x+BestX,_B.y+BestY);
	}
	
	#endregion
	
	
	#region DebugGeneralMethod
	public void OnGUIDebug(){
		if(m_TexDebug==null) m_TexDebug = Resources.Load("Images/Fx/EffetSnap") as Texture2D;
		foreach(RMoving RM in m_LRM){
		GUI.DrawTexture(GUIUtil.AdaptToScreenR(RM.m_R), m_TexDebug);
		}
	}
	#endregion
	
	///////////FULLBOARD
	#region FullboardMethod
	/// <summary>
	/// Here we manage all the dpl for the full board pan mode
	/// </summary>
	public void FullBoardProcess(){
		// Both sides are cast to MthCardGroupAdd; if a side is another type the cast gives null.
		MthCardGroupAdd m1 = MthLevelInst.m_Instance.GetEqtLine().m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd m2 = MthLevelInst.m_Instance.GetEqtLine().m_RightSide as MthCardGroupAdd;
		
		FullBoard_SetBoardAndEquation(MthLevelInst.m_Instance.m_Board.m_RectBoard1, m1);
		
		// The left board must be computed and turned into actions before the list is refilled for
		// the right board, since both share m_LRM and m_RBoard.
		ComputeFullBoardDpl(true);//1st Board
		
		FullBoard_CreateAction();
		
		
		
		FullBoard_SetBoardAndEquation(MthLevelInst.m_Instance.m_Board.m_RectBoard2, m2);
		
		ComputeFullBoardDpl(false);//2nd Board
		
		FullBoard_CreateAction();
		
	}
	
	
	
	
	
	public void FullBoard_SetBoardAndEquation(Rect _B, MthCardGroupBase _mcga){
		
		m_RBoard = _B;
		m_LRM.Clear();
		RMoving rm;
		
		float SumWidth=0;
		float NbElt = 0;
		
		foreach(MthCardGroupBase.EqtGroupElt _EQTGpbElt in _mcga.m_LEqtGroupElt){
			// ComputeLocal runs first so that m_WL2 is up to date before its size is read as the
			// original size below.
			_EQTGpbElt.m_Value.ComputeLocal();
			SumWidth+= _EQTGpbElt.m_Value.m_WL2.width;
			NbElt++;
		}
		
		foreach(MthCardGroupBase.EqtGroupElt _EQTGpbElt in _mcga.m_LEqtGroupElt){
			rm = new RMoving();
			rm.m_R = _EQTGpbElt.m_Value.m_WG2;
			rm.m_OrigSize.x = _EQTGpbElt.m_Value.m_WL2.width;
			rm.m_OrigSize.y = _EQTGpbElt.m_Value.m_WL2.height;
			rm.m_Card = _EQTGpbElt.m_Value;
			m_LRM.Add(rm);
		}
	}
	
	
	/// <summary>
	/// We compute the dpl of the whole elements
	/// </summary>
	public void ComputeFullBoardDpl( bool _IsLeft){
		
		
		float Alpha;
		float AlphaRatio;
		
		
			// Each pass starts from zero influence, since the Add methods only add on top; without
			// the reset the forces would grow across iterations.
			for(int i =0; i<m_NbIteration; i++){
				
				//Before an iteration, we must reset all influence
				foreach(RMoving RM in m_LRM){
					RM.ResetInfluence();
				}
				
				AlphaRatio = (float)i/(float)m_NbIteration;
				// Alpha goes linearly from m_AlphaStart to m_AlphaEnd over the iterations; with
				// both at 0.1 it stays at 0.1.
				Alpha = m_AlphaStart*(1-AlphaRatio)+m_AlphaEnd*AlphaRatio;
				
				ComputeOneDpl(Alpha,_IsLeft);
			
			}
	
	}
	
	public void ComputeOneDpl(float _Alpha, bool _IsLeft){
		
					
					/// A ) FIRST WE COMPUTE ALL THE ZOOM INFLUENCE
		//CREATE the Influence of board and other card
		foreach(RMoving RM in m_LRM){
					//We must check if we don't intersec other card
					bool IsAfterInList = false;
					
					// IsAfterInList turns true once the loop has passed RM itself, giving each
					// pair of cards a fixed order for the tie rules.
					RM.AddBoardInfluence(m_RBoard);
					
					foreach(RMoving RMN in m_LRM){
						
						if(RM != RMN){
								RM.AddCardInfluence(RMN.m_R,IsAfterInList,m_RBoard);
						}
						else{
							IsAfterInList = true;
						}
					}
		}
		 
		
		
		
		//2) THEN WE FIND THE BEST ZOOM
		//We must find the greatest overflow from the board
		float MaxOverflowL = 0;
		float MaxOverflowR = 0;
		float MaxOverflowT = 0;
		float MaxOverflowB = 0;
		float MaxOverflow = 0;
		
		foreach(RMoving RM in m_LRM){
			
			// A card pushed from both sides has no room on that axis; the smaller of the two
			// opposite pushes is what can't be solved by moving, so only that drives the zoom
			// down.
			MaxOverflowL = Mathf.Min(RM.m_InfLeft,RM.m_InfRight);
			MaxOverflowT = Mathf.Min(RM.m_InfBottom,RM.m_InfTop);
			
			MaxOverflowR = Mathf.Max(MaxOverflowR,MaxOverflowL);
			MaxOverflowB = Mathf.Max(MaxOverflowB,MaxOverflowT);
			
			
		}
		
		// One value drives the zoom for both axes; the two directional maxima are not used after
		// this line.
		MaxOverflowR = MaxOverflowB = MaxOverflow = Mathf.Max(MaxOverflowR,MaxOverflowB);

		if(_IsLeft){
		// Shrink by 0.1% while something is stuck, grow back only when there is no conflict at
		// all; values between 0 and 1 leave the zoom as it is so it doesn't swing back and forth.
		if(MaxOverflow >1){
			MthBoard.m_ZoomBoardLeft*=m_IterZoom;
		}
		else if(MaxOverflow == 0){
			MthBoard.m_ZoomBoardLeft/=m_IterZoom;
		}
						
		//Condition
		if(MthBoard.m_ZoomBoardLeft>1){
				MthBoard.m_ZoomBoardLeft = 1f;
		}
		
		
		//Apply the zoom given by the oiverflow to the position (independant)
		foreach(RMoving RM in m_LRM){
		
			RM.DoMove(m_RBoard, MthBoard.m_ZoomBoardLeft);
		
		}
		}
		
		if(!_IsLeft){
		if(MaxOverflow >1){
			MthBoard.m_ZoomBoardRight*=m_IterZoom;
		}
		else if(MaxOverflow == 0){
			MthBoard.m_ZoomBoardRight/=m_IterZoom;
		}
						
		//Condition
		if(MthBoard.m_ZoomBoardRight>1){
				MthBoard.m_ZoomBoardRight = 1f;
		}
		
		
		//Apply the zoom given by the oiverflow to the position (independant)
		foreach(RMoving RM in m_LRM){
		
			RM.DoMove(m_RBoard, MthBoard.m_ZoomBoardRight);
		
		}
		}
		
	
	}
	
	/// <summary>
	/// From learned rect, we create actions
	/// </summary>
	public void FullBoard_CreateAction(){
			
			//We create an action to make them all graphically appears
			foreach(RMoving RM in m_LRM){
				
				//We must first go from Wl2 to rect
				Vector2 MoveAdapt ;
				MoveAdapt.x = RM.m_R.x;
				MoveAdapt.y = RM.m_R.y;
				
				Vector2 ZoomToGo;
				ZoomToGo.x = RM.m_R.width/RM.m_OrigSize.x;
				ZoomToGo.y = RM.m_R.height/RM.m_OrigSize.y;
				
				Rect _CurWL2 = RM.m_Card.m_WG2;
				Vector2 _CurZG2 = RM.m_Card.m_ZG2;
				
				// Ratio of how far the card moves, in card widths or heights, or how much it
				// zooms; the +0.001 stops a division by zero on an empty rect or zero zoom.
				// Example: a 100-wide card moved 50 gives 0.5.
				float AbsDpl = Mathf.Abs(_CurWL2.x - MoveAdapt.x)/(_CurWL2.width+0.001f);
				AbsDpl = Mathf.Max(AbsDpl,Mathf.Abs(_CurWL2.y - MoveAdapt.y)/(_CurWL2.height+0.001f));
				
				AbsDpl = Mathf.Max(AbsDpl,ZoomToGo.x/(_CurZG2.x+0.001f));
				AbsDpl = Mathf.Max(AbsDpl,ZoomToGo.y/(_CurZG2.y+0.001f));
				
				ActionCardZoom _ACT_CZ = new ActionCardZoom(RM.m_Card,MoveAdapt,ZoomToGo, 0.3f);
				m_LvlInstanceRoot.m_ScRoot.m_ActionMgr.Add(_ACT_CZ);
				
			}
			
		
	}
	#endregion
	
	
	
	
	///////////INLINE
	#region InlineMethod
	public void InlineProcess(MthCardLine _mcl, bool _Immediate){
		
		//Do the treatment for the two group separately
		
		MthCardGroupAdd m1 = _mcl.m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd m2 = _mcl.m_RightSide as MthCardGroupAdd;
		
		Line_SetBoardAndEquation(MthBoard.m_Instance.m_RectBoard1, m1);
		
		ComputeDplForLine(true);//1st board
		
		if(_Immediate) Line_SetPosition();
		else  Line_CreateAction();
		
		
		Line_SetBoardAndEquation(MthBoard.m_Instance.m_RectBoard2, m2);
		
		ComputeDplForLine(false);//2nd board
		
		if(_Immediate) Line_SetPosition();
		else  Line_CreateAction();
		
	
	}
	
	
	#region Method for line display
	
	public void Line_SetBoardAndEquation(Rect _B, MthCardGroupBase _mcga){
		m_RBoard = _B;
		m_LRM.Clear();
		RMoving rm;
		foreach(MthCardGroupBase.EqtGroupElt _EQTGpbElt in _mcga.m_LEqtGroupElt){
			rm = new RMoving();
			rm.m_R = _EQTGpbElt.m_Value.m_WG2;
			rm.m_OrigSize.x = _EQTGpbElt.m_Value.m_WL2.width;
			rm.m_OrigSize.y = _EQTGpbElt.m_Value.m_WL2.height;
			// Each rect is grown by m_EcartMini on every side so the margin between cards is part
			// of the layout; the card's own rect is rebuilt from it with the inverse offset later.
			rm.m_R.x-= m_EcartMini;
			rm.m_R.y-= m_EcartMini;
			rm.m_R.width+= m_EcartMini*2;
			rm.m_R.height+= m_EcartMini*2;
			rm.m_Card = _EQTGpbElt.m_Value;
			m_LRM.Add(rm);
		}
	}
	
	/// <summary>
	/// This one restrain the Y of the Card
	/// </summary>
	public void Line_RestrainOnY(){
		//Check that no card exceed the Y greatest
		foreach(RMoving _RM in m_LRM){
			
			if(_RM.m_R.height > m_MaxLineY){
				
				float _Fact = m_MaxLineY/_RM.m_R.height;
				
				_RM.m_R.width*=_Fact;
				_RM.m_R.height*=_Fact;
				
			}
			
		}
	}
	
	/// <summary>
	/// Restrain the width of all card to the line
	/// </summary>
	public float Line_RestrainOnX(){
		
		float _WidthSum = 0;
		
		foreach(RMoving _RM in m_LRM){
			
			// Widths are summed from the original sizes plus margins, not from the current rects,
			// so repeated calls don't shrink cards further.
			_WidthSum+=_RM.m_OrigSize.x + 2*m_EcartMini;
			
		}
		
		// The shrink factor is never above 1: cards that fit keep their size. Example: 3 cards of
		// width 150 take 3*(150+50) = 600; on a 480 board the factor is 0.8.
		float _Fact = m_RBoard.width/_WidthSum;
		
		if(_Fact>=1) _Fact = 1;
		
		foreach(RMoving _RM in m_LRM){
			// Both width and height get the same factor, so the aspect ratio stays the same.
			_RM.m_R.Set(_RM.m_R.x,_RM.m_R.y,(_RM.m_OrigSize.x + 2*m_EcartMini)*_Fact,(_RM.m_OrigSize.y + 2*m_EcartMini)*_Fact);
		}
		
		return _Fact;
	}
	
	
	/// <summary>
	/// This function define the order of the element on the line, bsed on smart criterion, but not the position
	/// </summary>
	public void Line_ComputeOrder(){
	
		// The order is the list order for now; Justify and Centered only read through this array,
		// so a new order can be set here without changing them.
		m_AOrderLine = new int[m_LRM.Count];
		
		for(int i=0; i< m_AOrderLine.Length;i++){
			m_AOrderLine[i] = i;
		}
	
	}
	
	
	

	
	public void Line_Justify(bool _LeftFirst){
		
		int i;
		float XCurAdvence;
		
		Rect _CurRect;
		
		// Left-first packs from the left edge onward; otherwise it packs from the right edge
		// backward and keeps the same order. Every card is centred vertically on the board.
		if(_LeftFirst){
			
			XCurAdvence = m_RBoard.x;
			
			for(i=0; i< m_AOrderLine.Length;i++){
				_CurRect = m_LRM[m_AOrderLine[i]].m_R;
				_CurRect.x = XCurAdvence;
				XCurAdvence+= _CurRect.width;
				_CurRect.y = (m_RBoard.yMax+m_RBoard.yMin)/2 - _CurRect.height/2;
				m_LRM[m_AOrderLine[i]].m_R = _CurRect;
			}
			
		}
		else{
			
			XCurAdvence = m_RBoard.x+m_RBoard.width;
			
			for(i=m_AOrderLine.Length-1; i>=0 ;i--){
				_CurRect = m_LRM[m_AOrderLine[i]].m_R;
				_CurRect.x = XCurAdvence - _CurRect.width;
				XCurAdvence-= _CurRect.width;
				_CurRect.y = (m_RBoard.yMax+m_RBoard.yMin)/2 - _CurRect.height/2;
				m_LRM[m_AOrderLine[i]].m_R = _CurRect;
			}
			
		}
	}
	
	public void Line_Centered(){
		
		int i;
		float XCurAdvence;
		
		Rect _CurRect;
		
			
			XCurAdvence = 0;
			for(i=0; i< m_AOrderLine.Length;i++){
				_CurRect = m_LRM[m_AOrderLine[i]].m_R;
				XCurAdvence+= _CurRect.width;
				
			}
			
			// The total line width is measured first so the line can start half of it left of the
			// board centre. Example: a line 300 wide on a board at x=0 of width 800 starts at 250.
			float XStart = m_RBoard.x+m_RBoard.width/2 - XCurAdvence/2;
			
			XCurAdvence = 0;
			for(i=0; i< m_AOrderLine.Length;i++){
				_CurRect = m_LRM[m_AOrderLine[i]].m_R;
				_CurRect.x = XStart + XCurAdvence;
				XCurAdvence+= _CurRect.width;
				_CurRect.y = (m_RBoard.yMax+m_RBoard.yMin)/2 - _CurRect.height/2;
				m_LRM[m_AOrderLine[i]].m_R = _CurRect;
			}
			
		
	}
	
	
	/// <summary>
	/// Algorithm for inline dpl
	/// </summary>
	public void ComputeDplForLine(bool _LeftSide){
		
		// An empty side does nothing; this also avoids dividing by a zero width sum.
		if(m_LRM.Count == 0) return;
		
		m_MaxLineY = m_MaxLineYStart;
		
		float _ZoomRestrain = Line_RestrainOnX();
		
		if(_LeftSide) MthBoard.m_ZoomBoardLeft = _ZoomRestrain;
		else MthBoard.m_ZoomBoardRight = _ZoomRestrain;
		
		Line_ComputeOrder();
		
		
		if(MthBoard.m_Instance.m_DisplayHorizontaly){
			// The left side is justified to its right edge and the right side to its left edge, so
			// the two halves meet in the middle.
			Line_Justify(!_LeftSide);
		}
		else{
			Line_Centered();
		}
	}
	#endregion
	
	public void Line_CreateAction(){
		
		foreach(RMoving _RM in m_LRM){
				
				//We must go from the rect to the WL2
				Vector2 _Zoom ;
				// This reverses the margin growth: zoom is the rect size over the padded original
				// size, and the card's position is moved in by the margin at that zoom. Example: a
				// 100-wide card zoomed 0.8 has a 160-wide rect; x is moved by 25*0.8 = 20.
				_Zoom.x = _RM.m_R.width/(_RM.m_OrigSize.x + 2*m_EcartMini);
				_Zoom.y = _RM.m_R.height/(_RM.m_OrigSize.y + 2*m_EcartMini);
				
				Vector2 MoveAdapt ;
				MoveAdapt.x = _RM.m_R.x+m_EcartMini*_Zoom.x;
				MoveAdapt.y = _RM.m_R.y+m_EcartMini*_Zoom.y;
				
				ActionCardZoom _ACT_CZ = new ActionCardZoom(_RM.m_Card,MoveAdapt,_Zoom,0.3f);
				m_LvlInstanceRoot.m_ScRoot.m_ActionMgr.Add(_ACT_CZ);
				
		}
	}
	
	
	//Immediate if we don't want the display to came after its creation
	public void Line_SetPosition(){
		
		foreach(RMoving _RM in m_LRM){
			
				//We must first go from RM to WL2
				Vector2 _Zoom ;
				_Zoom.x = _RM.m_R.width/(_RM.m_OrigSize.x + 2*m_EcartMini);
				_Zoom.y = _RM.m_R.height/(_RM.m_OrigSize.y + 2*m_EcartMini);
				
				Vector2 MoveAdapt ;
				MoveAdapt.x = _RM.m_R.x+m_EcartMini*_Zoom.x;
				MoveAdapt.y = _RM.m_R.y+m_EcartMini*_Zoom.y;
			
			
				
				//Set card to position ( virtual )
				_RM.m_Card.m_ZL2 = _Zoom;
				_RM.m_Card.m_WL2.x = MoveAdapt.x;
				_RM.m_Card.m_WL2.y = MoveAdapt.y;
				
				//Set card to position ( real )
				_RM.m_Card.m_ZG2 = _Zoom;
				_RM.m_Card.m_WG2.x = MoveAdapt.x;
				_RM.m_Card.m_WG2.y = MoveAdapt.y;
		}
		
		
	}
	
	#endregion


	
	#region ComputeRectMethod
	
	/// <summary>
	/// From the left or right side given, we compute a rect for each little math object to be place
	/// </summary>
	static void ComputeEqtRect_LL(MthCardGroupBase _Gpb, bool _IsLeft){
		// A new DplMgr here also sets the static m_Inst to this new object.
		DplMgr _Dpl = new DplMgr(MthLevelInst.m_Instance);
		
		if(MthLevelInst.m_Instance.m_Pto.m_FormatInLine){
		if(_IsLeft)	_Dpl.Line_SetBoardAndEquation(MthLevelInst.m_Instance.m_Board.m_RectBoard1, _Gpb);
		else 		_Dpl.Line_SetBoardAndEquation(MthLevelInst.m_Instance.m_Board.m_RectBoard2, _Gpb);
		
		_Dpl.ComputeDplForLine(_IsLeft);
		
		foreach(DplMgr.RMoving _RM in _Dpl.m_LRM){
			
			//We must go from the rect to the WL2
				Vector2 _Zoom ;
				// Same margin reversal as in Line_CreateAction; the result is stored in the card's
				// computed rect, not applied to the card.
				_Zoom.x = _RM.m_R.width/(_RM.m_OrigSize.x + 2*m_EcartMini);
				_Zoom.y = _RM.m_R.height/(_RM.m_OrigSize.y + 2*m_EcartMini);
				
				Vector2 MoveAdapt ;
				MoveAdapt.x = _RM.m_R.x+m_EcartMini*_Zoom.x;
				MoveAdapt.y = _RM.m_R.y+m_EcartMini*_Zoom.y;
			
			
				//place the elt
				_RM.m_Card.m_DplMgrComputedRect.width = _RM.m_OrigSize.x *_Zoom.x;
				_RM.m_Card.m_DplMgrComputedRect.height = _RM.m_OrigSize.y *_Zoom.y;
				_RM.m_Card.m_DplMgrComputedRect.x = MoveAdapt.x;
				_RM.m_Card.m_DplMgrComputedRect.y = MoveAdapt.y;
				//compute the zoom for local element
				_RM.m_Card.m_DplMgrComputedZoom.x = _RM.m_R.width/(_RM.m_OrigSize.x + 2*m_EcartMini);
				_RM.m_Card.m_DplMgrComputedZoom.y = _RM.m_R.height/(_RM.m_OrigSize.y + 2*m_EcartMini);
				
				//If it's a Complicated object, we must deal with the dpl and zoom of each childs
				if(_RM.m_Card is MthCardEltCpx) ComputeCardCpxRectChildRecus(_RM.m_Card as MthCardEltCpx);
				if(_RM.m_Card.IsAGroup()) ComputeEqtRectChildRecus(_RM.m_Card as MthCardGroupBase);
		}
		
		}
		else{
		
		if(_IsLeft)	_Dpl.FullBoard_SetBoardAndEquation(MthLevelInst.m_Instance.m_Board.m_RectBoard1, _Gpb);
		else 		_Dpl.FullBoard_SetBoardAndEquation(MthLevelInst.m_Instance.m_Board.m_RectBoard2, _Gpb);
		
		_Dpl.ComputeFullBoardDpl(_IsLeft);
			
		foreach(DplMgr.RMoving _RM in _Dpl.m_LRM){
			
			//We must go from the rect to the WL2
				Vector2 MoveAdapt ;
				MoveAdapt.x = _RM.m_R.x;
				MoveAdapt.y = _RM.m_R.y;
				
				Vector2 ZoomToGo;
				// The full-board rects have no margin, so the zoom is just the rect over the
				// original size.
				ZoomToGo.x = _RM.m_R.width/_RM.m_OrigSize.x;
				ZoomToGo.y = _RM.m_R.height/_RM.m_OrigSize.y;
				
			
			
				//place the elt
				_RM.m_Card.m_DplMgrComputedRect.width = _RM.m_OrigSize.x *ZoomToGo.x;
				_RM.m_Card.m_DplMgrComputedRect.height = _RM.m_OrigSize.y *ZoomToGo.y;
				_RM.m_Card.m_DplMgrComputedRect.x = MoveAdapt.x;
				_RM.m_Card.m_DplMgrComputedRect.y = MoveAdapt.y;
				//compute the zoom for local element
				_RM.m_Card.m_DplMgrComputedZoom.x = ZoomToGo.x;
				_RM.m_Card.m_DplMgrComputedZoom.y = ZoomToGo.y;
				
				//If it's a Complicated object, we must deal with the dpl and zoom of each childs
				if(_RM.m_Card is MthCardEltCpx) ComputeCardCpxRectChildRecus(_RM.m_Card as MthCardEltCpx);
				if(_RM.m_Card.IsAGroup()) ComputeEqtRectChildRecus(_RM.m_Card as MthCardGroupBase);
		}
		}
	}
	
	/// <summary>
	/// compute the rect for the childs of a complicated object (like fraction)
	/// </summary>
	static void ComputeCardCpxRectChildRecus(MthCardEltCpx _cardCpx){
		//all parents childs are borderless
		_cardCpx.m_CardValue.m_DplMgrComputedRect.x = _cardCpx.m_DplMgrComputedRect.x + MthCardEltCpx.m_BorderSign/2 + _cardCpx.m_CardValue.m_WL2.x*_cardCpx.m_CardValue.m_ZG2.x;
		_cardCpx.m_CardValue.m_DplMgrComputedRect.y = _cardCpx.m_DplMgrComputedRect.y + _cardCpx.m_CardValue.m_WL2.y*_cardCpx.m_CardValue.m_ZG2.y;
		_cardCpx.m_CardValue.m_DplMgrComputedRect.width = _cardCpx.m_CardValue.m_WL2.width*_cardCpx.m_CardValue.m_ZG2.x;
		_cardCpx.m_CardValue.m_DplMgrComputedRect.height = _cardCpx.m_CardValue.m_WL2.height*_cardCpx.m_CardValue.m_ZG2.y;
		
		// Dividing the global width by the local zoom gives back the child's unzoomed width; the
		// new zoom is then multiplied by the parent's so the zoom adds up at each level.
		_cardCpx.m_CardValue.m_DplMgrComputedZoom.x = _cardCpx.m_CardValue.m_DplMgrComputedRect.width/(_cardCpx.m_CardValue.m_WG2.width/_cardCpx.m_CardValue.m_ZL2.x);
		_cardCpx.m_CardValue.m_DplMgrComputedZoom.y = _cardCpx.m_CardValue.m_DplMgrComputedRect.height/(_cardCpx.m_CardValue.m_WG2.height/_cardCpx.m_CardValue.m_ZL2.y);
		
		_cardCpx.m_CardValue.m_DplMgrComputedZoom.x*=_cardCpx.m_DplMgrComputedZoom.x;
		_cardCpx.m_CardValue.m_DplMgrComputedZoom.y*=_cardCpx.m_DplMgrComputedZoom.y;
		
		if(_cardCpx.m_CardValue.IsAGroup()){
			MthCardGroupBase _CCBm = _cardCpx.m_CardValue as MthCardGroupBase;
			ComputeEqtRectChildRecus(_CCBm);
		}
		
	}
	
	
	/// <summary>
	/// compute the rect attribute for the childs of a group
	/// </summary>
	static void ComputeEqtRectChildRecus(MthCardGroupBase _gp){
		for(int i=0; i< _gp.m_LEqtGroupElt.Count;i++){
			_gp.m_LEqtGroupElt[i].m_Value.m_DplMgrComputedRect.x = _gp.m_DplMgrComputedRect.x + _gp.m_LEqtGroupElt[i].m_Value.m_WL2.x*_gp.m_LEqtGroupElt[i].m_Value.m_ZG2.x;
			_gp.m_LEqtGroupElt[i].m_Value.m_DplMgrComputedRect.y = _gp.m_DplMgrComputedRect.y + _gp.m_LEqtGroupElt[i].m_Value.m_WL2.y*_gp.m_LEqtGroupElt[i].m_Value.m_ZG2.y;
			_gp.m_LEqtGroupElt[i].m_Value.m_DplMgrComputedRect.width = _gp.m_LEqtGroupElt[i].m_Value.m_WL2.width*_gp.m_LEqtGroupElt[i].m_Value.m_ZG2.x;
			_gp.m_LEqtGroupElt[i].m_Value.m_DplMgrComputedRect.height = _gp.m_LEqtGroupElt[i].m_Value.m_WL2.height*_gp.m_LEqtGroupElt[i].m_Value.m_ZG2.y;
			
			_gp.m_LEqtGroupElt[i].m_Value.m_DplMgrComputedZoom.x = _gp.m_LEqtGroupElt[i].m_Value.m_DplMgrComputedRect.width/(_gp.m_LEqtGroupElt[i].m_Value.m_WG2.width/_gp.m_LEqtGroupElt[i].m_Value.m_ZL2.x);
			_gp.m_LEqtGroupElt[i].m_Value.m_DplMgrComputedZoom.y = _gp.m_LEqtGroupElt[i].m_Value.m_DplMgrComputedRect.height/(_gp.m_LEqtGroupElt[i].m_Value.m_WG2.height/_gp.m_LEqtGroupElt[i].m_Value.m_ZL2.y);
			
			_gp.m_LEqtGroupElt[i].m_Value.m_DplMgrComputedZoom.x*=_gp.m_DplMgrComputedZoom.x;
			_gp.m_LEqtGroupElt[i].m_Value.m_DplMgrComputedZoom.y*=_gp.m_DplMgrComputedZoom.y;
			
			//if complicated, we go deeper
			if(_gp.m_LEqtGroupElt[i].m_Value is MthCardEltCpx) ComputeCardCpxRectChildRecus(_gp.m_LEqtGroupElt[i].m_Value as MthCardEltCpx);
			if (_gp.m_LEqtGroupElt[i].m_Value.IsAGroup()) ComputeEqtRectChildRecus(_gp.m_LEqtGroupElt[i].m_Value as MthCardGroupBase);
		}
		
	}
	
	static public void ComputeEqtRect(MthCardLine _Eqt){
		MthCardGroupBase _GpL = _Eqt.m_LeftSide as MthCardGroupBase;
		MthCardGroupBase _GpR =_Eqt.m_RightSide as MthCardGroupBase;
		
		// Position and zoom are reset to identity before the layout reads each card's sizes.
		_Eqt.ComputeEqtPosZoom(Vector2.one,Vector2.zero);
		
		ComputeEqtRect_LL(_GpL,true);
		ComputeEqtRect_LL(_GpR,false);
	}
	
	
	/// <summary>
	/// This function set out the Pos and Zoom of the eqaution to fit in the board for expe mode
	/// </summary>
	static public void PlaceEqtInRect(MthCardLine _Eqt, Rect R){
		
		float PrefHeightCard = PrefMgr.m_CardSize*2;
		
		float GreatestHeightCard = Mathf.Max(Mathf.Max(_Eqt.m_LeftSide.m_WG2.height,_Eqt.m_RightSide.m_WG2.height),PrefHeightCard);
		
		// Zoom scales the equation so its tallest side, or two card heights if greater, fits in R,
		// never above 1. Example: R 120 high with a card size of 100 and short sides gives 0.6.
		float FactGoalHeight = R.height/GreatestHeightCard;
			  if(FactGoalHeight>1)FactGoalHeight = 1;
		
		
		Vector2 _FactZoom = new Vector2(FactGoalHeight,FactGoalHeight);
		// The offset puts the centre between the two inline boards, scaled by the zoom, onto the
		// centre of R.
		_Eqt.ComputeEqtPosZoom(_FactZoom,
					  new Vector2(R.center.x- ((MthBoard.m_Instance.m_RectInLineBoard1.center.x+MthBoard.m_Instance.m_RectInLineBoard2.center.x)/2)*FactGoalHeight,
					  R.center.y-MthBoard.m_Instance.m_RectInLineBoard1.center.y*FactGoalHeight));
		
	}
	#endregion
}
