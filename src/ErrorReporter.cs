using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MiniJSON;


/// <summary>
/// Captures errors, create a JSON report and send to our server to report a crash
/// </summary>
public class ErrorReporter : MonoBehaviour {
	static string CRASH_UUIDS_KEY = "CrashUUIDs";
	private bool disabled = false;
	private float lastErrorReportedTime;
	private float minTimeBetweenReports = 15.0f; // How often we can send a report. Around 4 reports a minute.
	private static ErrorReporter m_Instance = null;
	private string jsonString;
	private string postURL;
	private string staging_postURL = "http://reports.example/report_bug_staging";
	private string prod_postURL = "http://reports.example/report_bug";
	private System.Text.Encoding encoding = new System.Text.UTF8Encoding();

	public ErrorReporter() {
		// Starts older than one interval so the first exception is reported at once.
		lastErrorReportedTime = -minTimeBetweenReports - 1;
		postURL = PrefMgr.m_ProdVersion ? prod_postURL : staging_postURL;
	}

	void OnEnable() {
		RegisterErrorReporter();
	}

	void OnDisable() {
		UnregisterErrorReporter();
	}

	/// <summary>
	/// Returns the error reporter used for reporting issues to our server.
	/// </summary>
	/// <returns>The instance.</returns>
	public static ErrorReporter GetInstance() {
		if(m_Instance == null) {
			m_Instance = Instantiate();
		}
		return m_Instance;
	}

	static ErrorReporter Instantiate() {
		var errorReporterGO = new GameObject("errorReporter");
		DontDestroyOnLoad(errorReporterGO);
		// Adding by string name needs the class to keep this exact name.
		return errorReporterGO.AddComponent("ErrorReporter") as ErrorReporter;
	}

	public void RegisterErrorReporter() {
		// Only one log callback can be registered, so disabling clears any other handler too.
		Application.RegisterLogCallback(CaptureLog);
	}

	public void UnregisterErrorReporter() {
		Application.RegisterLogCallback(null);
	}

	IEnumerator SendDebugToServer() {
		if(jsonString == null) {
			yield break;
		}
		Hashtable postHeader = new Hashtable();
		// The length header counts chars, which differs from the UTF-8 byte count when the report
		// has non-ASCII text.
		postHeader.Add("Content-Type", "text/json");
		postHeader.Add("Content-Length", jsonString.Length.ToString());
		WWW www = new WWW(postURL, encoding.GetBytes(jsonString), postHeader);
		yield return www;

		if(!string.IsNullOrEmpty(www.error)) {
			Debug.Log("Error Reporting failed: " + www.error);
		} else {
			Debug.Log("Error Reported: " + www.text);
			// The server reply body is stored as the crash identifier.
			TrackError(www.text);
		}
		yield return string.Empty;
	}

	// Keeps the UUIDs in a PlayerPref. Up for grabs when implementing a debug room to retrieve ErrorCodes.
	void TrackError(string error) {
		List<string> uuids = PlayerPrefsX.GetStringList(CRASH_UUIDS_KEY, '\n');
		uuids.Add(error);
		// Keep a maximum of 20 items. Up for grab ...
		if(uuids.Count > 20) {
			// Keeps the 20 most recent entries, dropping the oldest.
			uuids = uuids.GetRange(uuids.Count - 20, 20);
		}
		PlayerPrefsX.SetStringList(CRASH_UUIDS_KEY, uuids);

		string[] uuidsStr = uuids.ToArray();
		Debug.Log("All ErrorCodes: " + String.Join(", ", uuidsStr));
	}


	private string ExceptionClassName(string condition) {
		// Throws when the condition holds no colon; the caller's catch absorbs that.
		return condition.Substring(0, condition.IndexOf(':'));
	}
	/// <summary>
	/// Sends the exceptions to GameAnalytics.
	/// </summary>
	/// @see http://www.gameanalytics.com/docs/networking#quality-event
	private void SendExceptionToGameAnalytics(string condition, string stacktrace) {
		try {
			GA.API.Quality.NewEvent("Exception:" + ExceptionClassName(condition), stacktrace);
		} catch(Exception) {
		}
	}

