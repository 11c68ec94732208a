// Part of the stand-in for the Unity engine (stubs/UnityEngine): Application. The platform is LinuxPlayer
// unless the environment variable UNITY_PLATFORM names another RuntimePlatform (the start sets it for
// --platform). dataPath is the repo's Assets folder, persistentDataPath EngineHost.PersistentPath.
// LoadLevel loads at the end of the frame (EngineHost; a name not in the build logs the engine's error and
// stays on the scene), Quit asks the start to stop, OpenURL and
// ExternalEval print what they were asked, CaptureScreenshot writes a blank PNG of the screen's size (there
// is no picture), RegisterLogCallback gets every log and reported exception.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback s_LogCallback;
		internal static string s_LoadedLevelName = string.Empty;
		private static bool s_PlatformRead;
		private static RuntimePlatform s_Platform = RuntimePlatform.LinuxPlayer;

		private Application()
		{
		}

		public static RuntimePlatform platform
		{
			get
			{
				if (!s_PlatformRead)
				{
					s_PlatformRead = true;
					s_Platform = RuntimePlatform.LinuxPlayer;
					string l_Name = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
					RuntimePlatform l_Asked;
					if (!string.IsNullOrEmpty(l_Name) && Enum.TryParse<RuntimePlatform>(l_Name.Trim(), true, out l_Asked))
						s_Platform = l_Asked;
				}
				return s_Platform;
			}
		}

		public static bool isEditor
		{
			get { return platform.ToString().EndsWith("Editor"); }
		}

		public static bool isWebPlayer
		{
			get
			{
				RuntimePlatform l_P = platform;
				return l_P == RuntimePlatform.FlashPlayer || l_P.ToString().Contains("WebPlayer");
			}
		}

		public static string dataPath
		{
			get { return EngineHost.RootPath + "/Assets"; }
		}

		public static string persistentDataPath
		{
			get { return EngineHost.PersistentPath; }
		}

		public static string loadedLevelName
		{
			get { return s_LoadedLevelName; }
		}

		// the machine's interface language (English when it has none the engine knows)
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo l_Culture = CultureInfo.CurrentUICulture;
				while (l_Culture != null && !l_Culture.IsNeutralCulture && !l_Culture.Equals(CultureInfo.InvariantCulture))
					l_Culture = l_Culture.Parent;
				if (l_Culture != null && !l_Culture.Equals(CultureInfo.InvariantCulture))
				{
					string l_Name = l_Culture.EnglishName.Split(' ', '(')[0];
					SystemLanguage l_Language;
					if (Enum.TryParse<SystemLanguage>(l_Name, false, out l_Language) && l_Language != SystemLanguage.Unknown)
						return l_Language;
				}
				return SystemLanguage.English;
			}
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		// the scene is replaced at the end of the current frame
		public static void LoadLevel(string _Name)
		{
			EngineHost.RequestLoad(_Name);
		}

		public static AsyncOperation LoadLevelAsync(string _Name)
		{
			EngineHost.RequestLoad(_Name);
			return new AsyncOperation();
		}

		public static void Quit()
		{
			EngineHost.RequestQuit();
		}

		public static void OpenURL(string _Url)
		{
			Console.WriteLine("[Application] OpenURL: " + _Url);
		}

		public static void ExternalEval(string _Script)
		{
			Console.WriteLine("[Application] ExternalEval: " + _Script);
		}

		// one callback, replaced by the next; null removes it
		public static void RegisterLogCallback(LogCallback _Handler)
		{
			s_LogCallback = _Handler;
		}

		// a blank (black) PNG of the screen's size; a relative path is taken from the current directory
		public static void CaptureScreenshot(string _Filename)
		{
			string l_Path = Path.GetFullPath(_Filename);
			string l_Dir = Path.GetDirectoryName(l_Path);
			if (!string.IsNullOrEmpty(l_Dir))
				Directory.CreateDirectory(l_Dir);
			File.WriteAllBytes(l_Path, BlankPng(Screen.width, Screen.height));
		}

		private static byte[] BlankPng(int _Width, int _Height)
		{
			MemoryStream l_Out = new MemoryStream();
			l_Out.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] l_Header = new byte[13];
			WriteBigEndian(l_Header, 0, (uint)_Width);
			WriteBigEndian(l_Header, 4, (uint)_Height);
			l_Header[8] = 8;	// bits per sample
			l_Header[9] = 2;	// RGB
			WriteChunk(l_Out, "IHDR", l_Header);
			MemoryStream l_Data = new MemoryStream();
			using (ZLibStream l_Z = new ZLibStream(l_Data, CompressionLevel.Optimal, true))
			{
				byte[] l_Row = new byte[1 + _Width * 3];	// filter 0, then black pixels
				for (int y = 0; y < _Height; y++)
					l_Z.Write(l_Row, 0, l_Row.Length);
			}
			WriteChunk(l_Out, "IDAT", l_Data.ToArray());
			WriteChunk(l_Out, "IEND", new byte[0]);
			return l_Out.ToArray();
		}

		private static void WriteChunk(Stream _Out, string _Type, byte[] _Data)
		{
			byte[] l_Len = new byte[4];
			WriteBigEndian(l_Len, 0, (uint)_Data.Length);
			_Out.Write(l_Len, 0, 4);
			byte[] l_TypeAndData = new byte[4 + _Data.Length];
			Encoding.ASCII.GetBytes(_Type, 0, 4, l_TypeAndData, 0);
			Buffer.BlockCopy(_Data, 0, l_TypeAndData, 4, _Data.Length);
			_Out.Write(l_TypeAndData, 0, l_TypeAndData.Length);
			byte[] l_Crc = new byte[4];
			WriteBigEndian(l_Crc, 0, Crc32(l_TypeAndData));
			_Out.Write(l_Crc, 0, 4);
		}

		private static void WriteBigEndian(byte[] _Buffer, int _At, uint _Value)
		{
			_Buffer[_At] = (byte)(_Value >> 24);
			_Buffer[_At + 1] = (byte)(_Value >> 16);
			_Buffer[_At + 2] = (byte)(_Value >> 8);
			_Buffer[_At + 3] = (byte)_Value;
		}

		private static uint Crc32(byte[] _Bytes)
		{
			uint l_Crc = 0xFFFFFFFFu;
			foreach (byte l_B in _Bytes)
			{
				l_Crc ^= l_B;
				for (int k = 0; k < 8; k++)
					l_Crc = (l_Crc & 1) != 0 ? (l_Crc >> 1) ^ 0xEDB88320u : l_Crc >> 1;
			}
			return l_Crc ^ 0xFFFFFFFFu;
		}

		internal static void ResetState()
		{
			s_LogCallback = null;
			s_LoadedLevelName = string.Empty;
			s_PlatformRead = false;
		}
	}
}
