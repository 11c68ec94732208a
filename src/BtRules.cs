/*
 * Provides a bottom-left button that opens a panel holding one toggle per distinct rule name
 * across all tools of RlRuleMgr, plus an all-rules toggle. Init builds the toggles once and leaves
 * them hidden and inactive, and this class updates and draws them only while the panel is open.
 * Closing the panel, whether by the button or by a press outside it, writes the rule info of every
 * toggle into ScPlayEditor2.m_LvlPtoEdition.m_LRule.
 */
using UnityEngine;
using System.Collections.Generic;

public class BtRules: Button
{	
	private bool m_Open;
	private Texture2D m_TxtPanneau;
	
	private Texture2D m_CloseTxt; 
	private Texture2D m_OpenTxt;
	
	public List<BtToggleRules> m_LBtToggleRules;
	public BtToggle m_BtAllRules;
	
	private Vector2 m_PanneauPos;
	private Rect m_PanneauRect = new Rect(0,0,0,0);

	public BtRules()
	{
		m_BtName = "BtRules";
		
		// function calls
		InputDown += new BtEvent(Clicked);
		BTUpdate += new BtEvent(UpdateBtRules);

		m_CloseTxt = Resources.Load("Images/Editor/btnRegle") as Texture2D;
		m_OpenTxt = Resources.Load("Images/Editor/btnRegleHOVER") as Texture2D;
		m_Texture = m_CloseTxt;
		
		m_GreyedTexture = Resources.Load("Images/Editor/btnRegle") as Texture2D;
		m_Greyed = false;
		
		// size
		m_Size.x = m_Texture.width;
		m_Size.y = m_Texture.height;
		
		// position
		m_Position = new Vector2(0.05f, 1 );
		
		// offset
		m_BtPixelInset.x = 0;
		m_BtPixelInset.y -= m_Texture.height;
		
		ButtonMgr.getSingleton().AddBouton(this);
		
		m_Open = false;

		m_TxtPanneau = Resources.Load("Images/Editor/fondRegles") as Texture2D;
		
		// The panel is 562 scaled units tall, so its bottom ends the scaled button height plus a
		// 10-unit gap above the bottom of the screen.
		m_PanneauPos = new Vector2(m_Position.x * Screen.width , m_Position.y * Screen.height - (562+m_Texture.height) * ScPlayEditor2.m_AdaptToScreen);
		
		m_PanneauPos.y -= 10 * ScPlayEditor2.m_AdaptToScreen;
		// Init has to follow the panel position because it places every toggle from m_PanneauPos.
		Init();

		m_PanneauRect = new Rect(m_PanneauPos.x, m_PanneauPos.y, 720 * ScPlayEditor2.m_AdaptToScreen, 562 * ScPlayEditor2.m_AdaptToScreen);
	}

	/// <summary>
	/// Matches by m_Name, so a rule returned by several tools gets a single toggle; the scan is
	/// linear over the toggles built so far.
	/// </summary>
	private bool ContainsRule(RlRuleBase _rl)
	{
		for (int i=0; i<m_LBtToggleRules.Count; ++i)
		{
			if (m_LBtToggleRules[i].m_RuleToggled.m_Name == _rl.m_Name)
				return true;
		}

		return false;
	}
	
