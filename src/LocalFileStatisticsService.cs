/*
 * Keeps statistics as timestamped text lines in memory and appends them to stats_log.txt under the
 * application's persistent data path. Each notification formats one line and queues it. A
 * coroutine started in Init flushes the queue every 30 seconds, and NotifyGameQuit flushes it at
 * once. Init needs GamingStatsMgr to already have an instance, because the coroutine runs on that
 * component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LocalFileStatisticsService : StatisticService {	
	protected Logger m_Logger = LogManager.getLogger(typeof(LocalFileStatisticsService), Level.Warning);
	/// <summary>
	/// Seconds between flushes. The loop reads this value again before each wait.
	/// </summary>
	private int m_RunIntervalSeconds = 30;
	/// <summary>
	/// Lines not yet written to the file. The list is emptied after each flush.
	/// </summary>
	private List<string> m_QueuedMessages = new List<string>();

	public LocalFileStatisticsService() {
	}

	public void Init() {
		m_Logger.Info("Using LocalFile Statistics Service");
		// A separator line marks the start of each session in the file.
		Log("----------------------------------------");
		
		GamingStatsMgr.GetInstance().StartCoroutine(TimerLoop());
	}
	
	private IEnumerator TimerLoop() {
		// The loop never exits by itself. It ends only when the host component's object is
		// destroyed or its coroutines are stopped.
		while(true) {
			yield return new WaitForSeconds(m_RunIntervalSeconds);
			StoreQueuedMessages();
		} 
	}
	
	private void StoreQueuedMessages() {
		m_Logger.Info("Storing {0} messages", m_QueuedMessages.Count);
		FileUtil.AppendLinesToFile(m_QueuedMessages,  Application.persistentDataPath + "/stats_log.txt", false);
		// Clearing after the append keeps the same lines from being written again at the next
		// flush.
		m_QueuedMessages.Clear();
	}

	public void NotifyGamePlay() {
		Log("PlayGame");
	}
	
	public void NotifyGameQuit() {
		Log("QuitGame");
		// Flushing here keeps lines queued since the last timer tick from being lost at quit.
		StoreQueuedMessages();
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
		Log("{0} : {1}", _LevelId, _Metric);
	}

	public void NotifyLevelRangedMetric(string _Metric, string _LevelId, int _Value, bool unique) {
		Log("{0} : {1} = {2}", _LevelId, _Metric, _Value);
	}

	public void NotifyLevelAverageAndRangedMetric(string _Metric, string _LevelId, int _Value, bool unique) {
		Log("{0} : {1}", _LevelId, _Metric);
	}
	
	private void Log(string _Message, params object[] _Args) {
		string message = string.Format(_Message, _Args);
		TimeTicker.Ticks ticker = TimeTicker.Now();
		// Each line is prefixed with the ticker's seconds and millis joined by a dot, so seconds
		// 12 and millis 345 give 12.345: PlayGame.
		string logmsg = string.Format("{0}.{1}: {2}", ticker.seconds, ticker.millis, message);
		m_QueuedMessages.Add(logmsg);
	}

}
