/*
 * Animates a card through a looping squash-and-bounce sequence while an end-level fade runs
 * alongside it, with an optional radar and particle effect. StartAction records the card's
 * starting rectangle and works out the squashed position. It then starts the side effects and the
 * fade, and sets the step to 5 so the cycle opens with a wait. Each DoAction call first steps the
 * effects, then lets the current m_ActZoom finish before the switch starts the next zoom or wait,
 * cycling 5, 6, 0, 1, 2, 3, 4, 5 with no end of its own. DoAction returns false only after
 * EndAction clears m_DoAction.
 */
using UnityEngine;

public class ActionAnimX : ActionCardBase
{
	private Vector2 StartPosKey = new Vector2();
	private GameObject TheFond;

	private ActionBase m_ActZoom;
	private ActionFreeXEndLevel m_ActFade;

	bool m_DoAction = false;

	Vector2 m_ZoomEcrasement = new Vector2(1.2f, 0.75f);

	Vector2 m_PosEcrasement;
	Vector2 m_PosMontee;

	Rect R, RFond;

	private ActionParticleWizz m_ActionParticleWizz;
	private ActionRadar m_ActionRadar;

	private bool m_ActionRadarIsFinished = false;

	int m_Step;

	/// <summary>
	/// With _DoRadar false, m_ActionRadar stays null, and every radar step in SetCard, StartAction,
	/// DoAction, OnGUI and EndAction is skipped.
	/// </summary>
	public ActionAnimX( bool _DoRadar)
	{
		if(_DoRadar)
		{
			m_ActionRadar = new ActionRadar();
		}
		else
		{
			m_ActionRadar = null;
		}
	}

	bool m_UseParticleWizz = false;


	public override void SetCard(MthCardBase _Card)
	{
		m_Card = _Card;
		if ( m_ActionRadar != null )
		{
			m_ActionRadar.SetCardCenter(m_Card);
		}
	}
	public override void StartAction()
	{
		
		m_DoAction = true;

		TheFond = GameObject.Find("Fond");
		RFond = TheFond.guiTexture.pixelInset;

		StartPosKey.x = m_Card.m_WL2.x;
		StartPosKey.y = m_Card.m_WL2.y;

		

		// The squashed position moves x left by half the extra width and y down by the height that
		// is lost. For example, width 100 with zoom x 1.2 moves x left by 10, and height 80 with
		// zoom y 0.75 moves y down by 20.
		m_PosEcrasement = StartPosKey;
		m_PosEcrasement.x -= (m_ZoomEcrasement.x - 1f) * 0.5f * m_Card.m_WL2.width;
		m_PosEcrasement.y += (1f - m_ZoomEcrasement.y) * m_Card.m_WL2.height;

		// The particle, radar and box-disappear effects start only when a "ParticleCaisse" object
		// exists in the scene. The fade below starts in either case.
		GameObject ParticleCaisse = GameObject.Find("ParticleCaisse");
		if(ParticleCaisse != null)
		{
			Vector3 toWorldPos = m_Card.GetVisibleCardRect().center;
			if(m_UseParticleWizz)
			{
				m_ActionParticleWizz = new ActionParticleWizz(ParticleCaisse,1.5f,toWorldPos);
				m_ActionParticleWizz.StartAction();
			}
			if(m_ActionRadar != null)
			{
				m_ActionRadar.SetCenter(toWorldPos);
				m_ActionRadar.SetCardCenter(m_Card);
				m_ActionRadar.StartAction();
				m_ActionRadarIsFinished = false;
			}

			MthLevelInst.m_Instance.m_DrawX.FxBoxStartDisappear();
		}


		// Starting at step 5 makes the first phase an ActionWait before the first squash in step
		// 6.
		m_Step = 5;


		m_ActFade = new ActionFreeXEndLevel(m_Card);
		m_ActFade.StartAction();

	}

