/*
 * Drives the end-of-level victory screen, built from GUITextures in the MenuWin prefab. The
 * constructor instantiates the prefab and caches each star, medal, halo and button object, scaling
 * its inset to the screen. Open resets per-level state and, on side B, builds the equation to
 * show. The owning scene then calls ActivateHaloOpen, ActivateMenuDisplay and
 * ActivateDragonDisplay. OnGUI runs every frame and reveals each piece on a timeline measured in
 * multiples of m_Tempo from ActivateMenuDisplay. The enabled flag of each GUITexture doubles as
 * the record that its step has already happened.
 */
using UnityEngine;

// This Menu is shown after we win a level

public class MthMenuWin3 : MthMenuWinBase
{
	// Gui element
	GameObject m_MenuWinGao = null;
	GameObject m_Medal1 = null;
	GameObject m_Medal2 = null;
	GameObject m_Medal3 = null;

	GameObject m_VictoryHaloOpen = null;
	GameObject m_EtoileM1_1 = null;
	GameObject m_EtoileM2_1 = null;
	GameObject m_EtoileM2_2 = null;
	GameObject m_EtoileM3_1 = null;
	GameObject m_EtoileM3_2 = null;
	GameObject m_EtoileM3_3 = null;
	GameObject m_ButPlay = null;
	GameObject m_BetterThanBest = null;

	/// <summary>
	/// Final on-screen insets of the stars, kept so MoveStar can slide each star in from an offset
	/// and land it exactly here.
	/// </summary>
	Rect m_REtoileM1_1;
	Rect m_REtoileM2_1;
	Rect m_REtoileM2_2;
	Rect m_REtoileM3_1;
	Rect m_REtoileM3_2;
	Rect m_REtoileM3_3;

    AudioClip m_AudioVlan = null;
    AudioClip m_AudioVlan3 = null;
	
	float m_StartTime;
	/// <summary>
	/// Base time unit of the reveal timeline: stars at 1, 2 and 3 tempos, play button at 4, "better
	/// than best" at 5 and 5.5, so 0.2, 0.4, 0.6, 0.8, 1.0 and 1.1 seconds.
	/// </summary>
	float m_Tempo = 0.2f;

	/// <summary>
	/// Origin of the reveal timeline in OnGUI; set only by ActivateMenuDisplay.
	/// </summary>
	float m_StartMenuWinTime;

	float m_StartHaloOpenTime;
	float m_HaloOpenDuration = 0.25f;

	int m_Level;
	bool m_DoTransform = false;
	
	public bool m_DoMenuWinDisplay = false;
	public bool m_IsNewPowerUnlocked = false;
	bool m_IsActionAnimExplosionStarted = false;

	ActionAnimExplosion2 m_ActionAnimExplosion;
	ActionParallel m_ActionShowPlayButton;
	ActionParallel m_ActionShowBetterThanBest;
	MthCardLine m_ResultEqt;
	
	// *** Link to the script that owns the menu
	public ScPlayBase m_RootScene;
	// ***** End of Link ******
	
