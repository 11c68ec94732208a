/*
 * Serves as the single entry point the game uses to report play, quit and per-level events,
 * turning each one into metric calls on one StatisticService. GetInstance lazily creates a
 * persistent GameObject that carries this component, builds a CompositeStatisticsService from the
 * tracking preferences, and then calls Init on it. NotifyLevelStart must run before the per-level
 * notifications, because each of those metrics is tagged with an id built from the stored level.
 * Result fields are scaled to integers before they are sent.
 */
using UnityEngine;

public class GamingStatsMgr : MonoBehaviour {
	private static GamingStatsMgr m_Instance;
	private MthLevelInst m_CurrentLevel;
	private StatisticService m_StatisticsService;
	
	private GamingStatsMgr() {}
	
	private static void Instantiate() {
		GameObject go = new GameObject("gamingStatsMgr");
		// The object survives scene loads, so the instance and any coroutine it hosts, such as the
		// local file flush timer, last for the whole session.
		Object.DontDestroyOnLoad(go);
		m_Instance = go.AddComponent("GamingStatsMgr") as GamingStatsMgr;
		// m_Instance is assigned before the service is built and initialised. This order matters
		// because LocalFileStatisticsService.Init calls GetInstance to start its coroutine, and
		// with m_Instance still null that call would run Instantiate again.
		m_Instance.m_StatisticsService = InstantiateStatisticsService();
		m_Instance.m_StatisticsService.Init();
	}
	
	private static StatisticService InstantiateStatisticsService() {
		CompositeStatisticsService css = new CompositeStatisticsService();
		// Both back ends, one, or neither may be added, depending on the two preferences. With
		// neither, the composite is empty and every notification is dropped.
		if (PrefMgr.LocalGameTrackingEnabled()) {
			css.AddStatisticsService(new LocalFileStatisticsService());
		}
		if (PrefMgr.GameTrackingEnabled()) {
			GAStatisticsService gass = new GAStatisticsService();
			css.AddStatisticsService(gass);
		}
		return css;
	}
	
	public static GamingStatsMgr GetInstance() {
		if (m_Instance == null) {
			Instantiate();
		}
		return m_Instance;
	}

	public void NotifyGamePlay() {
		m_StatisticsService.NotifyGamePlay();
		// The language is sent as an Option metric, and the version and device model go to their
		// own System groups, all marked unique.
		NotifySelectedOption("Language" + PrefMgr.GetCurrentLanguage());
		LogCustom("" + PrefMgr.GetFullDisplayVersionNumber(), "System.Version", true);
		LogCustom(SystemInfoUtil.GetDeviceModel(), "System.Device", true);
	}
	
	public void NotifyGameQuit() {
		// Logged before the service's quit notification, because back ends flush on quit and this
		// entry must already be queued to go out with that flush.
		NotifySelectedOption("Quit");
		
		m_StatisticsService.NotifyGameQuit();
	}
	
	public void NotifyLevelStart(MthLevelInst _Level) {
		// The stored level is what GetLevelId reads for every later level metric, until the next
		// call replaces it.
		m_CurrentLevel = _Level;
		LogLevelCounter("Start", true);
	}

	public void NotifyLevelHelp() {
		LogLevelHelpCounter("Help");
	}
	
	public void NotifyLevelReset(MthLevelResult _Result) {
		LogLevelCounter("Reset", true);
		LogLevelRange("ResetNbMoves", _Result.m_NbMove, true);
		// m_Time is multiplied by 1000 and truncated, so 2.5 gives 2500. The simplification
		// fraction is scaled by 100 the same way, so 0.756 gives 75.
		LogLevelRange("ResetTimeMillis", (int) (_Result.m_Time * 1000), true);
		LogLevelRange("ResetPercentSimplification", (int) (_Result.m_PercentSimplification * 100), true);
	}
	
	public void NotifySelectedOption(string _OptionName, bool unique) {
		LogCustom(_OptionName, "Option", unique);
	}
	
	public void NotifySelectedOption(string _OptionName) {
		NotifySelectedOption(_OptionName, true);
	}
	
	public void NotifyLevelQuit() {
		LogLevelCounter("Quit", true);
	}
	
	public void NotifyLevelUndo() {
		LogLevelCounter("Undo", true);
	}
	
	public void NotifyLevelEnd(MthLevelResult _Result) {
		LogLevelCounter("End", true);
		// End metrics go to the combined average-and-ranged channel, while the Reset metrics above
		// use the ranged channel only.
		LogLevelAverageAndRanged("NbMoves", _Result.m_NbMove, true);
		LogLevelAverageAndRanged("TimeMillis", (int) (_Result.m_Time * 1000), true);
		LogLevelAverageAndRanged("PercentSimplification", (int) (_Result.m_PercentSimplification * 100), true);
		LogLevelAverageAndRanged("NbStars", _Result.m_NbStar, true);
		// The two bonus counters are sent only when the result reports them.
		if (_Result.WasFullySimplified()) {
			LogLevelCounter("FullySimplified", true);
		}
		if (_Result.HadNoUselessMoves()) {
			LogLevelCounter("NoUselessMoves", true);
		}
	}

	private void LogLevelCounter(string _Action, bool unique) {
		LogLevelCounter(_Action, GetLevelId(), unique);
	}
	
	private void LogLevelHelpCounter(string _Action) {
		LogLevelCounter(_Action, GetLevelId(), true);
	}
		
	private void LogLevelRange(string _Action, int _Value, bool unique) {
		LogLevelRange(_Action, _Value, GetLevelId(), unique);
	}
	
	private void LogLevelAverageAndRanged(string _Action, int _Value, bool unique) {
		LogLevelAverageAndRanged(_Action, _Value, GetLevelId(), unique);
	}

	private string GetLevelId() {
		// Returns empty until NotifyLevelStart has stored a level. After that it joins the
		// selected loader key and the level's full name with a slash.
		if (m_CurrentLevel == null) {
			return string.Empty;
		}
		return PrefMgr.GetSelectedLevelDesignLoaderKey() + "/" + m_CurrentLevel.m_Pto.FullLevelName();
	}
	
	private void LogCustom(string _Name) {
		m_StatisticsService.NotifyCustomMetric(_Name);
	}
	
	private void LogCustom(string _Name, string _Group, bool unique) {
		m_StatisticsService.NotifyCustomMetric(_Name, _Group, unique);
	}
	
	private void LogLevelCounter(string _Name, string _LevelId, bool unique) {
		m_StatisticsService.NotifyLevelCounterMetric(_Name, _LevelId, unique);
	}

	private void LogLevelAverage(string _Name, int _Value, string _LevelId, bool unique) {
		m_StatisticsService.NotifyLevelAverageMetric(_Name, _LevelId, _Value, unique);
	}

	private void LogLevelAverageAndRanged(string _Name, int _Value, string _LevelId, bool unique) {
		m_StatisticsService.NotifyLevelAverageAndRangedMetric(_Name, _LevelId, _Value, unique);
	}

	private void LogLevelRange(string _Name, int _Value, string _LevelId, bool unique) {
		m_StatisticsService.NotifyLevelRangedMetric(_Name, _LevelId, _Value, unique);
	}

}
