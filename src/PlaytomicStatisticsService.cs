/*
 * Sends statistics to Playtomic with a key chosen by runtime platform. The static constructor
 * fills one key per build kind before any instance exists. Each instance picks its key once in its
 * constructor, and Init initialises Playtomic with that key and logs a view. The notification
 * methods map onto single Playtomic.Log calls, except the combined metric, which sends both an
 * average and a ranged metric.
 */
using UnityEngine;

public class PlaytomicStatisticsService : StatisticService {
	/// <summary>
	/// Immutable description, numeric id, GUID and API key; Init passes the last three to
	/// Playtomic.Initialize.
	/// </summary>
	public class PlaytomicKey {
		public readonly string Description;
		public readonly int Id;
		public readonly string Guid;
		public readonly string ApiKey;
		
		public PlaytomicKey(string _Description, int _Id, string _Guid, string _ApiKey) {
			Description = _Description;
			Id = _Id;
			Guid = _Guid;
			ApiKey = _ApiKey;
		}
	}
	
	private static PlaytomicKey IphoneKey;
	private static PlaytomicKey AndroidKey;
	private static PlaytomicKey DownloadKey;
	private static PlaytomicKey WebKey;
	
	private readonly PlaytomicKey m_Key;
	protected Logger m_Logger = LogManager.getLogger(typeof(PlaytomicStatisticsService), Level.Error);

	public PlaytomicStatisticsService() {
		m_Key = SelectPlaytomicKey();
	}
	
	static PlaytomicStatisticsService() {
		bool test = false;
		
		// The branches differ in the download key's description and in the web key. Only the first
		// branch creates a web key, so under the second, web players get null.
		if (test) {
			IphoneKey = new PlaytomicKey("DargonBoxIphone",0,"YOUR_PLAYTOMIC_GUID","YOUR_PLAYTOMIC_API_KEY");
			AndroidKey = new PlaytomicKey("DargonBoxAndroid",0,"YOUR_PLAYTOMIC_GUID","YOUR_PLAYTOMIC_API_KEY");
			DownloadKey = new PlaytomicKey("DargonBoxDownload",0,"YOUR_PLAYTOMIC_GUID","YOUR_PLAYTOMIC_API_KEY");
			WebKey = new PlaytomicKey("DargonBoxWeb",0,"YOUR_PLAYTOMIC_GUID","YOUR_PLAYTOMIC_API_KEY");
		} else{
			IphoneKey = new PlaytomicKey("DargonBoxIphone",0,"YOUR_PLAYTOMIC_GUID","YOUR_PLAYTOMIC_API_KEY");
			AndroidKey = new PlaytomicKey("DargonBoxAndroid",0,"YOUR_PLAYTOMIC_GUID","YOUR_PLAYTOMIC_API_KEY");
			DownloadKey = new PlaytomicKey("DargonBoxDownloadable",0,"YOUR_PLAYTOMIC_GUID","YOUR_PLAYTOMIC_API_KEY");
			WebKey = null;
		}
	}
	
	public bool IsSupported() {
		// Returns false when no key matched the platform, which includes any platform not handled
		// by SelectPlaytomicKey.
		return m_Key != null;
	}
	
	public void Init() {
		// With no key, Init does nothing, so Playtomic is not initialised for this instance.
		if (m_Key != null) {
			m_Logger.Debug("Initializing Playtomic for {0} {1}", m_Key.Description, m_Key.Id);
			Playtomic.Initialize(m_Key.Id, m_Key.Guid, m_Key.ApiKey);
			Playtomic.Log.View();
		}
	}
	
	private PlaytomicKey SelectPlaytomicKey() {
		PlaytomicKey key = null;
		
		if (Application.platform == RuntimePlatform.Android) {
			key = AndroidKey;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			key = IphoneKey;
		} else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer) {
			key = DownloadKey;
		} else if (Application.isWebPlayer) {
			key = WebKey;
		}
		return key;
	}

	public void NotifyGamePlay() {
		Playtomic.Log.Play();
	}
	
	public void NotifyGameQuit() {
		// Only forces a send of queued data. No quit event is logged.
		Playtomic.Log.ForceSend();
	}
	
	public void NotifyCustomMetric(string _Metric) {
		Playtomic.Log.CustomMetric(_Metric);
	}
	
	public void NotifyCustomMetric(string _Metric, string _Group, bool unique) {
		Playtomic.Log.CustomMetric(_Metric, _Group, unique);
	}

	public void NotifyLevelCounterMetric(string _Metric, string _Level, bool unique) {
		Playtomic.Log.LevelCounterMetric(_Metric, _Level, unique);
	}
	
	public void NotifyLevelAverageMetric(string _Metric, string _Level, int _Value, bool unique) {
		Playtomic.Log.LevelAverageMetric(_Metric, _Level, _Value, unique);
	}

	public void NotifyLevelRangedMetric(string _Metric, string _Level, int _Value, bool unique) {
		Playtomic.Log.LevelRangedMetric(_Metric, _Level, _Value, unique);
	}

	public void NotifyLevelAverageAndRangedMetric(string _Metric, string _Level, int _Value, bool unique) {
		// Both calls receive the same metric name, level and value, with the average sent first.
		Playtomic.Log.LevelAverageMetric(_Metric, _Level, _Value, unique);
		Playtomic.Log.LevelRangedMetric(_Metric, _Level, _Value, unique);
	}
}