	public MthMenuWin3()
	{
		// Load all PNGs in a batch to avoid latency (may create memory issues)
		GameObject.Instantiate(Resources.Load("Prefab/MenuWin"));

		m_EtoileM1_1 = GameObject.Find("EtoileM1_1");
		// Screen-adapted rect is both applied now and stored as the star's resting position for
		// MoveStar.
		m_REtoileM1_1 = GUIUtil.AdaptToScreenR(m_EtoileM1_1.GetComponent<GUITexture>().pixelInset);
		m_EtoileM1_1.GetComponent<GUITexture>().pixelInset = m_REtoileM1_1;

		m_EtoileM2_1 = GameObject.Find("EtoileM2_1");
		m_REtoileM2_1 = GUIUtil.AdaptToScreenR(m_EtoileM2_1.GetComponent<GUITexture>().pixelInset);
		m_EtoileM2_1.GetComponent<GUITexture>().pixelInset = m_REtoileM2_1;

		m_EtoileM2_2 = GameObject.Find("EtoileM2_2");
		m_REtoileM2_2 = GUIUtil.AdaptToScreenR(m_EtoileM2_2.GetComponent<GUITexture>().pixelInset);
		m_EtoileM2_2.GetComponent<GUITexture>().pixelInset = m_REtoileM2_2;

		m_EtoileM3_1 = GameObject.Find("EtoileM3_1");
		m_REtoileM3_1 = GUIUtil.AdaptToScreenR(m_EtoileM3_1.GetComponent<GUITexture>().pixelInset);
		m_EtoileM3_1.GetComponent<GUITexture>().pixelInset = m_REtoileM3_1;

		m_EtoileM3_2 = GameObject.Find("EtoileM3_2");
		m_REtoileM3_2 = GUIUtil.AdaptToScreenR(m_EtoileM3_2.GetComponent<GUITexture>().pixelInset);
		m_EtoileM3_2.GetComponent<GUITexture>().pixelInset = m_REtoileM3_2;

		m_EtoileM3_3 = GameObject.Find("EtoileM3_3");
		m_REtoileM3_3 = GUIUtil.AdaptToScreenR(m_EtoileM3_3.GetComponent<GUITexture>().pixelInset);
		m_EtoileM3_3.GetComponent<GUITexture>().pixelInset = m_REtoileM3_3;

		m_ButPlay = GameObject.Find("ButPlay");
		m_ButPlay.GetComponent<GUITexture>().pixelInset = GUIUtil.AdaptToScreenR(m_ButPlay.GetComponent<GUITexture>().pixelInset);
		m_BetterThanBest =  GameObject.Find("BetterThanBest");
		m_BetterThanBest.GetComponent<GUITexture>().pixelInset = GUIUtil.AdaptToScreenR(m_BetterThanBest.GetComponent<GUITexture>().pixelInset);

		m_Medal1 = GameObject.Find("Medal1");
		m_Medal1.GetComponent<GUITexture>().pixelInset = GUIUtil.AdaptToScreenR(m_Medal1.GetComponent<GUITexture>().pixelInset);
		m_Medal2 = GameObject.Find("Medal2");
		m_Medal2.GetComponent<GUITexture>().pixelInset = GUIUtil.AdaptToScreenR(m_Medal2.GetComponent<GUITexture>().pixelInset);
		m_Medal3 = GameObject.Find("Medal3");
		m_Medal3.GetComponent<GUITexture>().pixelInset = GUIUtil.AdaptToScreenR(m_Medal3.GetComponent<GUITexture>().pixelInset);

		m_VictoryHaloOpen = GameObject.Find("VictoryHaloOpen");
		m_VictoryHaloOpen.GetComponent<GUITexture>().pixelInset = GUIUtil.AdaptToScreenR(m_VictoryHaloOpen.GetComponent<GUITexture>().pixelInset);

		m_AudioVlan = (AudioClip) Resources.Load("Sons/SndEff_A_SnapDetected_star_sound");
        m_AudioVlan3 = (AudioClip)Resources.Load("Sons/SndEff_A_3rd_star_sound");
		m_ActionAnimExplosion = new ActionAnimExplosion2();
	}
	
	/// <summary>
	/// Chains to the parameterless constructor so the prefab is loaded first; m_RootScene must be
	/// set before Open, which reads the scene's level data.
	/// </summary>
	public MthMenuWin3(ScPlayBase _ScRoot) : this()
	{
		m_RootScene = _ScRoot;
	}

	override public bool IsButtonPlayerEnabled()
	{
		return m_ButPlay.GetComponent<GUITexture>().enabled;
	}