	public void Init()
	{
		int iYindex = 0;
		int iXindex = 0;
		// Toggles fill columns of 12. Toggle k gets a pixel inset of x = 30 + (k / 12) * 240 and y
		// = 80 + (k % 12) * 40, so the 13th lands at (270, 80), and these insets are not scaled by
		// the adapt factor.
		float iPosYBt = 30;
		float iPosXBt = 80;
		float iStepLine = 40 ;
		int iRuleByLine = 12;

		m_LBtToggleRules = new List<BtToggleRules>();	

		List<RlRuleBase> lRule = new List<RlRuleBase>();
		for (int i=0; i<RlRuleMgr.m_Inst.m_ToolMgr.m_LTool.Count; ++i)
		{
			lRule.AddRange(RlRuleMgr.m_Inst.m_ToolMgr.m_LTool[i].GetAllRules());
		}
		
		foreach (RlRuleBase rlCur in lRule)
		{
			if (!ContainsRule(rlCur))
			{
				BtToggleRules newBt = new BtToggleRules(rlCur);
				rlCur.m_IsAutomatic = false;
				
				newBt.m_Position = Vector2.zero;
				newBt.m_Position.x = m_PanneauPos.x / Screen.width;
				newBt.m_Position.y = m_PanneauPos.y / Screen.height;
				
				newBt.m_BtPixelInset = Vector2.zero;
				newBt.m_BtPixelInset.x +=  iPosYBt;
				newBt.m_BtPixelInset.y +=  iPosXBt;
				
				newBt.m_BtPixelInset.x += iXindex * 240;
				newBt.m_BtPixelInset.y += iYindex * iStepLine;
				
				newBt.setFontSize(2);
				
				m_LBtToggleRules.Add(newBt);

				iYindex++;
				if (iYindex >= iRuleByLine)
				{
					iXindex++;
					iYindex =0;
				}
			}
		}

		
		m_BtAllRules = new BtToggle("AllRules", false);
		m_BtAllRules.m_Position = Vector2.zero;
		m_BtAllRules.m_Position.x = m_PanneauPos.x / Screen.width;
		m_BtAllRules.m_Position.y = m_PanneauPos.y / Screen.height;
		m_BtAllRules.m_BtPixelInset = Vector2.zero;
		
		m_BtAllRules.m_BtPixelInset.x +=  40;
		m_BtAllRules.m_BtPixelInset.y +=  25;

		m_BtAllRules.InputDown += new BtEvent(BTAllRulesClicked);

		// The toggles start hidden and inactive to match the closed panel.
		ShowHideListBt(false);
	}
	
	
	private void BTAllRulesClicked()
	{
		// Brings every toggle in line with the all-rules toggle. Each differing toggle is clicked
		// once, a deactivated one is flagged active only for that call, and its rule's m_IsActive
		// is set to the all-rules value.
		bool bDeactivated; 
		for (int i=0; i < m_LBtToggleRules.Count; i++)
		{
			if (m_LBtToggleRules[i].m_Toggle != m_BtAllRules.m_Toggle)
			{
				bDeactivated = !m_LBtToggleRules[i].m_Activated;
				if (bDeactivated)
				{
					m_LBtToggleRules[i].m_Activated = true;
				}

				m_LBtToggleRules[i].Clicked();
				m_LBtToggleRules[i].m_RuleToggled.m_IsActive = m_BtAllRules.m_Toggle;

				if (bDeactivated)
				{
					m_LBtToggleRules[i].m_Activated = false;
				}
			}
		}
	}
	
	
	private void ShowHideListBt(bool _value)
	{
		for (int i=0;i<m_LBtToggleRules.Count;++i)
		{
			m_LBtToggleRules[i].m_Visible = _value;
			// Visibility and activation always change together, so hidden toggles are also
			// inactive.
			m_LBtToggleRules[i].m_Activated = _value;
		}
		m_BtAllRules.m_Activated = _value;
		m_BtAllRules.m_Visible = _value;
	}
	
	
	private void UpdateBtRules()
	{
		if (m_Open)
		{
			ActionBlockInput.ForceBlockInput();
			
			if (MouseFingerAdv.InputButtonDown() &&
				!MouseFingerAdv.InputButtonDown(m_PanneauRect) && 
				!MouseFingerAdv.InputButtonDown(GetTrueRect()))
			{
				Clicked();
			}
			
			// The child toggles are updated here, and only while the panel is open.
			for (int i=0 ; i<m_LBtToggleRules.Count ; ++i)
			{
				m_LBtToggleRules[i].Update();
			}
			m_BtAllRules.Update();
		}
	}


	private void Clicked()
	{
		m_Open = !m_Open;
		
		if (m_Open)
		{
			m_Texture = m_OpenTxt;
			ShowHideListBt(true);
		}
		else
		{
			ShowHideListBt(false);
			m_Texture = m_CloseTxt;
			ActionBlockInput.ForceUnblockInput();

			// The list is rebuilt from scratch in toggle order and gets an entry for every toggle,
			// whatever its state.
			ScPlayEditor2.m_LvlPtoEdition.m_LRule.Clear();
			for (int i=0; i<m_LBtToggleRules.Count; ++i)
			{
				ScPlayEditor2.m_LvlPtoEdition.m_LRule.Add(m_LBtToggleRules[i].m_RuleToggled.GetRlInfo());
			}

		}
	}
	

	public override void Draw() 
	{
		base.Draw();
		
		if (m_Open)
		{
			// The panel is drawn first so the toggles appear over it.
			GUI.DrawTexture(m_PanneauRect,m_TxtPanneau);
			for (int i=0 ; i<m_LBtToggleRules.Count ; ++i)
			{
				m_LBtToggleRules[i].Draw();
			}
			m_BtAllRules.Draw();

		}
	}
}
