/// <summary>
/// Each instance adds one to a shared static counter when it is constructed and removes one on its
/// single DoAction call, so input counts as blocked from creation until that action runs. DoAction
/// always returns false, so the action finishes in one step. When the counter goes below zero, an
/// error is logged and the counter is set back to zero. Each change is reported to DebugMgr under
/// the instance's numbered name. The static Force methods set the counter to 0 or 1 without
/// notifying anyone.
/// </summary>
public class ActionBlockInput : ActionBase
{
	private static Logger m_Logger = LogManager.getLogger(typeof(ActionBlockInput), Level.Error);

	// Number of active actions, do not change blockinput when eq
	private static int m_ActiveBlockInputCount = 0;

	private static int m_DebugNextID = 1;

	public readonly bool m_DoBlock = false;
	private readonly int m_DebugID;
	private readonly string m_Name;


	public ActionBlockInput(string _Name)
	{
		m_DebugID = m_DebugNextID++;
		m_Name = _Name + "-" + m_DebugID;
		m_ActiveBlockInputCount++;
		NotifyBlockInput();
		m_Logger.Debug("ActionBlockInput create {0}: {1}", m_DebugID, m_ActiveBlockInputCount);
		m_DoBlock = false;
	}

	public override bool DoAction()
	{
		m_Logger.Debug("ActionBlockInput DoAction Start {0}: {1} Block? {2}", m_DebugID, m_ActiveBlockInputCount, m_DoBlock);
		// Not in te end, because block related to by card creation
		if (m_DoBlock)
		{
			m_ActiveBlockInputCount++;
			NotifyBlockInput();
		}
		else
		{
			m_ActiveBlockInputCount--;
			NotifyBlockInput();
			if (m_ActiveBlockInputCount < 0)
			{
				m_Logger.Error("Invalid BlockInput count = {0}", m_ActiveBlockInputCount);
			}
			m_ActiveBlockInputCount = UnityEngine.Mathf.Max(m_ActiveBlockInputCount, 0);

		}
		return false;
	}

	private void NotifyBlockInput()
	{
		DebugMgr.NotifyBlockInput(IsBlockedInput(), m_Name);
	}

	public static bool IsBlockedInput()
	{
		return m_ActiveBlockInputCount > 0;
	}

	public static bool IsUnblockedInput()
	{
		return m_ActiveBlockInputCount == 0;
	}

	public static void ForceUnblockInput()
	{
		if (m_ActiveBlockInputCount != 0)
		{
			m_ActiveBlockInputCount = 0;
		}
	}

	public static void ForceBlockInput()
	{
		if (m_ActiveBlockInputCount == 0)
		{
			m_ActiveBlockInputCount = 1;
		}
	}
}