	override public void Open(int _Level, bool _DoTransform)
	{
		// Textures are hidden and the clock restarted so a reopened menu replays its whole
		// sequence; clearing m_ActionShowPlayButton makes OnGUI rebuild the button animation.
		MthCardFunc_Bracket.GetInstance().Start ();
		HideMenuWinTextures();
		m_StartTime = Time.time;

		m_ActionShowPlayButton = null;

		m_DoMenuWinDisplay = false;
		if(m_RootScene.m_LvlInstance.m_Pto.m_NewPowerKey != string.Empty)
		{
			m_IsNewPowerUnlocked = true;
		}
		
		m_Level = _Level;
		m_DoTransform = _DoTransform;
		m_IsActionAnimExplosionStarted = false;

		// Side B shows equations instead of the explosion animation, so m_ResultEqt must be ready
		// before ActivateDragonDisplay lets OnGUI draw it.
		if( ScIntro.IsSideB() )
		{
			MthLevelPto lvlPto = ScPlayBase.m_CurrentScene.m_LvlInstance.m_Pto;
			// With fewer than two stars the player's line is replaced by "x = best solution": a
			// clone of the level's best solution on the right, a transparent "x" card on the left,
			// each side re-parented to the new line.
			if( m_RootScene.m_LvlResult.m_NbStar < 2 )
			{
				string strEquation = lvlPto.m_BestSolution.Print();
				strEquation = strEquation.Substring(1, strEquation.Length-2);

				m_ResultEqt = new MthCardLine();
				m_ResultEqt.m_RightSide = (MthCardGroupBase)lvlPto.m_BestSolution.Clone();
				m_ResultEqt.m_RightSide.m_Parent = m_ResultEqt;
				
				m_ResultEqt.m_LeftSide = new MthCardGroupAdd();
				((MthCardGroupAdd)m_ResultEqt.m_LeftSide).Add(new MthCardEltStr("x", MthCardPto.CardType.Transparent));
				m_ResultEqt.m_LeftSide.m_Parent = m_ResultEqt;

				m_ResultEqt.ComputeEqtPosZoom(Vector2.one, Vector2.zero);
				DplMgr.m_Inst.InlineProcess(m_ResultEqt, true);
			}
			else
			{
				MthLevelInst lvlInst = ScPlayBase.m_CurrentScene.m_LvlInstance;
				// Two or more stars: the player's own equation line is cloned and shown as the
				// result.
				m_ResultEqt = (MthCardLine)lvlInst.GetEqtLine().Clone();
			}
		}
	}
	
	override public void Close()
	{
		// A null star object means the prefab objects were never found, so there is nothing to
		// hide.
		if(m_EtoileM1_1 == null)
		{
			return;
		}

		HideMenuWinTextures();
		if(m_IsNewPowerUnlocked)
		{
			MthDecorAvatar.GetInstance().HideText();
		}

		m_IsNewPowerUnlocked = false;
		m_DoMenuWinDisplay = false;
	}

	void HideMenuWinTextures()
	{
		m_EtoileM1_1.GetComponent<GUITexture>().enabled = false;
		m_EtoileM2_1.GetComponent<GUITexture>().enabled = false;
		m_EtoileM2_2.GetComponent<GUITexture>().enabled = false;
		m_EtoileM3_1.GetComponent<GUITexture>().enabled = false;
		m_EtoileM3_2.GetComponent<GUITexture>().enabled = false;
		m_EtoileM3_3.GetComponent<GUITexture>().enabled = false;
		
		m_ButPlay.GetComponent<GUITexture>().enabled = false;
		m_BetterThanBest.GetComponent<GUITexture>().enabled = false;

		m_Medal1.GetComponent<GUITexture>().enabled = false;
		m_Medal2.GetComponent<GUITexture>().enabled = false;
		m_Medal3.GetComponent<GUITexture>().enabled = false;
		
		m_VictoryHaloOpen.GetComponent<GUITexture>().enabled = false;
	}

	override public bool HasFinished()
	{
		// Finishes 0.2 seconds after Open, independent of the star reveal timeline.
		float timeSinceStart = Time.time - m_StartTime;
		float allT = m_Tempo;
		return (timeSinceStart > allT);
	}

	/// <summary>
	/// DT2 is the star's progress, 0 at appearance and 1 on landing. The star is drawn offset by
	/// (1-DT2)*200 in x and -(1-DT2)*600 in y; at DT2 0.5 it is 100 right and 300 below its final
	/// inset. At 1 or more it snaps to finalRect.
	/// </summary>
	public void MoveStar(float DT2, GUITexture theguitexture, Rect finalRect)
	{
		if( DT2 >= 1.0f )
		{
			theguitexture.pixelInset = finalRect;
		}
		else
		{
			Rect theRect = theguitexture.pixelInset;
			theRect.x = finalRect.x + (1.0f - DT2)*200.0f;
			theRect.y = finalRect.y - (1.0f - DT2)*600.0f;
			theguitexture.pixelInset = theRect;
		}
	}

