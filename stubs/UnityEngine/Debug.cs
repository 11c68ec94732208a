// Part of the stand-in for the Unity engine (stubs/UnityEngine): Debug. Each log goes, like the engine's, to
// the callback given to Application.RegisterLogCallback and to EngineHost.LogMessage (the start prints
// those), with the caller's stack trace as text.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public sealed class Debug
	{
		private Debug()
		{
		}

		public static void Log(object _Message)
		{
			Report(_Message, LogType.Log);
		}

		public static void LogWarning(object _Message)
		{
			Report(_Message, LogType.Warning);
		}

		public static void LogError(object _Message)
		{
			Report(_Message, LogType.Error);
		}

		public static void LogException(Exception _Exception)
		{
			if (_Exception == null)
			{
				Report(null, LogType.Exception);
				return;
			}
			EngineHost.ReportException(_Exception);
		}

		private static void Report(object _Message, LogType _Type)
		{
			string l_Text = _Message == null ? "Null" : _Message.ToString();
			// skips Report and the public Log* method
			string l_Stack = new StackTrace(2, true).ToString();
			EngineHost.ReportLog(l_Text, l_Stack, _Type);
		}
	}
}
