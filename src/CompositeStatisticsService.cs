/*
 * Broadcasts each statistics call to a list of child StatisticService objects, so a caller such as
 * GamingStatsMgr talks to one service while several back ends record the same event. Children are
 * registered with AddStatisticsService, and every call is forwarded to them in registration order
 * with unchanged arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompositeStatisticsService : StatisticService {
	/// <summary>
	/// Children in registration order. While this list is empty, every call is a no-op. Duplicates
	/// are kept, so a service added twice receives each call twice.
	/// </summary>
	List<StatisticService> m_Statistics = new List<StatisticService>();
	
	public CompositeStatisticsService() {
	}
	
	/// <summary>
	/// There is no null check, so a null entry makes the next forwarded call throw.
	/// </summary>
	public void AddStatisticsService(StatisticService ss) {
		m_Statistics.Add(ss);
	}
	
	public void Init() {
		// An exception from one child ends the loop, so later children miss that call. The same
		// holds for every forwarding method below.
		foreach (StatisticService ss in m_Statistics)
			ss.Init();
	}
	
	public void NotifyGamePlay() {
		foreach (StatisticService ss in m_Statistics)
			ss.NotifyGamePlay();
	}
	
	public void NotifyGameQuit() {
		foreach (StatisticService ss in m_Statistics)
			ss.NotifyGameQuit();
	}
	
	public void NotifyCustomMetric(string _Metric) {
		foreach (StatisticService ss in m_Statistics)
			ss.NotifyCustomMetric(_Metric);
	}

	public void NotifyCustomMetric(string _Metric, string _Group, bool unique) {
		foreach (StatisticService ss in m_Statistics)
			ss.NotifyCustomMetric(_Metric, _Group, unique);
	}

	public void NotifyLevelCounterMetric(string _Metric, string _LevelId, bool unique) {
		foreach (StatisticService ss in m_Statistics)
			ss.NotifyLevelCounterMetric(_Metric, _LevelId, unique);
	}

	public void NotifyLevelAverageMetric(string _Metric, string _LevelId, int _Value, bool unique) {
		foreach (StatisticService ss in m_Statistics)
			ss.NotifyLevelAverageMetric(_Metric, _LevelId, _Value, unique);
	}

	public void NotifyLevelRangedMetric(string _Metric, string _LevelId, int _Value, bool unique) {
		foreach (StatisticService ss in m_Statistics)
			ss.NotifyLevelRangedMetric(_Metric, _LevelId, _Value, unique);
	}

	public void NotifyLevelAverageAndRangedMetric(string _Metric, string _LevelId, int _Value, bool unique) {
		foreach (StatisticService ss in m_Statistics)
			ss.NotifyLevelAverageAndRangedMetric(_Metric, _LevelId, _Value, unique);
	}

}