	public override bool DoAction()
	{
		if(!m_DoAction)
		{
			return false;
		}

		if( m_ActionParticleWizz != null && !m_ActionParticleWizz.DoAction())
		{
			m_ActionParticleWizz = null;
		}
		// The radar is stepped until it reports that it has finished.
		if( !m_ActionRadarIsFinished && m_ActionRadar != null )
		{
			m_ActionRadarIsFinished = !m_ActionRadar.DoAction();
		}
		m_ActFade.DoAction();
	
		// While the current zoom or wait is still running, DoAction returns here, so the switch
		// moves on only once it completes. m_ActZoom is null on the first call, so the switch runs
		// right away.
		if( m_ActZoom != null && m_ActZoom.DoAction())
		{
			return true;
		}
	





		switch (m_Step)
		{
			case 0:
			{
				// Steps 0 and 1 raise the card 20 and then 30 units above its start. Step 2 drops
				// it back, step 3 squashes it with a click sound and shifts the background, and
				// step 4 restores both.
				m_PosMontee = StartPosKey;
				m_PosMontee.y -= 20f;

				m_ActZoom = new ActionCardZoom(m_Card, m_PosMontee, Vector2.one * PrefMgr.m_CardZoomFactor, 0.16f);
				m_ActZoom.StartAction();

				m_Step = 1;
				break;
			}
		
			case 1:
			{
				m_PosMontee = StartPosKey;
				m_PosMontee.y -= 30f;

				m_ActZoom = new ActionCardZoom(m_Card, m_PosMontee, Vector2.one * PrefMgr.m_CardZoomFactor, 0.16f);
				m_ActZoom.StartAction();
				m_Step = 2;
				break;
			}
		
			case 2:
			{

				m_ActZoom = new ActionCardZoom(m_Card, StartPosKey, Vector2.one * PrefMgr.m_CardZoomFactor, 0.08f);
				m_ActZoom.StartAction();
				m_Step = 3;
                break;
			}
		case 3:
			{
				AudioClip SndClip = (AudioClip)Resources.Load("Sons/SndEff_A_ClickBox");
				GOMusicMgr.PlayClip2D(SndClip, 1);
				

				m_ActZoom = new ActionCardZoom(m_Card, m_PosEcrasement, m_ZoomEcrasement * PrefMgr.m_CardZoomFactor, 0.08f);
				m_ActZoom.StartAction();
				m_Step = 4;

				// R is copied from RFond, which StartAction captured, so step 4 can put back the
				// exact original inset after this 2-unit shift in y.
				R = RFond;
				R.y -= 2f;
				TheFond.guiTexture.pixelInset = R;
				break;

			}
			case 4:
			{
				m_ActZoom = new ActionCardZoom(m_Card, StartPosKey, Vector2.one * PrefMgr.m_CardZoomFactor, 0.08f);
				m_ActZoom.StartAction();
				m_Step = 5;

				TheFond.guiTexture.pixelInset = RFond;

				break;
			}
			case 5:
			{
				
				m_ActZoom = new ActionWait(2);
				m_ActZoom.StartAction();
					
				m_Step = 6;
					
				break;
			}
			case 6:
			{
				m_ActZoom = new ActionCardZoom(m_Card, m_PosEcrasement, m_ZoomEcrasement * PrefMgr.m_CardZoomFactor, 0.08f);
				m_ActZoom.StartAction();
				m_Step = 0;
				break;
			}
		}
		return true;
			
	}

	public override bool OnGUI()
	{
		// The radar is drawn only until it reports that it has finished. The fade is drawn
		// whenever it exists, which it no longer does after EndAction.
		if(m_ActionRadar != null && !m_ActionRadarIsFinished)
		{
			m_ActionRadar.OnGUI();
		}

		if (m_ActFade != null)
		{
			m_ActFade.OnGUI();
		}

		
		return true;
	}
	/// <summary>
	/// Ends the radar and particle sub-actions and drops the fade and zoom. It clears m_DoAction so
	/// the next DoAction returns false, and it nulls m_Card, so SetCard must be called again before
	/// this action is reused.
	/// </summary>
	public override void EndAction()
	{
		if(m_ActionParticleWizz != null)
		{
			m_ActionParticleWizz.EndAction();
		}
		m_Card = null;
		m_ActionRadarIsFinished = true;
		m_DoAction = false;
		if( m_ActionRadar != null )
		{
			m_ActionRadar.EndAction();
		}
		m_ActionRadar = null;
		m_ActFade = null;
		m_ActionParticleWizz = null;
		m_ActZoom = null;
	}
}
