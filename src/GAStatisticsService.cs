/*
 * Turns statistics notifications into GameAnalytics design events, building colon-separated event
 * names and attaching the value as a float for ranged metrics.
 */
using UnityEngine;

public class GAStatisticsService : StatisticService
{
    protected Logger m_Logger = LogManager.getLogger(typeof(GAStatisticsService), Level.Error);

    public GAStatisticsService()
    {
    }

    public bool IsSupported()
    {
        // Returns true on every call, with no check of platform or settings.
        return true;
    }

    public void Init()
    {
        m_Logger.Debug("Initializing GameAnalytics");
    }

    public void NotifyGamePlay()
    {
        GA.API.Design.NewEvent("GamePlay");
    }

    public void NotifyGameQuit()
    {
        GA.API.Design.NewEvent("GameQuit");
        // Submits the queue right after the quit event is added, so that event is part of what
        // goes out before shutdown.
        GA_Queue.ForceSubmit();
    }

    public void NotifyCustomMetric(string _Metric)
    {
        GA.API.Design.NewEvent(_Metric);
    }

    public void NotifyCustomMetric(string _Metric, string _Group, bool unique)
    {
        // Names follow Custom:<group>:<metric>, so group Option and metric Quit give
        // Custom:Option:Quit. The unique flag is not used by any event here.
        GA.API.Design.NewEvent("Custom:" + _Group + ":" + _Metric);
    }

    public void NotifyLevelCounterMetric(string _Metric, string _Level, bool unique)
    {
        GA.API.Design.NewEvent("Level:" + _Level + ":" + _Metric);
    }

    public void NotifyLevelAverageMetric(string _Metric, string _Level, int _Value, bool unique)
    {
    }

    public void NotifyLevelRangedMetric(string _Metric, string _Level, int _Value, bool unique)
    {
        // The int value is converted to float and sent under Level:<level>:<metric>.
        GA.API.Design.NewEvent("Level:" + _Level + ":" + _Metric, (float)_Value);
    }

    public void NotifyLevelAverageAndRangedMetric(string _Metric, string _Level, int _Value, bool unique)
    {
        GA.API.Design.NewEvent("Level:" + _Level + ":" + _Metric, (float)_Value);
    }
}
