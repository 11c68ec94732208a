/*
 * Pulses a padlock image over a dragon's lock rectangle for a short time. StartAction raises the
 * flag with a limit of 1 on a slowed clock. DoAction rescales the rectangle along a sine, and
 * OnGUI draws it until the flag drops.
 */
using UnityEngine;
public class ActionShowLevelLock : ActionBase
{
	public bool m_DoAction = false;

	public float m_StartTime = 0f;

	public float m_Timer = 2f;

    public Rect m_RctCadenas = new Rect(0f, 0f, 0f, 0f);

    public ScMenuLevel2.OneDragon m_Dragon = null;



    // Ctor
    public ActionShowLevelLock(ScMenuLevel2.OneDragon _dragon)
		:base()
	{
        m_Dragon = _dragon;
        m_RctCadenas = _dragon.RLock;
    }
   
	public override void StartAction()
	{
		m_StartTime = 0f;
        m_DoAction = true;
		// Replaces the field's initial 2, so the pulse length is set here.
		m_Timer = 1f;
	}


	public override bool DoAction()
	{
        if (m_DoAction == false)
        {
            EndAction();  
            return false;
        }

		// The clock runs at a fifth of real time, so the limit of 1 lasts about 5 seconds.
		m_StartTime += Time.deltaTime / 5f;
        // The zoom factor 0.5 + 0.5·sin swings between 0 and 1.
        m_RctCadenas = GeometryUtil.ZoomRect(m_Dragon.RLock, (0.5f + Mathf.Sin(m_StartTime * 35f) * 0.5f));
		if (m_StartTime > m_Timer)
		{
			m_DoAction = false;
        }

        return true;
    }

	public override void EndAction()
	{}

	override public bool OnGUI()
	{

        if (m_DoAction == false)
        {
            EndAction();  
			return false;
		}

        // The padlock texture is loaded through Resources on every GUI pass.
        GUI.DrawTexture(m_RctCadenas, Resources.Load("Images/Fx/cadenas") as Texture2D);

		return true;
	}
}
