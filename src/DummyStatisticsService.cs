/*
 * Acts as a StatisticService that sends nothing anywhere. Each notification is formatted into a
 * short text and passed to its logger at Debug level with a STATS: prefix, while Init and
 * NotifyGamePlay do nothing.
 */
using UnityEngine;

public class DummyStatisticsService : StatisticService {
	/// <summary>
	/// Created with Level.Error, so whether the Debug lines below appear depends on how this logger
	/// filters levels.
	/// </summary>
	protected Logger m_Logger = LogManager.getLogger(typeof(DummyStatisticsService), Level.Error);
	
	public DummyStatisticsService() {
	}
	
	public void Init() {
	}
	
	public void NotifyGamePlay() {
	}
	
	public void NotifyGameQuit() {
		Log("QuitGame");
	}
	
	public void NotifyCustomMetric(string _Metric) {
		Log(_Metric);
	}
	
	public void NotifyCustomMetric(string _Metric, string _Group, bool unique) {
		Log("{0} : {1}", _Group, _Metric);
	}

	public void NotifyLevelCounterMetric(string _Metric, string _LevelId, bool unique) {
		Log("{0} : {1}", _LevelId, _Metric);
	}
		
	public void NotifyLevelAverageMetric(string _Metric, string _LevelId, int _Value, bool unique) {
		Log("{0} : {1} = {2}", _LevelId, _Metric, _Value);
	}

	public void NotifyLevelRangedMetric(string _Metric, string _LevelId, int _Value, bool unique) {
		Log("{0} : {1} = {2}", _LevelId, _Metric, _Value);
	}

	public void NotifyLevelAverageAndRangedMetric(string _Metric, string _LevelId, int _Value, bool unique) {
		Log("{0} : {1} = {2}", _LevelId, _Metric, _Value);
	}
	
	/// <summary>
	/// Formats _Message with _Args first, then hands the result to Debug as a single argument. For
	/// example, group Option and metric Quit become STATS: Option : Quit. None of the methods here
	/// use the unique flag.
	/// </summary>
	private void Log(string _Message, params object[] _Args) {
		string message = string.Format(_Message, _Args);
		m_Logger.Debug("STATS: {0}", message);
	}
	
}