	public void ActivateHaloOpen()
	{
		// Returning when already enabled keeps the fade from restarting if this is called again.
		if(m_VictoryHaloOpen.GetComponent<GUITexture>().enabled)
		{
			return;
		}

		m_StartHaloOpenTime = Time.time;
		m_VictoryHaloOpen.GetComponent<GUITexture>().enabled = true;
		Color theColor = m_VictoryHaloOpen.GetComponent<GUITexture>().color;
		// Alpha starts at zero so the halo fades in from invisible under OnGUI.
		theColor.a = 0.0f;
		m_VictoryHaloOpen.GetComponent<GUITexture>().color = theColor;
	}

	public void ActivateMenuDisplay()
	{
		m_StartMenuWinTime = Time.time;
		m_DoMenuWinDisplay = true;

		// Both star options off gives the one-star medal, Yum only gives the two-star medal, and
		// every other combination gives the three-star medal. OnGUI uses the same test to pick
		// which stars to animate.
		if( !MthLevelInst.m_Instance.m_Pto.m_ShowStarYum &&
		    !MthLevelInst.m_Instance.m_Pto.m_ShowStarNbCoup)
		{
			m_Medal1.GetComponent<GUITexture>().enabled = true;
		}
		else if( MthLevelInst.m_Instance.m_Pto.m_ShowStarYum &&
		        !MthLevelInst.m_Instance.m_Pto.m_ShowStarNbCoup)
		{
			m_Medal2.GetComponent<GUITexture>().enabled = true;
		}
		else
		{
			m_Medal3.GetComponent<GUITexture>().enabled = true;
		}
	}

	public void ActivateDragonDisplay()
	{
		if(ScIntro.IsSideA())
		{
			// The explosion animation only plays on side A, but the flag is set on both sides, and
			// side B uses it to draw the equations.
			m_ActionAnimExplosion.StartAction(m_Level, m_DoTransform);
		}
		m_IsActionAnimExplosionStarted = true;
	}

