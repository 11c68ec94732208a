using UnityEngine;

/// <summary>
/// Base for tutorial steps driven through an ActionParallel, with step counter and timing helpers.
/// </summary>
public class MthTutoBase : ActionBase {
	public enum Type
	{
		GameRule = 0,		// The Add/Remove rules, the rules according to the current type of equation. (c.f Does the 1st movement require -x or +2? Etc... )
		Movement = 1,		// Basic teaching about the examples of movement.
		InGameInfo = 2,		// Basic info that will happen regardless of the level. (c.f. You can undo, etc.)
	}

	public ActionParallel m_ActionParallel;
	public float m_StartTime;
	public float m_StartStepTime;
	public int m_Step;
	public Vector2 m_Center;		// Reference point.
	public bool m_IsFinished;
	public Type m_Type = Type.Movement;
	/// <summary>
	/// Finished is set after this many seconds, but DoAction still returns true while the parallel
	/// action runs.
	/// </summary>
	public float m_TimeEnd = 5;		// If the tutorial is still not ended after that time, consider it finished.
	public float m_TimeLength = 15;
	public string m_FondName = "";

	public MthTutoBase() {
		// Center of the reference iPad screen raised by 100 units.
		m_Center = new Vector2(GUIUtil.IpadScreen.x / 2, GUIUtil.IpadScreen.y / 2 - 100);
	}
	
	protected bool m_IsEnabled = true;
	
	public virtual void SetEnabled(bool _Enabled) {
		m_IsEnabled = _Enabled;
	}
	
	public override void StartAction() {
		m_StartTime = m_StartStepTime = Time.time;
		m_Step = 0;
		m_IsFinished = false;
	}

	/// <summary>
	/// Returns false with no action set; when the parallel action ends it is dropped and the
	/// tutorial is marked finished.
	/// </summary>
	public override bool DoAction() {
		if (m_ActionParallel == null) {
			return false;
		}
		if (!m_ActionParallel.DoAction()) {
			m_ActionParallel = null;
			m_IsFinished = true;
			return false;
		}
		if ((Time.time - m_StartTime) > m_TimeEnd) {
			m_IsFinished = true;
		}
		return true;
	}

	public override bool OnGUI() {
		if (m_ActionParallel == null) {
			return false;
		}
		return m_ActionParallel.OnGUI();
	}

	/// <summary>
	/// Also used by DoUndo, so undo ends the tutorial unless a subclass overrides it.
	/// </summary>
	public override void EndAction() {
		m_ActionParallel = null;
		m_IsFinished = true;
	}

	public virtual void DoUndo() {
		EndAction();
	}
	
	public virtual bool HasHint() {
		return false;
	}
	public virtual void DoHint() {
	}

	public bool IsFinished() {
		return m_IsFinished;
	}
	
	/// <summary>
	/// Each step change restarts the step clock read by TimeInStep.
	/// </summary>
	public void NextStep() {
		m_Step++;
		m_StartStepTime = Time.time;
	}
	
	public void GoToStep(int which) {
		m_Step = which;
		m_StartStepTime = Time.time;
	}
	
	public float TimeInStep() {
		return Time.time - m_StartStepTime;
	}
	
	public virtual bool DrawBackground() {
		return true;
	}
}