	void CaptureLog(string condition, string stacktrace, LogType type) {
		if(disabled) {
			return;
		}

		// @see http://answers.unity3d.com/questions/109406/get-time-that-has-passed-since-app-started-in-minu.html
		float now = Time.realtimeSinceStartup;
		// The throttle applies to every log type, but the timestamp only moves on exceptions, so
		// at most one report per 15 s.
		if(lastErrorReportedTime + minTimeBetweenReports > now) {
			return; // Avoid sending too much reports at once
		}
		// Actually report errors
		if(type == LogType.Exception) {
			SendExceptionToGameAnalytics(condition, stacktrace);
			// Stored in a field, so a later report overwrites it before an earlier coroutine reads
			// it.
			jsonString = BuildPostData(condition, stacktrace, type);
			lastErrorReportedTime = now;
			StartCoroutine(SendDebugToServer());
			// The critical notification is skipped in the editor.
			if(!Application.isEditor) {
				SomethingReallyBadHappened(condition, stacktrace);
			}
		}
	}

	/// The JSON string to be be send to the server, holding application information and crash information.
	public string BuildPostData(string condition, string stacktrace, LogType type) {
		Dictionary<string, object> data = new Dictionary<string, object>();

		// Application information
		data.Add("Game", PrefMgr.GetFullProductName());
		data.Add("Version", PrefMgr.GetFullVersionNumber());
		data.Add("SystemInfo", GetSysinfo());
		data.Add("Now", DateTime.Now.ToString());
		data.Add("realtimeSinceStartup", Time.realtimeSinceStartup.ToString());

		// Crash information
		data.Add("Condition", condition);
		data.Add("StackTrace", stacktrace);

		return Json.Serialize(data);
	}

	/// System information to be send to the server. Check the server implementation to know what values are used / harmful.
	private Dictionary<string, object> GetSysinfo() {
		Dictionary<string, object> sysinfo = new Dictionary<string, object>();
		sysinfo.Add("operatingSystem", SystemInfo.operatingSystem);
		sysinfo.Add("processorType", SystemInfo.processorType);
		sysinfo.Add("processorCount", SystemInfo.processorCount);
		sysinfo.Add("systemMemorySize", SystemInfo.systemMemorySize);
		sysinfo.Add("graphicsMemorySize", SystemInfo.graphicsMemorySize);
		sysinfo.Add("graphicsDeviceName", SystemInfo.graphicsDeviceName);
		sysinfo.Add("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor);
		sysinfo.Add("graphicsDeviceID", SystemInfo.graphicsDeviceID);
		sysinfo.Add("graphicsDeviceVendorID", SystemInfo.graphicsDeviceVendorID);
		sysinfo.Add("graphicsDeviceVersion", SystemInfo.graphicsDeviceVersion);
		sysinfo.Add("graphicsShaderLevel", SystemInfo.graphicsShaderLevel);
		sysinfo.Add("graphicsPixelFillrate", SystemInfo.graphicsPixelFillrate);
		sysinfo.Add("supportsShadows", SystemInfo.supportsShadows);
		sysinfo.Add("supportsRenderTextures", SystemInfo.supportsRenderTextures);
		sysinfo.Add("supportsImageEffects", SystemInfo.supportsImageEffects);
		sysinfo.Add("supportedRenderTargetCount", SystemInfo.supportedRenderTargetCount);
		sysinfo.Add("deviceUniqueIdentifier", SystemInfoUtil.GetDeviceUniqueIdentifier());
		sysinfo.Add("deviceModel", SystemInfoUtil.GetDeviceModel());
		sysinfo.Add("deviceType", SystemInfo.deviceType.ToString());
		sysinfo.Add("supportsAccelerometer", SystemInfo.supportsAccelerometer);
		sysinfo.Add("supportsGyroscope", SystemInfo.supportsGyroscope);
		sysinfo.Add("supportsLocationService", SystemInfo.supportsLocationService);
		sysinfo.Add("supportsVibration", SystemInfo.supportsVibration);

		return sysinfo;
	}

	private void SomethingReallyBadHappened(string condition, string stacktrace) {
			DebugMgr.NotifyLastExceptionAsString(condition + "\n" + stacktrace); // Report as critical
	}
}