	override public void OnGUI()
	{
		// Draw Halo Open
		if(m_VictoryHaloOpen.GetComponent<GUITexture>().enabled && Time.time - m_StartHaloOpenTime <= m_HaloOpenDuration)
		{
			// Alpha ramps linearly from 0 to 0.5 over m_HaloOpenDuration; at 0.125 s it is 0.25.
			// After the window it is no longer written, so it keeps its last value.
			float alpha = ((Time.time - m_StartHaloOpenTime) / m_HaloOpenDuration)*0.5f;
			Color theColor = m_VictoryHaloOpen.GetComponent<GUITexture>().color;
			theColor.a = alpha;
			m_VictoryHaloOpen.GetComponent<GUITexture>().color = theColor;
		}

		if(m_IsActionAnimExplosionStarted)
		{
			if(ScIntro.IsSideA())
			{
				m_ActionAnimExplosion.OnGUI();
			}
			else
			{
				Color prevColor = GUI.color;
				MthLevelPto lvlPto = ScPlayBase.m_CurrentScene.m_LvlInstance.m_Pto;
				// Equations are drawn in black; the previous GUI color is restored after both
				// lines.
				GUI.color = Color.black;

				MthCardLineList.m_ShowEqual = true;
				// Original equation
				lvlPto.m_EqtLine.ComputeEqtPosZoom(Vector2.one, Vector2.zero);
				DplMgr.m_Inst.InlineProcess(lvlPto.m_EqtLine, true);
				// Original equation is fitted into the top band, the result into a band below it,
				// both 1024 wide.
				Rect theRect = new Rect(0, 40, 1024, 200);
				DplMgr.PlaceEqtInRect(lvlPto.m_EqtLine, theRect);
				lvlPto.m_EqtLine.DrawLine();

				// Simplification
				m_ResultEqt.ComputeEqtPosZoom(Vector2.one, Vector2.zero);
				DplMgr.m_Inst.InlineProcess(m_ResultEqt, true);
				theRect = new Rect(0, 250, 1024, 200);
				DplMgr.PlaceEqtInRect(m_ResultEqt, theRect);
				m_ResultEqt.DrawLine();

				GUI.color = prevColor;
			}
		}

		// Nothing below runs until ActivateMenuDisplay has set the timeline origin.
		if(!m_DoMenuWinDisplay)
		{
			return;
		}

		float timeSinceStart = Time.time - m_StartMenuWinTime;

		if(m_EtoileM1_1 == null)
		{
			return;
		}
		MthLevelResult lvlResult = m_RootScene.m_LvlResult; 
		if( !MthLevelInst.m_Instance.m_Pto.m_ShowStarYum &&
		    !MthLevelInst.m_Instance.m_Pto.m_ShowStarNbCoup)
		{
			// Star k appears once k tempos have passed and only if the result earned at least k
			// stars. The enabled check stops the sound replaying on later frames.
			if( timeSinceStart > m_Tempo && 
			   !m_EtoileM1_1.GetComponent<GUITexture>().enabled && 
			   lvlResult.m_NbStar >= 1 )
			{
				m_EtoileM1_1.GetComponent<GUITexture>().enabled = true;
				GOMusicMgr.PlayClip2D(m_AudioVlan, 1.0f);
			}

			if( m_EtoileM1_1.GetComponent<GUITexture>().enabled )
			{
				// Progress (t - tempo)/tempo lands the star one tempo after it appears: with tempo
				// 0.2, it appears at 0.2 s and lands at 0.4 s.
				MoveStar( (timeSinceStart - m_Tempo)/m_Tempo, m_EtoileM1_1.GetComponent<GUITexture>(), m_REtoileM1_1 );
			}
		}
		else if( MthLevelInst.m_Instance.m_Pto.m_ShowStarYum &&
		        !MthLevelInst.m_Instance.m_Pto.m_ShowStarNbCoup)
		{
			if( timeSinceStart > m_Tempo && 
			   !m_EtoileM2_1.GetComponent<GUITexture>().enabled && 
			   lvlResult.m_NbStar >= 1 )
			{
				m_EtoileM2_1.GetComponent<GUITexture>().enabled = true;
				GOMusicMgr.PlayClip2D(m_AudioVlan, 1.0f);
			}

			if( m_EtoileM2_1.GetComponent<GUITexture>().enabled )
			{
				MoveStar( (timeSinceStart - m_Tempo)/m_Tempo, m_EtoileM2_1.GetComponent<GUITexture>(), m_REtoileM2_1 );
			}


			if( timeSinceStart > m_Tempo*2.0f && 
			   !m_EtoileM2_2.GetComponent<GUITexture>().enabled && 
			   lvlResult.m_NbStar >= 2 )
			{
				m_EtoileM2_2.GetComponent<GUITexture>().enabled = true;
				GOMusicMgr.PlayClip2D(m_AudioVlan, 1.0f);
			}

			if( m_EtoileM2_2.GetComponent<GUITexture>().enabled )
			{
				MoveStar( (timeSinceStart - m_Tempo*2.0f)/m_Tempo, m_EtoileM2_2.GetComponent<GUITexture>(), m_REtoileM2_2 );
			}
		}
		else
		{
			if( timeSinceStart > m_Tempo && 
			   !m_EtoileM3_1.GetComponent<GUITexture>().enabled && 
			   lvlResult.m_NbStar >= 1 )
			{
				m_EtoileM3_1.GetComponent<GUITexture>().enabled = true;
				GOMusicMgr.PlayClip2D(m_AudioVlan, 1.0f);
			}

			if( m_EtoileM3_1.GetComponent<GUITexture>().enabled )
			{
				MoveStar( (timeSinceStart - m_Tempo)/m_Tempo, m_EtoileM3_1.GetComponent<GUITexture>(), m_REtoileM3_1 );
			}

			if( timeSinceStart > m_Tempo*2.0f && 
			   !m_EtoileM3_2.GetComponent<GUITexture>().enabled && 
			   lvlResult.m_NbStar >= 2 )
			{
				m_EtoileM3_2.GetComponent<GUITexture>().enabled = true;
				GOMusicMgr.PlayClip2D(m_AudioVlan, 1.0f);
			}

			if( m_EtoileM3_2.GetComponent<GUITexture>().enabled )
			{
				MoveStar( (timeSinceStart - m_Tempo*2.0f)/m_Tempo, m_EtoileM3_2.GetComponent<GUITexture>(), m_REtoileM3_2 );
			}

			if( timeSinceStart > m_Tempo*3.0f && 
			   !m_EtoileM3_3.GetComponent<GUITexture>().enabled && 
			   lvlResult.m_NbStar >= 3 )
			{
				// The third star plays its own clip instead of m_AudioVlan.
				m_EtoileM3_3.GetComponent<GUITexture>().enabled = true;
				GOMusicMgr.PlayClip2D(m_AudioVlan3, 1.0f);
			}

			if( m_EtoileM3_3.GetComponent<GUITexture>().enabled )
			{
				MoveStar( (timeSinceStart - m_Tempo*3.0f)/m_Tempo, m_EtoileM3_3.GetComponent<GUITexture>(), m_REtoileM3_3 );
			}
		}

		// Show Better than best ...
		if(lvlResult.m_NbStar >= 3 && lvlResult.BetterThanBestSolution())
		{
			if( timeSinceStart > m_Tempo * 5.0f)
			{
				// Built once on the first frame past five tempos, then ticked each frame. The
				// badge starts at twice its fitted zoom and eases to the fitted zoom, for example
				// 4 then 2 for a 200-pixel rect over a 100-pixel texture.
				if(m_ActionShowBetterThanBest == null)
				{
					Rect finalRect = m_BetterThanBest.GetComponent<GUITexture>().GetScreenRect();

					m_ActionShowBetterThanBest = new ActionParallel();
					ActionSerie actionSerie = new ActionSerie();
					ActionShowTexture actionButtonPlay = new ActionShowTexture(finalRect.center, 
					                                                           Vector2.one, 
					                                                           m_BetterThanBest.GetComponent<GUITexture>().texture as Texture2D, float.PositiveInfinity);
					
					actionButtonPlay.m_DoAdaptToScreen = false;
					actionButtonPlay.m_LPosTarget.Clear();
					float zoom = 2.0f;
					Texture2D theTex = (Texture2D)m_BetterThanBest.GetComponent<GUITexture>().texture ;
					Vector2 finalZoom = new Vector2(finalRect.width / theTex.width, finalRect.height / theTex.height);
					Vector2 finalPos = new Vector2(finalRect.x, finalRect.y);
					actionButtonPlay.m_LPosTarget.Add(new PosTarget(finalPos, finalZoom*zoom, 0.0f, 1.0f, 0.0f));
					actionButtonPlay.m_LPosTarget.Add(new PosTarget(finalPos, finalZoom, 0.1f, 1.0f, 0.0f ));
					
					actionSerie.AddAction(actionButtonPlay);
					m_ActionShowBetterThanBest.AddAction(actionSerie);
					m_ActionShowBetterThanBest.StartAction();
				}
				m_ActionShowBetterThanBest.OnGUI();
				m_ActionShowBetterThanBest.DoAction();
			}
			if( timeSinceStart > m_Tempo * 5.5f)
			{
				Color theC = GUI.color;
				GUI.color = new Color(0.117f, 0.301f, 0.341f);
				
				GUISkin prevUISkin = GUI.skin;
				GUI.skin.font = FontMgr.GetFont(FontMgr.Type.Tuto, 2).font;
				
				//Set the label text
				string theLabelText = TextMgr.Get("Win.BetterThanPossible");
				
				
				//Get title height and width
				Vector2 theLabelSize = GUIUtil.MeasureString(theLabelText);  
				
				Rect finalRect = m_BetterThanBest.GetComponent<GUITexture>().GetScreenRect();
				// Label is shifted left by a third of its width from the badge centre, not half,
				// and vertically centred.
				Rect labelRect =  new Rect(finalRect.center.x - theLabelSize.x / 3.0f, 
				                           finalRect.center.y - theLabelSize.y / 2.0f,
				                           theLabelSize.x, theLabelSize.y);
				// The matrix is rotated by -10 degrees for the label and rotated back by +10 so
				// later GUI calls are not tilted.
				GUIUtility.RotateAroundPivot (-10, labelRect.center);
				GUI.Label(labelRect, theLabelText);
				GUIUtility.RotateAroundPivot (10, labelRect.center);
				GUI.color = theC;
				GUI.skin = prevUISkin;
			}
		}

		// Show play button after a few seconds
		if( timeSinceStart > m_Tempo * 4.0f)
		{
			if(m_ActionShowPlayButton == null)
			{
				// GetScreenRect measures y from the bottom while GUI drawing measures from the
				// top, so y is flipped. With a 768-high screen, y 100 and height 80, it becomes
				// 588.
				m_RButtonPlayNext = m_ButPlay.GetComponent<GUITexture>().GetScreenRect();
				m_RButtonPlayNext.y = Screen.height - m_RButtonPlayNext.y - m_RButtonPlayNext.height;
				
				m_ActionShowPlayButton = new ActionParallel();
				ActionSerie actionSerie = new ActionSerie();
				// The button is shown as an animated texture first; the real GUITexture stays
				// disabled until the series ends.
				ActionShowTexture actionButtonPlay = new ActionShowTexture(m_RButtonPlayNext.center, 
				                                                           Vector2.one, 
				                                                           m_ButPlay.GetComponent<GUITexture>().texture as Texture2D,
				                                                           0.15f);

				actionButtonPlay.m_DoAdaptToScreen = false;
				actionButtonPlay.m_LPosTarget.Clear();
				float zoom = 2.0f;
				Texture2D theTex = (Texture2D)m_ButPlay.GetComponent<GUITexture>().texture ;
				Vector2 finalZoom = new Vector2(m_RButtonPlayNext.width / theTex.width, m_RButtonPlayNext.height / theTex.height);
				Vector2 finalPos = new Vector2(m_RButtonPlayNext.x, m_RButtonPlayNext.y);
				actionButtonPlay.m_LPosTarget.Add(new PosTarget(finalPos, finalZoom*zoom, 0.0f, 1.0f, 0.0f));
				actionButtonPlay.m_LPosTarget.Add(new PosTarget(finalPos, finalZoom, 0.15f, 1.0f, 0.0f ));

				actionSerie.AddAction(actionButtonPlay);
				
				// Add an empty action to enable the button (after the show)
				ActionDelegate actionEnableButton = new ActionDelegate();
				// Runs after the show action in the series, so IsButtonPlayerEnabled reports true
				// only once the animation is over.
				actionEnableButton.DoActionEvent += delegate()
				{
					m_ButPlay.GetComponent<GUITexture>().enabled = true;
					return true;
				};
				actionSerie.AddAction(actionEnableButton);

				m_ActionShowPlayButton.AddAction(actionSerie);

				m_ActionShowPlayButton.StartAction();
			}
			m_ActionShowPlayButton.OnGUI();
			m_ActionShowPlayButton.DoAction();
		}

		// The Yum label is drawn only with the two- or three-star medal.
		if( m_Medal2.GetComponent<GUITexture>().enabled || 
		    m_Medal3.GetComponent<GUITexture>().enabled)
		{
			Color theC = GUI.color;
			GUI.color = new Color(0.117f, 0.301f, 0.341f);
			
			float anSize = 80.0f;
			float anSizeY = 75.0f;
			
			// Box is placed in iPad reference coordinates, centred horizontally and 275 up from
			// the bottom; the Yum-only layout moves it 55 to the right. AdaptToScreenR then scales
			// it to the real screen.
			Vector2 anOffset = new Vector2(0, -275);
			if( MthLevelInst.m_Instance.m_Pto.m_ShowStarYum &&
			    !MthLevelInst.m_Instance.m_Pto.m_ShowStarNbCoup)
			{
				anOffset = new Vector2(55, -275);
			}
			Rect anIpadRect = new Rect(GUIUtil.IpadScreen.x / 2 - anSize / 2 + anOffset.x, 
			                           GUIUtil.IpadScreen.y - anSizeY / 2 + anOffset.y,
			                           anSize, anSizeY);
			
			FontMgr.GUILabelCenteredInRect( GUIUtil.AdaptToScreenR(anIpadRect) , 
			                               "Play.Yum" ,
			                               FontMgr.Type.Title, 3, true);
			GUI.color = theC;
		}
	}
	
	override public void OnDestroy()
	{
		// Mirrors Close: the avatar text shown for a new power is hidden, and the explosion action
		// is ended.
		if(m_IsNewPowerUnlocked)
		{
			MthDecorAvatar.GetInstance().HideText();
		}

		m_ActionAnimExplosion.EndAction();
	}
}
