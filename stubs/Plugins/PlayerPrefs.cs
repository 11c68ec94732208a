// Stands in for PreviewLabs.PlayerPrefs (a file-backed replacement for the engine's player preferences):
// ints and strings by key, loaded on first use from PlayerPrefs.txt in Application.persistentDataPath and
// written back there by Save(). File format: one entry a line, "I<TAB>key<TAB>int" or "S<TAB>key<TAB>text",
// with backslash, tab, newline and carriage return escaped as \\ \t \n \r. Loaded again when
// persistentDataPath names another folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		private const string kFileName = "PlayerPrefs.txt";

		private static Dictionary<string, object> s_Values = null;
		private static string s_LoadedPath = null;

		private static string FilePath
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, kFileName); }
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				// loaded again when the persistent folder changed (a test names another one)
				if (s_Values == null || s_LoadedPath != FilePath)
					Load();
				return s_Values;
			}
		}

		public static bool HasKey(string _Key)
		{
			return Values.ContainsKey(_Key);
		}

		// 0 when the key is missing or holds no int
		public static int GetInt(string _Key)
		{
			return GetInt(_Key, 0);
		}

		public static int GetInt(string _Key, int _DefaultValue)
		{
			object l_Value;
			if (Values.TryGetValue(_Key, out l_Value) && l_Value is int)
				return (int)l_Value;
			return _DefaultValue;
		}

		// "" when the key is missing or holds no string
		public static string GetString(string _Key)
		{
			return GetString(_Key, "");
		}

		public static string GetString(string _Key, string _DefaultValue)
		{
			object l_Value;
			if (Values.TryGetValue(_Key, out l_Value) && l_Value is string)
				return (string)l_Value;
			return _DefaultValue;
		}

		public static void SetInt(string _Key, int _Value)
		{
			Values[_Key] = _Value;
		}

		public static void SetString(string _Key, string _Value)
		{
			Values[_Key] = _Value ?? "";
		}

		public static void DeleteKey(string _Key)
		{
			Values.Remove(_Key);
		}

		// writes every key to the file
		public static void Save()
		{
			StringBuilder l_Sb = new StringBuilder();
			foreach (KeyValuePair<string, object> l_Pair in Values)
			{
				if (l_Pair.Value is int)
					l_Sb.Append("I\t").Append(Escape(l_Pair.Key)).Append('\t').Append(((int)l_Pair.Value).ToString(CultureInfo.InvariantCulture));
				else
					l_Sb.Append("S\t").Append(Escape(l_Pair.Key)).Append('\t').Append(Escape((string)l_Pair.Value));
				l_Sb.Append('\n');
			}
			string l_Path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(l_Path));
			File.WriteAllText(l_Path, l_Sb.ToString(), new UTF8Encoding(false));
		}

		private static void Load()
		{
			s_Values = new Dictionary<string, object>();
			string l_Path = FilePath;
			s_LoadedPath = l_Path;
			if (!File.Exists(l_Path))
				return;
			foreach (string l_Line in File.ReadAllLines(l_Path, Encoding.UTF8))
			{
				string[] l_Parts = l_Line.Split('\t');
				if (l_Parts.Length != 3)
					continue;
				string l_Key = Unescape(l_Parts[1]);
				if (l_Parts[0] == "I")
				{
					int l_Int;
					if (int.TryParse(l_Parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out l_Int))
						s_Values[l_Key] = l_Int;
				}
				else if (l_Parts[0] == "S")
				{
					s_Values[l_Key] = Unescape(l_Parts[2]);
				}
			}
		}

		private static string Escape(string _Text)
		{
			StringBuilder l_Sb = new StringBuilder(_Text.Length);
			foreach (char l_C in _Text)
			{
				switch (l_C)
				{
					case '\\': l_Sb.Append("\\\\"); break;
					case '\t': l_Sb.Append("\\t"); break;
					case '\n': l_Sb.Append("\\n"); break;
					case '\r': l_Sb.Append("\\r"); break;
					default: l_Sb.Append(l_C); break;
				}
			}
			return l_Sb.ToString();
		}

		private static string Unescape(string _Text)
		{
			StringBuilder l_Sb = new StringBuilder(_Text.Length);
			for (int i = 0; i < _Text.Length; i++)
			{
				char l_C = _Text[i];
				if (l_C == '\\' && i + 1 < _Text.Length)
				{
					i++;
					switch (_Text[i])
					{
						case 't': l_Sb.Append('\t'); break;
						case 'n': l_Sb.Append('\n'); break;
						case 'r': l_Sb.Append('\r'); break;
						default: l_Sb.Append(_Text[i]); break;
					}
				}
				else
				{
					l_Sb.Append(l_C);
				}
			}
			return l_Sb.ToString();
		}
	}
}
