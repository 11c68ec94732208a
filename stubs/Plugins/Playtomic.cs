// Stands in for the Playtomic analytics API (Playtomic.Initialize, Playtomic.Log): an analytics service
// that is not here; each call it gets is printed to the console instead of being sent.
using System;

/// <summary>
/// Initialize keeps the game id, not the API key, and each Log line prints it (0 before
/// Initialize); nothing is queued, so ForceSend only prints.
/// </summary>
public class Playtomic
{
	private static long s_GameId = 0;

	public static void Initialize(long _GameId, string _Guid, string _ApiKey)
	{
		s_GameId = _GameId;
		Console.WriteLine("[Playtomic] Initialize game " + _GameId + " guid " + _Guid);
	}

	public static class Log
	{
		private static void Print(string _Text)
		{
			Console.WriteLine("[Playtomic] (game " + s_GameId + ") " + _Text);
		}

		public static void View()
		{
			Print("View");
		}

		public static void Play()
		{
			Print("Play");
		}

		public static void ForceSend()
		{
			Print("ForceSend");
		}

		public static void CustomMetric(string _Name)
		{
			Print("CustomMetric " + _Name);
		}

		public static void CustomMetric(string _Name, string _Group, bool _Unique)
		{
			Print("CustomMetric " + _Name + " group " + _Group + (_Unique ? " unique" : ""));
		}

		public static void LevelCounterMetric(string _Name, string _Level, bool _Unique)
		{
			Print("LevelCounterMetric " + _Name + " level " + _Level + (_Unique ? " unique" : ""));
		}

		public static void LevelAverageMetric(string _Name, string _Level, int _Value, bool _Unique)
		{
			Print("LevelAverageMetric " + _Name + " level " + _Level + " = " + _Value + (_Unique ? " unique" : ""));
		}

		public static void LevelRangedMetric(string _Name, string _Level, int _Value, bool _Unique)
		{
			Print("LevelRangedMetric " + _Name + " level " + _Level + " = " + _Value + (_Unique ? " unique" : ""));
		}
	}
}
