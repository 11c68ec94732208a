/*
 * Plays a cutscene in which every X card on both sides of the equation line turns into its inner
 * structure. StartAction queues these steps in a series: appear, a 2 second wait, the avatar's
 * speech, a 1.5 second wait, all card transformations in parallel, then disappear. DoAction and
 * OnGUI drive and draw that series until it reports it is done.
 */
using UnityEngine;
using System.Collections.Generic;

// X transformation from their cartoon lipsticks into their true inner structure.
public class MthTutoXTransformation : MthTutoBase {
    public bool m_DoAction;
	public ActionParallel m_ActParaXT;
	public ActionSerie m_ActSerie;

	private ActionCineStartAppear		m_ActCineAppear;
	private ActionCineStartDisappear	m_ActCineDisappear;
	private ActionAvatarSpeak 			m_ActSpeak;


	public override void StartAction()
	{
		m_Type = Type.InGameInfo;
		m_ActCineAppear = new ActionCineStartAppear(true);
		m_ActCineDisappear = new ActionCineStartDisappear(true);
		m_ActSpeak = new ActionAvatarSpeak("Tuto2.TransformX", 4.0f, 0, Screen.height - 180, 4, false);
		m_ActSerie = new ActionSerie();
		m_ActParaXT = new ActionParallel();


		List<MthCardBase> xList = new List<MthCardBase>();
		// Both sides add into the same list, so the parallel action covers X cards on either side.
		MthLevelInst.m_Instance.GetEqtLine().m_LeftSide.CountCard(xList, VfFunc.X_CARD);
		MthLevelInst.m_Instance.GetEqtLine().m_RightSide.CountCard(xList, VfFunc.X_CARD);

		m_ActSerie.AddAction(m_ActCineAppear);
		m_ActSerie.AddAction(new ActionWait(2.0f));

		for (int i = 0; i < xList.Count; i++) {
			m_ActParaXT.AddAction(new ActionXTransformation(xList[i], 1f, Resources.Load("Images/CartesT/XPos_t") as Texture2D));
		}

		// With no X cards the series is never started and the tutorial ends on the first DoAction.
		if (xList.Count > 0) {
			m_DoAction = true;
			m_ActSerie.AddAction(m_ActSpeak);
			m_ActSerie.AddAction(new ActionWait(1.5f));
			m_ActSerie.AddAction(m_ActParaXT);
			m_ActSerie.AddAction(m_ActCineDisappear);
			
			m_ActSerie.StartAction();
		}
		else {
			m_DoAction = false;
		}
	}
	public override bool DoAction()
	{
		if (!m_DoAction)
		{
			EndAction();
			return false;
		}

		// The frame on which the series finishes still returns true; false is only returned on the
		// following call, after EndAction.
		if (!m_ActSerie.DoAction())
			m_DoAction = false;

		return true;
	}

	public override void EndAction()
	{

	}
	public override bool OnGUI()
	{
		if (!m_DoAction) {
			return false;
		}

		m_ActSerie.OnGUI();

		return true;
	}
}
