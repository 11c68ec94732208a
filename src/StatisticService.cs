/// <summary>
/// Contract for an analytics backend: Init, then play and quit notices, plus named metrics that can
/// be grouped or tied to a level, carry an integer value, and take a uniqueness flag.
/// </summary>
public interface StatisticService {

	void Init();

	void NotifyGamePlay();
	void NotifyGameQuit();
	void NotifyCustomMetric(string _Metric);
	void NotifyCustomMetric(string _Metric, string _Group, bool unique);

	void NotifyLevelCounterMetric(string _Metric, string _Level, bool unique);
	void NotifyLevelAverageMetric(string _Metric, string _Level, int value, bool unique);
	void NotifyLevelRangedMetric(string _Metric, string _Level, int value, bool unique);
	void NotifyLevelAverageAndRangedMetric(string _Metric, string _Level, int value, bool unique);

}
