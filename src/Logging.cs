/*
 * LogManager builds named Logger objects, each bound to one output chosen from UnityLogging at
 * creation, so later changes to that flag affect only loggers made afterwards. A Logger drops
 * messages below its level and formats the rest with string.Format. It then prefixes a
 * seconds.millis stamp from TimeTicker and its name, and hands the line to its appender, which
 * writes to the Unity console or standard output.
 */
using System;
using UnityEngine;

	// ---------- Log manager

	public class LogManager
	{
		// access

		// default Logger to unity
		public static bool UnityLogging = true;
		/// <summary>
		/// Single shared instances, so all loggers using one output share the same object.
		/// </summary>
		private static Appender Unity = new UnityAppender();
		private static Appender Console = new ConsoleAppender();

		//-------------------------------------------------------
		public static Logger getLogger(Type _Class, Level _Level = Level.Error)
		{
			// Uses the type's short name, without namespace.
			return new Logger(_Class.Name, GetAppender(), _Level);
		}// getLogger

		//-------------------------------------------------------
		public static Logger getLogger(string _Name, Level _Level = Level.Error)
		{
			return new Logger(_Name, GetAppender(), _Level);
		}//getLogger

		//-------------------------------------------------------
		private static Appender GetAppender()
		{
			if (UnityLogging)
			{
				return Unity;
			}
			else
			{
				return Console;
			}
		}//GetAppender

	}//LogManager

	// ---------- Logger

	public class Logger
	{
		private readonly Appender m_Appender;
		private readonly string m_Name;
		private Level m_Level;
		//----------------------------------------------------
		internal Logger(string _Name, Appender _Appender, Level _Level)
		{
			m_Name = _Name;
			m_Appender = _Appender;
			m_Level = _Level;
		}//Logger

		//----------------------------------------------------
		public void SetLevel(Level _Level)
		{
			m_Level = _Level;
		}

		//----------------------------------------------------
		public void Debug(string _Format, params object[] _Args)
		{
			// Passes when this logger's level is at or below Debug in the Level enum's order.
			if (m_Level <= Level.Debug)
			{
				Log("DEBUG", _Format, _Args);
			}
		}//Debug

		//----------------------------------------------------
		public void Info(string _Format, params object[] _Args)
		{
			if (m_Level <= Level.Info)
			{
				Log("INFO", _Format, _Args);
			}
		}//Info

		//----------------------------------------------------
		public void Warn(string _Format, params object[] _Args)
		{
			if (m_Level <= Level.Warning)
			{
				Log("WARN", _Format, _Args);
			}
		}//Warn
		
		//----------------------------------------------------
		public void Error(string _Format, params object[] _Args)
		{
			if (m_Level <= Level.Error)
			{
				Log("ERROR", _Format, _Args);
			}
		}//Error

		//----------------------------------------------------
		private void Log(string _Level, string _Format, params object[] _Args)
		{
			// Formatting happens only after the level check, so filtered calls do no string work.
			// Mismatched placeholders throw FormatException here.
			string original = string.Format(_Format, _Args);
			TimeTicker.Ticks Ticks = TimeTicker.Now();
			// Millis are not zero-padded, so 1234 seconds and 5 ms print as 1234.5.
			string line = string.Format("{0}.{1}\t{2}:\t{3}: {4}",
				Ticks.seconds, Ticks.millis, _Level, m_Name, original);

			m_Appender.Log(line);
		}//Log

	}//Logger

	// ---------- Time measure

	// simple class to hold read-only time ticks
	public class TimeTicker
	{
		// Unix 1970 in seconds and ticks
		private static readonly DateTime START = new DateTime(1970, 1, 1, 0, 0, 0);

		//-------------------------------------------------------
		// Current number of ticks
		public static Ticks Now()
		{
			// DateTime.Now is local time, so the count follows the local clock rather than UTC.
			return new Ticks((DateTime.Now - START).Ticks);
		}//Now

		//-------------------------------------------------------
		public struct Ticks
		{
			public readonly long millis;
			public readonly long seconds;

			internal Ticks(long ticks)
			{
				// DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds:
				// 12,345,678,900 ticks give 1,234,567 ms, then seconds 1234 and millis 567.
				millis = ticks / 10000L;
				seconds = millis / 1000L;
				millis = millis % 1000L;
			}	
		}//Ticks
	}//TimeTicker

	// ---------- Console

	public class UnityAppender : Appender
	{
		public void Log(string _Message)
		{
			UnityEngine.Debug.Log(_Message);
		}//Log
	}//UnityAppender

	public class ConsoleAppender : Appender
	{
		public void Log(string _Message)
		{
			System.Console.WriteLine(_Message);
		}//Log
	}//ConsoleAppender
